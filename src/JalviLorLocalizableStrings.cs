using SmartAudio.Localization;
using SmartAudio.Localization.Properties;

namespace SmartAudio.JalviLor
{
    /// <summary>
    /// String table whose properties XAML binds through the static NamedStrings instance.
    /// </summary>
    public class JalviLorLocalizableStrings : SmartAudioStringTable
    {
        /// <summary>
        /// static constructor that creates the NamedStrings and registers them
        /// so that our base class can get access to them easily
        /// </summary>
        static JalviLorLocalizableStrings()
        {
            // The instance must be assigned before it is registered, and before any x:Static
            // binding reads NamedStrings.
            NamedStrings = new JalviLorLocalizableStrings();
            JalviLorLocalizableStrings.RegisterStringTable(NamedStrings);
        }

        /// <summary>
        /// The instance of this class that contains the names
        /// Its static constructor registers this instance with SmartAudioStringTable
        /// </summary>
        public static JalviLorLocalizableStrings NamedStrings { get; set; }

        /// <summary>
        /// Each getter reads Resources on every call, so after a language change, raising the
        /// property name is enough to refresh a binding.
        /// </summary>
        public string PresetsLabel                  { get { return Resources.SA_LBL_Preset; } }
        public string MusicLabel                  { get { return Resources.WAVES_MAIN_PRESET_1; } }
        public string MovieLabel                  { get { return Resources.WAVES_MAIN_PRESET_2; } }
        public string GameLabel                  { get { return Resources.WAVES_MAIN_PRESET_3; } }       
        public string VoiceLabel                  { get { return Resources.WAVES_MAIN_PRESET_4; } }      
        public string JalviLorSaveSettingsLabel    { get { return Resources.WAVES_SAVE_SETTINGS; } }
        public string JalviLorDeleteSettingsLabel  { get { return Resources.WAVES_DELETE_PRESET; } }
        public string JalviLorOK                   { get { return Resources.WAVES_OK; } }
        public string JalviLorCancel               { get { return Resources.WAVES_CANCEL; } }
        public string JalviLorCustomPreset         { get { return Resources.WAVES_CUSTOM_PRESET; } }
        public string JalviLorSaveCustomPresetAs   { get { return Resources.WAVES_SAVE_PRESET_AS; } } 
        public string Equalizer                     { get { return Resources.SA_BTNEQUALIZER; } }
        public string JalviLorCannotSaveFactoryPreset { get { return Resources.WAVES_CANNOT_SAVE_FACTORY; } }
        /// <summary>
        /// JalviLorClient.OnLanguageChanged raises this name and JalviLorDescription. Other labels
        /// here are not re-raised by that client.
        /// </summary>
        public string JalviLorTechnologyName          { get { return Resources.SA_HDR_GalmerexPlaybackEnh; } }
        public string JalviLorDescription          { get { return Resources.SA_DESC_PlaybackEnh; } }
     }
}
