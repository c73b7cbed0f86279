// Stand-in for the host program's string tables (SmartAudio.Localization and the host's own
// strings), in English only.
using System.Collections.Generic;
using SmartAudio.Localization;

namespace SmartAudio.Localization
{
    public class SmartAudioStringTable
    {
        private static List<SmartAudioStringTable> _StringTables = new List<SmartAudioStringTable>();

        public static void RegisterStringTable(SmartAudioStringTable stringTable)
        {
            _StringTables.Add(stringTable);
        }
    }
}

namespace SmartAudio.Localization.Properties
{
    public static class Resources
    {
        public static string SA_LBL_Preset { get { return "Preset"; } }
        public static string WAVES_MAIN_PRESET_1 { get { return "Music"; } }
        public static string WAVES_MAIN_PRESET_2 { get { return "Movie"; } }
        public static string WAVES_MAIN_PRESET_3 { get { return "Game"; } }
        public static string WAVES_MAIN_PRESET_4 { get { return "Voice"; } }
        public static string WAVES_SAVE_SETTINGS { get { return "Save Settings"; } }
        public static string WAVES_DELETE_PRESET { get { return "Delete Preset"; } }
        public static string WAVES_OK { get { return "OK"; } }
        public static string WAVES_CANCEL { get { return "Cancel"; } }
        public static string WAVES_CUSTOM_PRESET { get { return "Custom preset name:"; } }
        public static string WAVES_SAVE_PRESET_AS { get { return "Save Preset As"; } }
        public static string SA_BTNEQUALIZER { get { return "Equalizer"; } }
        public static string WAVES_CANNOT_SAVE_FACTORY { get { return "A factory preset cannot be saved over. Please choose another name."; } }
        public static string SA_HDR_GalmerexPlaybackEnh { get { return "JalviLor"; } }
        public static string SA_DESC_PlaybackEnh { get { return "Enhances playback on the speakers with an equalizer and its presets."; } }
    }
}

namespace SmartAudio.Core.Localization
{
    /// <summary>
    /// The host's own strings.
    /// </summary>
    public static class CoreResources
    {
        public static string Yes { get { return "Yes"; } }
        public static string No { get { return "No"; } }
    }
}

namespace SmartAudio.Core
{
    public class SmartAudioLocalizableStrings : SmartAudioStringTable
    {
        static SmartAudioLocalizableStrings()
        {
            NamedStrings = new SmartAudioLocalizableStrings();
            RegisterStringTable(NamedStrings);
        }

        public static SmartAudioLocalizableStrings NamedStrings { get; private set; }

        public string Yes { get { return Localization.CoreResources.Yes; } }
        public string No { get { return Localization.CoreResources.No; } }
    }
}
