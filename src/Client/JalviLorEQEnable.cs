using System;
using CxHDAudioAPILib;
using SmartAudio.Core;
using SmartAudio.Core.Client;
using SmartAudio.Core.Interfaces;

namespace SmartAudio.JalviLor.Client
{
    /// <summary>
    /// JalviLorEQEnable to enable/disable JalviLor Equalizer control
    /// </summary>
    public class JalviLorEQEnable : ToggleObject
    {
        /// <summary>
        /// Owning client. It supplies the endpoint state and the profile selector this toggle
        /// drives.
        /// </summary>
        private JalviLorClient _JalviLorClient;
        private IClientManager _ClientManager;
        /// <summary>Initializes a new instance of the JalviLorEQEnable class</summary>
        /// <param name="clientManager">Reference to the client manager</param>
        /// <param name="JalviLorClient">Reference to the owning client</param>
        public JalviLorEQEnable(IClientManager clientManager, JalviLorClient JalviLorClient)
            : base("JalviLorEQEnable", clientManager.AudioFactory)
        {

            _JalviLorClient = JalviLorClient;
            _ClientManager = clientManager;
        }
        /// <summary> JalviLorEQEnable class destructor</summary>
        ~JalviLorEQEnable()
        {
        }

        /// <summary>
        /// Not called by JalviLorClient.OnRestoreToDefaults, which sets IsFeatureON from saved
        /// settings instead.
        /// </summary>
        public void RestoreToDefaults()
        {
            try
            {
                IsFeatureON = true;
            }
            catch (System.Exception ex)
            {
                SmartAudioLog.Log("JalviLorEQEnable::OnRestoreToDefaults()", Severity.Error, "Threw exception while trying to load default EQ on/off setting", ex);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the feature is turned on
        /// </summary>
        public override bool IsFeatureON
        {
            get
            {
                try
                {
                    // On means the endpoint is available and the current EQ profile value is
                    // non-zero, so profile 0 always reads as off. A failure reads as off rather
                    // than throwing into the binding.
                    return IsFeatureEnabled && (_ClientManager.AudioFactory.EQProfile.EQProfileAsUshort != JalviLorEQProfileSelector.FactoryFlatEQProfileID);
                }
                catch (Exception ex)
                {
                    SmartAudioLog.Log("JalviLorEQEnable::IsFeatureON:get", Severity.Error, "Failed to get enabled state", ex);
                    return false;
                }
            }
            set
            {
                try
                {
                    // The selector is updated before the setting is persisted. If it throws, the
                    // setting is not saved and no change is raised.
                    _JalviLorClient.EQProfileSelector.UpdateFeatureToggle(value);
                    _JalviLorClient.ClientManager.Settings.CallarioRenderEqualizer = value;
                    // Raising IsFeatureON also makes the save and delete clients re-raise their
                    // IsFeatureEnabled, since they listen to this object.
                    FirePropertyChanged("IsFeatureON");
                }
                catch (Exception ex)
                {
                    SmartAudioLog.Log("JalviLorEQEnable::IsFeatureON:set", Severity.Error, "Failed to " + (value ? "enable" : "disable") + " JalviLor APO", ex);
                }
            }
        }
        /// <summary>
        /// Gets a value indicating whether the feature is available
        /// </summary>
        public override bool IsFeatureEnabled
        {
            // Enablement follows only the speaker endpoint state held by the owning client.
            get { return _JalviLorClient.PlaybackEndpointAvailable; }
        }
    }
}
