/*
 * Exposes one equalizer band's gain as a range value from -14 to 14. Reads come from the band's
 * Gain, and writes go through the band's combined headphone-and-speaker gain. The constructor
 * subscribes to the render client's EQ profile selector. When a profile is picked, listeners are
 * told to re-read CurrentValue. A "NotifyDriver" change writes the current gain back through the
 * setter. Exceptions from the band are logged rather than thrown.
 */
using System;
using SmartAudio.Core;
using SmartAudio.Core.Client;
using SmartAudio.Core.Interfaces;
using CxHDAudio = CxHDAudioAPILib;
using System.ComponentModel;

namespace SmartAudio.JalviLor.Client
{
    public class EqualizerBandClient : RangeObject
    {
        private CxHDAudio.CxEQBand _eqBand;
        private JalviLorClient _renderClient;

        /// <summary>
        /// Reported as the band's range by Minimum and Maximum, so -14 to 14 unless changed from
        /// outside.
        /// </summary>
        public double _minimum = -14;
        public double _maximum = 14;

        public EqualizerBandClient(CxHDAudio.CxHDAudioFactory audioFactory, CxHDAudio.CxEQBand eqBand, JalviLorClient renderClient)
            : base("Audio Equalizer Client", audioFactory)
        {
            IsRootItem = true;
            HeaderText = "Equalizer";
            _eqBand = eqBand;
            _renderClient = renderClient;
            _renderClient.EQProfileSelector.SubscribeToPropertyChanges(OnPropertyChangedEventHandler);
        }

        private void OnPropertyChangedEventHandler(object sender, PropertyChangedEventArgs e)
        {
            // A newly selected profile may carry a different gain for this band, so listeners are
            // told to read it again through the getter.
            if (e.PropertyName == "SelectedItem")
            {
                RefreshBandValue();
            }
            if (e.PropertyName == "NotifyDriver")
            {
                // Reading the gain and writing the same value back pushes it to the band again.
                // Through the setter, this also copies the custom profile and fires CurrentValue.
                double cValue = CurrentValue;
                CurrentValue = cValue;
            }
        }

        public override double Minimum
        {
            get { return _minimum; }
        }

        public override double Maximum
        {
            get { return _maximum; }
        }

        public override double CurrentValue
        {
            get
            {
                // If reading the band throws, the error is logged and 0 is returned in place of
                // the gain.
                try
                {
                    return _eqBand.Gain;
                }
                catch (Exception exception)
                {
                    SmartAudioLog.Log("EqualizerBandClient::CurrentValue", Severity.Error, "Threw exception while trying to get EQ Gain", exception);
                }
                return 0;
            }
            set
            {
                try
                {
                    // The profile copy and the CurrentValue notice below run only after this write
                    // succeeds. If it throws, the catch logs and neither happens.
                    _eqBand.GainForHPAndSpkr = value;
                    if (null != _renderClient)
                    {
                        _renderClient.EQProfileSelector.CopySpeakerCustomProfileToHP();
                    }
                    FirePropertyChanged("CurrentValue");
                }
                catch (Exception exception)
                {
                    SmartAudioLog.Log("EqualizerBandClient::CurrentValue", Severity.Error, "Threw exception while trying to set EQ Gain", exception);
                }
            }
        }

        public void RefreshBandValue()
        {
            FirePropertyChanged("CurrentValue");
        }
    }
}
