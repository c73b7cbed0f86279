using System;
using System.Windows;
using System.Windows.Controls;
using SmartAudio.Core;

namespace SmartAudio.JalviLor.Handlers
{
    public partial class JalviLorSpeakersHeadphonesPage : Core.Handler
    {
        private JalviLorSharedClient _JalviLorSharedClient;
        public JalviLorSpeakersHeadphonesPage()
            : base ("Callario Render Speakers/Headphones Page Handler")
        {
            InitializeComponent();
            // Button clicks are wired in code rather than bound to commands, so they reach the
            // client through _JalviLorSharedClient.
            _DeletePresetButton.Click += new RoutedEventHandler(DeletePresetButton_Click);
            _SaveSettingsButton.Click += new RoutedEventHandler(SaveSettingsButton_Click);
        }

        public override bool Connect(object objectToConnect)
        {
            try
            {
                // The base Connect runs even when the object turns out to be the wrong type.
                base.Connect(objectToConnect);
                _JalviLorSharedClient = objectToConnect as JalviLorSharedClient;
                if (_JalviLorSharedClient == null)
                {
                    // The wrong object type is the only case that returns false. Exceptions are
                    // logged and still return true.
                    return false;
                }
                // With the cached flag this is always true, so the bindings are always assigned.
                if(Client.JalviLorClient.IsJalviLorInstalled()==true)
                {
               // Setting DataContext makes each control's relative bindings, such as IsFeatureON
               // and IsFeatureEnabled, resolve against the matching client.
               _DescriptionTextBlock.DataContext = _JalviLorSharedClient.JalviLorClient;
               _EffectsEnable.DataContext = _JalviLorSharedClient.JalviLorClient.EQEnable;
               
               _PresetsDroplist.DataContext = _JalviLorSharedClient.JalviLorClient.EQProfileSelector;
               _DeletePresetButton.DataContext = _JalviLorSharedClient.JalviLorClient.JalviLorDeletePreset;
               // The Speakers/Headphones page uses SaveSettings and DeletePreset, not the
               // JalviLorEQ* variants.
               _SaveSettingsButton.DataContext = _JalviLorSharedClient.JalviLorClient.JalviLorSaveSettings;
                }
            }
            catch (System.Exception ex)
            {
                SmartAudioLog.Log("JalviLorSpeakersHeadphonesPage::Connect()", Severity.Error, "Initialization failed ", ex);
            }
            return true;
        }

        /// <summary>
        /// Called when the Delete Preset button is clicked.
        /// </summary>
        private void DeletePresetButton_Click(object sender, RoutedEventArgs e)
        {
            // Throws if Connect failed and _JalviLorSharedClient is still null.
            _JalviLorSharedClient.JalviLorClient.JalviLorDeletePreset.OnButtonClicked();
        }

        /// <summary>
        /// Called when the Save Settings button is clicked.
        /// </summary>
        private void SaveSettingsButton_Click(object sender, RoutedEventArgs e)
        {
            _JalviLorSharedClient.JalviLorClient.JalviLorSaveSettings.OnButtonClicked();
        }
    }
}
