// Stand-in for the audio driver's API (CxHDAudioAPILib), a device that can't be had here. It keeps
// one equalizer's presets and band gains in memory, and reads back the custom presets that the
// registry stand-in saved; only the members that the plug-in calls.
using System.Collections.Generic;

namespace CxHDAudioAPILib
{
    public enum CxRenderDeviceType
    {
        CxRenderDevTypeInternalSpeaker,
        CxRenderDevTypeExternalSpeaker
    }

    public enum CxIOJackType
    {
        CxIOJackTypeSpeaker,
        CxIOJackTypeHeadphone
    }

    public enum CxJackPluginStatus
    {
    }

    public class CxHDAudioFactory
    {
        /// <summary>
        /// The equalizer of the active device: the same object as the speaker endpoint's
        /// EqualizerSettings, so there is one driver state.
        /// </summary>
        public CxHDAudioEqualizer EQProfile { get; set; }
    }

    /// <summary>
    /// The custom presets saved in the registry (ID and name), in memory: RegistryUtils.AddCustomEQ
    /// writes them and the equalizer reads them back, as the driver reads the registry.
    /// </summary>
    internal static class SavedCustomEQs
    {
        public static readonly SortedList<uint, string> Profiles = new SortedList<uint, string>();
    }

    public class CxEQBand
    {
        public double Gain { get; private set; }

        public double GainForHPAndSpkr
        {
            set { Gain = value; }
        }
    }

    public interface CxHDAudioEqualizer
    {
        ushort EQProfileAsUshort { get; set; }
        uint NumberOfEQs { get; }
        IEnumerable<CxEQBand> EQBands { get; }
        void EQProfileNameAndID(uint index, out string profileName, out uint profileID);
        void UpdateEQProfiles();
        void DeleteCustomEQ(string profileName, ushort profileID);
    }

    public class CxHDAudioEqualizerClass : CxHDAudioEqualizer
    {
        public const uint FirstCustomProfileID = 100;

        private readonly SortedList<uint, string> _profiles = new SortedList<uint, string>
        {
            { 0, "Flat" }, { 1, "Music" }, { 2, "Movies" }, { 3, "Voice" }, { 4, "Gaming" },
            { 14, "Custom - Speakers" }, { 15, "Custom - Headphones" }
        };
        private readonly List<CxEQBand> _bands = new List<CxEQBand>();

        /// <summary>
        /// The factory presets and ten bands at 0 dB, plus the given custom presets, numbered from
        /// FirstCustomProfileID.
        /// </summary>
        public CxHDAudioEqualizerClass(params string[] customProfileNames)
        {
            for (int band = 0; band < 10; band++)
            {
                _bands.Add(new CxEQBand());
            }
            for (uint index = 0; index < customProfileNames.Length; index++)
            {
                _profiles.Add(FirstCustomProfileID + index, customProfileNames[index]);
            }
        }

        public ushort EQProfileAsUshort { get; set; }

        public uint NumberOfEQs
        {
            get { return (uint)_profiles.Count; }
        }

        public IEnumerable<CxEQBand> EQBands
        {
            get { return _bands; }
        }

        public void EQProfileNameAndID(uint index, out string profileName, out uint profileID)
        {
            profileID = _profiles.Keys[(int)index];
            profileName = _profiles.Values[(int)index];
        }

        /// <summary>
        /// Reads the saved custom presets back into this equalizer's list; a saved ID replaces the
        /// name it had.
        /// </summary>
        public void UpdateEQProfiles()
        {
            foreach (KeyValuePair<uint, string> profile in SavedCustomEQs.Profiles)
            {
                _profiles[profile.Key] = profile.Value;
            }
        }

        /// <summary>
        /// Removes the preset from this list and from the saved ones, so a reload does not bring
        /// it back.
        /// </summary>
        public void DeleteCustomEQ(string profileName, ushort profileID)
        {
            _profiles.Remove(profileID);
            SavedCustomEQs.Profiles.Remove(profileID);
        }
    }

    public class CxHDAudioEndPoint
    {
        public CxHDAudioEndPoint(string deviceID, CxHDAudioEqualizer equalizerSettings)
        {
            DeviceID = deviceID;
            EqualizerSettings = equalizerSettings;
        }

        public string DeviceID { get; private set; }
        public CxHDAudioEqualizer EqualizerSettings { get; private set; }
    }

    public class CxHDAudioRenderDevice : CxHDAudioEndPoint
    {
        public CxHDAudioRenderDevice(string deviceID, CxRenderDeviceType renderDeviceType, CxHDAudioEqualizer equalizerSettings)
            : base(deviceID, equalizerSettings)
        {
            RenderDeviceType = renderDeviceType;
        }

        public CxRenderDeviceType RenderDeviceType { get; private set; }
    }

    public class CxHDAudioJackConfig
    {
        public CxHDAudioJackConfig(CxIOJackType jackType)
        {
            JackType = jackType;
        }

        public CxIOJackType JackType { get; private set; }
    }
}
