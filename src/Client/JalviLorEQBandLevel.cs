/*
 * Holds one equalizer band's gain as a bounded value for binding. The gain is kept only in this
 * object's _Gain field, and a write is accepted only while the client's EQEnable toggle is on and
 * the value lies within -14 to 14. The constructor subscribes to the EQEnable and
 * EQProfileSelector objects. As a result, switching the EQ or choosing another profile re-raises
 * the IsFeatureEnabled and CurrentValue notifications so bound controls refresh. The finalizer
 * removes those two subscriptions.
 */
using System;
using System.ComponentModel;

using SmartAudio.Core;
using SmartAudio.Core.Client;
using SmartAudio.Core.Interfaces;

namespace SmartAudio.JalviLor.Client
{
    public class JalviLorEQBandLevel : RangeObject
    {
        JalviLorClient _JalviLorClient;
        int _Band;

        /// <summary>
        /// Last accepted gain, starting at 0; only the CurrentValue setter changes it.
        /// </summary>
        double _Gain;

        /// <summary>
        /// Constructor
        /// </summary>
        public JalviLorEQBandLevel(IClientManager clientManager, JalviLorClient JalviLorClient, int band)
            : base("JalviLorEQBandLevel", clientManager.AudioFactory)
        {
            _JalviLorClient = JalviLorClient;
            _Band = band;

            _clientManager = clientManager;
            // Both subscriptions share ClientPropertyChanged, which filters by sender and property
            // name, so other property changes on these objects are ignored.
            _JalviLorClient.EQEnable.SubscribeToPropertyChanges(new PropertyChangedEventHandler(ClientPropertyChanged));
            _JalviLorClient.EQProfileSelector.SubscribeToPropertyChanges(new PropertyChangedEventHandler(ClientPropertyChanged));
        }

        ~JalviLorEQBandLevel()
        {
            if (_JalviLorClient != null)
            {
                _JalviLorClient.EQEnable.UnsubscribeFromPropertyChanges(ClientPropertyChanged);
                _JalviLorClient.EQProfileSelector.UnsubscribeFromPropertyChanges(ClientPropertyChanged);
            }
        }

        private void ClientPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if ((sender == _JalviLorClient.EQEnable && e.PropertyName == "IsFeatureON") || (sender == _JalviLorClient.EQProfileSelector && e.PropertyName == "SelectedItem"))
            {
                FirePropertyChanged("IsFeatureEnabled");
                FirePropertyChanged("CurrentValue");
            }
        }

        public override double Minimum
        {
            get { return -14.0; }
        }

        public override double Maximum
        {
            get { return 14.0; }
        }

        public override double CurrentValue
        {
            get
            {
                try
                {
                    return _Gain;
                }
                catch (Exception e)
                {
                    SmartAudioLog.Log("JalviLorEQBandLevel::CurrentValue:get", Severity.SEV_ERROR, e);
                }

                return 0.0;
            }
            set
            {
                try
                {
                    // A disabled or out-of-range write is dropped without notice. For example,
                    // with EQ on, 3.5 is stored and notified, while 20 or -15 leaves _Gain
                    // unchanged.
                    if (IsFeatureEnabled == true && value >= Minimum && value <= Maximum)
                    {
                        _Gain = value;

                        FirePropertyChanged("CurrentValue");
                    }
                }
                catch (Exception e)
                {
                    SmartAudioLog.Log("JalviLorEQBandLevel::CurrentValue:set", Severity.SEV_ERROR, e);
                }
            }
        }

        public override bool IsFeatureEnabled
        {
            // Mirrors the EQ toggle, so turning EQ off makes the setter reject every value.
            get { return _JalviLorClient.EQEnable.IsFeatureON; }
        }
    }
}
