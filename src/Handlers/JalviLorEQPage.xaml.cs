using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

using SmartAudio.JalviLor.Client;
using SmartAudio.Core;

namespace SmartAudio.JalviLor.Handlers
{
    internal delegate void RefreshEQBandsHandler();

    /// <summary>
    /// Interaction logic for JalviLorEQPage.xaml
    /// </summary>
    public partial class JalviLorEQPage : Handler
    {
        /// <summary>
        /// Sliders are listed in on-screen order; slider i is bound to the i-th entry of
        /// ExistingBands, so this order must match the band order there.
        /// </summary>
        List<FormattedSlider> _eqBands;
        JalviLorSharedClient _JalviLorSharedClient; 

        public JalviLorEQPage() : base("Callario Render EQ Page Handler")
        {
            this.InitializeComponent();

            _EQDeletePresetButton.Click += new RoutedEventHandler(EQDeletePresetButton_Click);
            _EQSaveSettingsButton.Click += new RoutedEventHandler(EQSaveSettingsButton_Click);

            _eqBands = new List<FormattedSlider>();

            _eqBands.Add(_BandGain1);
            _eqBands.Add(_BandGain2);
            _eqBands.Add(_BandGain3);
            _eqBands.Add(_BandGain4);
            _eqBands.Add(_BandGain5);
            _eqBands.Add(_BandGain6);
            _eqBands.Add(_BandGain7);
            _eqBands.Add(_BandGain8);
            _eqBands.Add(_BandGain9);
            _eqBands.Add(_BandGain10);
        }

        /// <summary>
        /// Connect to SharedClientData
        /// </summary>
        public override bool Connect(object objectToConnect)
        {
            // Any exception during setup is logged and Connect still returns true; only an object
            // that is not a JalviLorSharedClient makes it return false.
            try
            {
                base.Connect(objectToConnect);
                _JalviLorSharedClient = objectToConnect as JalviLorSharedClient;

                // An object of another type becomes null through the as-cast and ends in returning
                // false.
                if (_JalviLorSharedClient != null)
                {
                    // When this check fails the page still reports success, but no DataContext is
                    // set, so the bindings stay empty.
                    if (JalviLorClient.IsJalviLorInstalled() == true)
                    {
                        /// DataContexts
                        _DescriptionTextBlock.DataContext = _JalviLorSharedClient.JalviLorClient;
                        
                        // this gets the last saved on/off state of the EQ and then resets the flag. The actual on/off action occurs
                        // in the DataContext when it checks stored flag as appropriate while updating it's UI.
                        _JalviLorSharedClient.JalviLorClient.EQEnable.IsFeatureON = _JalviLorSharedClient.JalviLorClient._clientManager.Settings.CallarioRenderEqualizer;

                        // if the EQ is to be disabled, we need to remember the preset.
                        if (_JalviLorSharedClient.JalviLorClient.EQEnable.IsFeatureON == false)
                        {
                            // Stays empty when no map entry has the saved preset number, and the
                            // selector is then given the empty string.
                            string presetString = "";
                            int presetInt = _JalviLorSharedClient.JalviLorClient._clientManager.Settings.CallarioRenderEqualizerPreset;
                            // The first matching key wins; if several names share a number, the
                            // one met first in enumeration order is used.
                            foreach (KeyValuePair<string, ushort> pair in _JalviLorSharedClient.JalviLorClient._EQProfileMap)
                            {
                                if (pair.Value == presetInt)
                                {
                                    presetString = pair.Key;
                                    break;
                                }
                            }

                            // set the preset after the flag is reset so that when the EQ box checks the flag it will be off and thus
                            // not do anything to alter the preset selected.
                            _JalviLorSharedClient.JalviLorClient._JalviLorEQProfileSelector.SelectedItem = presetString;

                            // ensure it's off!
                            _JalviLorSharedClient.JalviLorClient.EQEnable.IsFeatureON = false;
                        }

                        /// DataContexts
                        _EQEnable.DataContext = _JalviLorSharedClient.JalviLorClient.EQEnable;                           
                        _PresetsDroplist.DataContext = _JalviLorSharedClient.JalviLorClient.EQProfileSelector;   
                        _EQDeletePresetButton.DataContext = _JalviLorSharedClient.JalviLorClient.EQDeletePreset;

                        int countExistingBands = 0;
                        // Sliders are bound only when both counts are equal (ten here); on any
                        // mismatch no slider gets a DataContext.
                        if (_eqBands.Count == _JalviLorSharedClient.JalviLorClient.GalmerexEqualizerClient.ExistingBands.Count)
                        {
                            ObservableCollection<EqualizerBandClient> existingBands = _JalviLorSharedClient.JalviLorClient.GalmerexEqualizerClient.ExistingBands;
                            foreach (EqualizerBandClient eqBand in existingBands)
                            {
                                // The post-increment lets both sides use the same index before it
                                // advances: slider 0 (_BandGain1) gets ExistingBands[0], and so on
                                // up to index 9.
                                _eqBands[countExistingBands].DataContext = existingBands[countExistingBands++];
                            }
                        }

                        _EQSaveSettingsButton.DataContext = _JalviLorSharedClient.JalviLorClient.EQSaveSettings;
                    }
                }
                else
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                SmartAudioLog.Log("JalviLorEQPage::Connect()", Severity.SEV_ERROR, "Initialization failed ", e);
            }

            return true;
        }

        /// <summary>
        /// Both click handlers use the shared client, so they rely on Connect having set it first.
        /// </summary>
        private void EQDeletePresetButton_Click(object sender, RoutedEventArgs e)
        {
            _JalviLorSharedClient.JalviLorClient.EQDeletePreset.OnButtonClicked();
        }

        private void EQSaveSettingsButton_Click(object sender, RoutedEventArgs e)
        {
            _JalviLorSharedClient.JalviLorClient.EQSaveSettings.OnButtonClicked();
        }
    }
}
