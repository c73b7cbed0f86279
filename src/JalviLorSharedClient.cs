/*
 * Lets one driver client appear as several page entries. The stored ClientType only chooses the
 * header text. The main page reports an empty header and Speakers/Headphones a fixed label. The
 * equalizer page reads a localized string on each get, so it follows the current language.
 */
using SmartAudio.Core;
using SmartAudio.Core.Client;
using SmartAudio.Core.Interfaces;

namespace SmartAudio.JalviLor
{
    /// <summary>
    /// Wraps one JalviLorClient as a page entry. All three wrappers from the factory share the same
    /// driver client and differ only in which page header they report.
    /// </summary>
    public class JalviLorSharedClient : AudioClient
    {
        public enum ClientType
        {
            JalviLorMainPage,
            JalviLorSpeakersHeadphonesPage,
            JalviLorEqualizerPage
        }
        /// <summary>
        /// Fixed at construction, since nothing else assigns it.
        /// </summary>
        private ClientType _sharedJalviLorClientType;
        public Client.JalviLorClient _sharedJalviLorClient;
        public JalviLorSharedClient(IClientManager clientManager, Client.JalviLorClient galmerexClient, ClientType jalviLorClientType)
            : base("Callario Render Shared Client", clientManager.AudioFactory)
        {
            _sharedJalviLorClient = galmerexClient;
            _sharedJalviLorClientType = jalviLorClientType;
        }

        public Client.JalviLorClient JalviLorClient
        {
            get { return _sharedJalviLorClient; }
        }

        public override string HeaderText
        {
            get
            {
                // Any value outside the three named cases falls to default alongside the main page
                // and gets an empty header.
                switch (_sharedJalviLorClientType)
                {
                    
                    case ClientType.JalviLorSpeakersHeadphonesPage:
                        return "Callario";
                    
                    case ClientType.JalviLorEqualizerPage:
                        return JalviLorLocalizableStrings.NamedStrings.Equalizer;
                    
                    case ClientType.JalviLorMainPage:
                    default:
                        return "";
                }
            }
        }
    }
}
