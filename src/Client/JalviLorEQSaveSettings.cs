/*
 * Controls the enabled state of the EQ save-settings button. It raises IsFeatureEnabled whenever
 * the owning client's EQEnable reports an IsFeatureON change, and a click goes to the profile
 * selector's save routine.
 */
using System.ComponentModel;
using SmartAudio.Core.Interfaces;

namespace SmartAudio.JalviLor.Client
{
    public class JalviLorEQSaveSettings : Core.Client.AudioClient
    {
        private JalviLorClient _JalviLorClient;
        public JalviLorEQSaveSettings(IClientManager clientManager, JalviLorClient JalviLorClient)
            : base("EQSaveSettings", clientManager.AudioFactory)
        {
            _JalviLorClient = JalviLorClient;
            // EQEnable must already exist, so JalviLorClient builds this object after
            // JalviLorEQEnable.
            _JalviLorClient.EQEnable.SubscribeToPropertyChanges(this.JalviLorClientPropertyChanged);
        }

        private void JalviLorClientPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if ((sender == _JalviLorClient.EQEnable) && (e.PropertyName == "IsFeatureON"))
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
            // False whenever the speaker endpoint is unavailable or the EQ is off.
            get { return _JalviLorClient.PlaybackEndpointAvailable && _JalviLorClient.EQEnable.IsFeatureON; }
        }
    }
}
