namespace SmartAudio.JalviLor
{
    /// <summary>
    /// Client module names. The Speakers/Headphones entry equals the name JalviLorClient passes to
    /// its base constructor.
    /// </summary>
    public class AvailableJalviLorClientModules : Core.AvailableClientModules
    {
        public const string JalviLorMainPage =        "Callario Render Main Page";
        public const string JalviLorSpeakersHeadphonesPage = "Callario Render Speakers/Headphones Page";
        public const string JalviLorSharedClient =    "Callario Render Shared Client";
        public const string JalviLorEQPage =   "Callario Render EQ Page";
    }
}
