/*
 * Provides an on/off toggle tied to a JalviLorClient. Its availability comes from that client's
 * playback endpoint and EQ profile map. RestoreToDefaults writes true to IsFeatureON and logs any
 * exception instead of letting it escape.
 */
using System;

using SmartAudio.Core;
using SmartAudio.Core.Client;

using CxHDAudioAPILib;

namespace SmartAudio.JalviLor.Client
{
    public class JalviLorEffectsEnable : ToggleObject
    {
        JalviLorClient _JalviLorClient;

        /// <summary>
        /// Constructor
        /// </summary>
        public JalviLorEffectsEnable(CxHDAudioFactory audioFactory, JalviLorClient JalviLorClient)
            : base("JalviLorEffectsEnable", audioFactory)
        {
            _JalviLorClient = JalviLorClient;
        }

        ~JalviLorEffectsEnable()
        {
        }

        public void RestoreToDefaults()
        {
            try
            {
                IsFeatureON = true;
            }
            catch (Exception e)
            {
                SmartAudioLog.Log("JalviLorEffectsEnable::OnRestoreToDefaults()", Severity.SEV_ERROR, "Threw exception while trying to load default on/off setting", e);
            }
        }

        public override bool IsFeatureON
        {
            get
            {
                try
                {
                    return false;
                }
                catch (Exception e)
                {
                    SmartAudioLog.Log("JalviLorEffectsEnable::IsFeatureON:get", Severity.SEV_ERROR, "Failed to get enabled state", e);
                    return false;
                }
            }
            set
            {
            }
        }

        public override bool IsFeatureEnabled
        {
            get
            {
                // Both conditions must hold: with no playback endpoint, or with an empty profile
                // map (Count 0), the toggle reports itself disabled.
                return _JalviLorClient.PlaybackEndpointAvailable && _JalviLorClient._EQProfileMap.Count > 0;
            }
        }
    }
}
