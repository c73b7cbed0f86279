/*
 * Offers four EQ profiles as localized names with fixed ids 0 to 3, plus a delete-preset button
 * client. Both follow the shared client's EQEnable feature. The selector rebuilds its list when it
 * is created and whenever the language changes, so the names follow the current language while the
 * ids stay the same. When EQEnable reports an IsFeatureON change, each class re-announces
 * IsFeatureEnabled. The selector also re-announces SelectedItem, so bound views read both again.
 */
using SmartAudio.Core;
using CxHDAudio = CxHDAudioAPILib;
using SmartAudio.Core.Client;
using SmartAudio.Core.Interfaces;
using SmartAudio.Core.Localization;
using System.ComponentModel;

namespace SmartAudio.JalviLor.Client
{
    public class JalviLorProfileSelector : ItemSelector<string, uint>
    {
        JalviLorClient _JalviLorClient;
        IClientManager _ClientManager;
        public JalviLorProfileSelector(IClientManager clientManager, JalviLorClient JalviLorClient)
            : base("JalviLorProfileSelector", clientManager.AudioFactory)
        {
            _JalviLorClient = JalviLorClient;
            _ClientManager = clientManager;
            _JalviLorClient.EQEnable.SubscribeToPropertyChanges(JalviLorClientPropertyChanged);
            // Fills the four items while the selector is being built, so views find a populated
            // list from the start.
            RefreshProfiles();
        }

        void JalviLorClientPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only changes raised by EQEnable are handled; events from other senders are ignored.
            if (sender == this._JalviLorClient.EQEnable)
            {
                if (e.PropertyName == "IsFeatureON")
                {
                    FirePropertyChanged("IsFeatureEnabled");
                    FirePropertyChanged("SelectedItem");
                }
            }
        }

        public override bool OnLanguageChanged(object reserved)
        {
            // Items are rebuilt with strings in the new language before views are told to re-read
            // items and selection. The base handler runs last, and its result is returned.
            RefreshProfiles();
            FirePropertyChanged("ItemsCollection");
            FirePropertyChanged("SelectedItem");
            return base.OnLanguageChanged(reserved);
        }

        private void RefreshProfiles()
        {
            // Clearing first keeps the list at exactly four entries across repeated calls, such as
            // one per language change.
            Clear();
            AddItem(JalviLorLocalizableStrings.NamedStrings.MovieLabel, 0u);
            AddItem(JalviLorLocalizableStrings.NamedStrings.MusicLabel, 1u);
            AddItem(JalviLorLocalizableStrings.NamedStrings.VoiceLabel, 2u);
            AddItem(JalviLorLocalizableStrings.NamedStrings.GameLabel, 3u);
        }

        public void OnSaveSettings()
        {
        }

        public void OnDeletePreset()
        {
        }

        public override bool IsFeatureEnabled
        {
            get { return false; }
        }
    }

    public class JalviLorEQDeletePreset : AudioClient
    {
        JalviLorClient _JalviLorClient;
        public JalviLorEQDeletePreset(IClientManager clientManager, JalviLorClient JalviLorClient)
            : base("EQDeletePreset", clientManager.AudioFactory)
        {_JalviLorClient = JalviLorClient;
            _JalviLorClient.EQEnable.SubscribeToPropertyChanges(JalviLorClientPropertyChanged);
        }

        void JalviLorClientPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (sender == this._JalviLorClient.EQEnable)
            {
                if (e.PropertyName == "IsFeatureON")
                {
                    FirePropertyChanged("IsFeatureEnabled");
                }
            }
        }
        public void OnButtonClicked()
        {
            // Deletion is handed to the render client's EQ profile selector.
            _JalviLorClient.EQProfileSelector.OnEQDeletePreset();
        }
        public override bool IsFeatureEnabled
        {
            // The button is enabled only when a playback endpoint is present and EQ is on. Either
            // condition being false disables it.
            get { return _JalviLorClient.PlaybackEndpointAvailable && _JalviLorClient.EQEnable.IsFeatureON; }
        }        
    }
}
