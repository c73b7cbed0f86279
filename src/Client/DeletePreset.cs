using System.ComponentModel;
using SmartAudio.Core.Interfaces;

namespace SmartAudio.JalviLor.Client
{
    /// <summary>
    /// Client for the delete preset button. It follows the same enablement rule as
    /// JalviLorEQSaveSettings.
    /// </summary>
    public class DeletePreset : Core.Client.AudioClient
    {
        private JalviLorClient _JalviLorClient;
        public DeletePreset(IClientManager clientManager, JalviLorClient JalviLorClient)
            : base("DeletePreset", clientManager.AudioFactory)
        {
            _JalviLorClient = JalviLorClient;
            // Requires JalviLorClient to have built EQEnable before this object.
            _JalviLorClient.EQEnable.SubscribeToPropertyChanges(this.JalviLorClientPropertyChanged);
        }

        private void JalviLorClientPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Re-raises enablement whenever the EQ toggle's on state changes.
            if ((sender == _JalviLorClient.EQEnable) && (e.PropertyName == "IsFeatureON"))
            {
                FirePropertyChanged("IsFeatureEnabled");
            }
        }

        public void OnButtonClicked()
        {
            _JalviLorClient.EQProfileSelector.OnEQDeletePreset();
        }
        public override bool IsFeatureEnabled
        {
            // Both an available endpoint and an enabled EQ are required. Turning the EQ off greys
            // the delete button.
            get { return _JalviLorClient.PlaybackEndpointAvailable && _JalviLorClient.EQEnable.IsFeatureON; }
        }
    }
}
