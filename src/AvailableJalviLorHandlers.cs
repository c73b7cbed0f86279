namespace SmartAudio.JalviLor
{
    /// <summary>
    /// Handler names for the page classes. They must match the strings passed to the Handler base
    /// constructors, for example in JalviLorSpeakersHeadphonesPage.
    /// </summary>
    public class AvailableJalviLorHandlers : Core.AvailableHandlers
    {
        public const string JalviLorMainPageHandler = "Callario Render Main Page Handler";
        /// <summary>
        /// Identical to the base name used by JalviLorSpeakersHeadphonesPage.
        /// </summary>
        public const string JalviLorSpeakersHeadphonesPageHandler = "Callario Render Speakers/Headphones Page Handler";
        public const string JalviLorEQPageHandler = "Callario Render EQ Page Handler";
    }
}
