/*
 * Backs a save-settings button whose click is passed to the EQ profile selector's
 * OnEQSaveSettings. It subscribes to the EQEnable toggle so that a change to IsFeatureON re-raises
 * IsFeatureEnabled, which keeps the button's availability in step with the EQ switch.
 */
using System.ComponentModel;

using SmartAudio.Core;
using SmartAudio.Core.Client;
using SmartAudio.Core.Interfaces;

namespace SmartAudio.JalviLor.Client
{
    public class SaveSettings : AudioClient
    {
        JalviLorClient _JalviLorClient;

        /// <summary>
        /// Constructor
        /// </summary>
        public SaveSettings(IClientManager clientManager, JalviLorClient JalviLorClient)
            : base("SaveSettings", clientManager.AudioFactory)
        {
            _JalviLorClient = JalviLorClient;

            _JalviLorClient.EQEnable.SubscribeToPropertyChanges(JalviLorClientPropertyChanged);
        }

        private void JalviLorClientPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (sender == _JalviLorClient.EQEnable && e.PropertyName == "IsFeatureON")
            {
                FirePropertyChanged("IsFeatureEnabled");
            }
        }

        public void OnButtonClicked()
        {
            _JalviLorClient.EQProfileSelector.OnEQSaveSettings();
        }

        public override bool IsFeatureEnabled
        {
            // Disabled whenever no playback endpoint is available or the EQ is switched off.
            get { return _JalviLorClient.PlaybackEndpointAvailable && _JalviLorClient.EQEnable.IsFeatureON; }
        }
    }
}
