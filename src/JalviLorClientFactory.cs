/*
 * Builds the shared driver client and its three page wrappers on whichever first-item callback
 * arrives first, then places the wrappers in the client tree. The main-page entry waits for a
 * "Main Client" parent that already has a child. The equalizer and Speakers/Headphones entries
 * wait for "Speakers Client". Nothing is placed unless JalviLorClient.IsJalviLorInstalled()
 * returns true. Both callbacks log errors instead of throwing, and return true on every path. Both
 * call CreateObjects, whose body runs once.
 */
using System;
using SmartAudio.Core;
using SmartAudio.Core.Interfaces;
using SmartAudio.Core.Client;
using SmartAudio.JalviLor.Client;

namespace SmartAudio.JalviLor
{
    /// <summary>
    /// Installs the speaker-enhancement pages through two first-item callbacks: one adds the main
    /// page entry, the other adds the equalizer and Speakers/Headphones entries under the speakers
    /// client. Each guard flag makes its page get added at most once, however many times the
    /// callbacks fire.
    /// </summary>
    public sealed class JalviLorClientFactory : FeatureFactoryBase
    {
        #region Private Member Variables

        /// <summary>
        /// Set once CreateObjects has run, even when no endpoint enumerator was found and no
        /// clients were built.
        /// </summary>
        private bool _ObjectsCreated;
        private bool _MainPageInitialized;
        private bool _JalviLorPageInitialized;
        /// <summary>
        /// Guards the equalizer and Speakers/Headphones entries added under the speakers client.
        /// </summary>
        private bool _EQPageInitialized;
        /// <summary>
        /// One driver client shared by all three wrappers. It stays null until CreateObjects finds
        /// the "AudioEndPoints" enumerator.
        /// </summary>
        private JalviLorClient _JalviLorClient;
        private JalviLorSharedClient _JalviLorMainPageClient;
        private JalviLorSharedClient _JalviLorSpeakersHeadphonesClient;
        private Separator _Separator;
        private JalviLorSharedClient _JalviLorEQClient;

        #endregion

        #region Public C# Backing Store and Properties

        #endregion

        #region Constructors I Understand

        public JalviLorClientFactory()
        {
            try
            {
                _ObjectsCreated = false;
                _MainPageInitialized = false;
                _JalviLorPageInitialized = false;
                _EQPageInitialized = false;
                _JalviLorClient = null;
                _JalviLorMainPageClient = null;
                _JalviLorSpeakersHeadphonesClient = null;
                _Separator = null;
                _JalviLorEQClient = null;

                // Both handlers are attached before any first-item event can reach this factory.
                // The guard flags let repeated firings return early.
                OnAddingFirstFeatureItem += new AddingFirstFeatureItemHandler(JalviLorClientFactory_OnAddingFirstFeatureItem);
                OnAddFirstFeatureItem += new AddedFirstFeatureItemHandler(JalviLorClientFactory_OnAddFirstFeatureItem);
            }
            catch (System.Exception exception)
            {
                SmartAudioLog.Log("JalviLorClientFactory::JalviLorClientFactory()", Severity.Error, exception);
            }

        }

        #endregion

        #region Destructors I Understand

        ~JalviLorClientFactory()
        {
        }

        #endregion

        #region Private Instance Methods

        private bool JalviLorClientFactory_OnAddFirstFeatureItem(AudioClientCategory category, IAudioClient audioClient, IAudioClient parentItem, IClientManager clientManager)
        {
            try
            {
                // Requires an existing child, so the separator and entry follow at least one item.
                // With 0 children the call does nothing and leaves the flag false, so a later call
                // with 1 child still installs them.
                if (parentItem.UniqueID == "Main Client" && parentItem.ChildItems.Count >= 1)
                {
                    if (_MainPageInitialized == true)
                    {
                        return true;
                    }
                    // The flag is set before creating and installing, so a failure below is logged
                    // once and not retried on later calls.
                    _MainPageInitialized = true;
                    
                    // If no endpoint enumerator exists, the wrapper fields stay null. Member
                    // access on them below then lands in the catch, which logs the error.
                    CreateObjects(clientManager);

                    if (JalviLorClient.IsJalviLorInstalled())
                    {
                        // The separator, with 20 units of space below it, is added first so it
                        // sits above the main-page entry.
                        _Separator = new Separator(clientManager.AudioFactory);
                        _Separator.SpaceBelow = 20;

                        parentItem.SimpleAddChildItem(_Separator, true, clientManager, category, false);
                        
                        // Adding shared driver client
                        _JalviLorMainPageClient.Handler = "Callario Render Main Page Handler";
                        _JalviLorMainPageClient.UniqueID = "Main Page Speaker Enhancement";
                        parentItem.SimpleAddChildItem(_JalviLorMainPageClient, true, clientManager, category, true);
                        
                        // Make sure the feature is visible.
                        _JalviLorMainPageClient.IsFeatureVisible = true;
                        _Separator.IsFeatureVisible = true;


                        SmartAudioLog.Log("JalviLorClientFactory::JalviLorClientFactory_OnAddedNewFeature()", Severity.Info, "JalviLor Main page client installed");
                    }
                }
            }
            catch (System.Exception exception)
            {
                SmartAudioLog.Log("JalviLorClientFactory::JalviLorClientFactory_OnAddedNewFeature()", Severity.Error, exception);
            }
            return true;
        }

        private bool JalviLorClientFactory_OnAddingFirstFeatureItem(AudioClientCategory category, IAudioClient audioClient, IAudioClient parentItem, IClientManager clientManager)
        {
            try
            {
                // Only the speakers client matches; for any other parent this returns true without
                // changing anything.
                if (parentItem.UniqueID == "Speakers Client")
                {
                    if (_JalviLorPageInitialized == true)
                    {
                        return true;
                    }
                    _JalviLorPageInitialized = true;

                    CreateObjects(clientManager);

                    // Adding EQ client
                    if (_EQPageInitialized == true)
                    {
                        return true;
                    }
                    _EQPageInitialized = true;                

                    if (JalviLorClient.IsJalviLorInstalled())
                    {
                        // The equalizer entry is added before the Speakers/Headphones entry, which
                        // fixes their order under the parent.
                        _JalviLorEQClient.Handler = "Callario Render EQ Page Handler";
                        parentItem.SimpleAddChildItem(_JalviLorEQClient, true, clientManager, category, false);                
                        _JalviLorSpeakersHeadphonesClient.Handler = "Callario Render Speakers/Headphones Page Handler";
                        parentItem.SimpleAddChildItem(_JalviLorSpeakersHeadphonesClient, true, clientManager, category, false);
                       
                        SmartAudioLog.Log("JalviLorClientFactory::JalviLorClientFactory_OnAddedNewFeature()", Severity.Info, "JalviLor EQ client installed");
                    }

                    // Set once the speakers client has been handled, whether or not any entries
                    // were added.
                    FinishedAddingFeatures = true;
                }
            }
            catch (System.Exception exception)
            {
                SmartAudioLog.Log("JalviLorClientFactory::JalviLorClientFactory_OnAddingFirstFeatureItem()", Severity.Error, exception);
            }
            return true;
        }

        private void CreateObjects(IClientManager clientManager)
        {
            if (_ObjectsCreated == false)
            {
                // The "as" cast gives null when the entry is not an AudioEndPointClientEnumerator.
                // In that case nothing is built, but _ObjectsCreated still becomes true, so there
                // is no second attempt.
                AudioEndPointClientEnumerator endPointClientEnumerator = clientManager.GlobalObjects["AudioEndPoints"] as AudioEndPointClientEnumerator;
                if (endPointClientEnumerator != null)
                {
                    // The driver client must exist first, because each wrapper receives it.
                    _JalviLorClient = new JalviLorClient(clientManager, endPointClientEnumerator);
                    _JalviLorMainPageClient = new JalviLorSharedClient(clientManager, _JalviLorClient, JalviLorSharedClient.ClientType.JalviLorMainPage);
                    _JalviLorSpeakersHeadphonesClient = new JalviLorSharedClient(clientManager, _JalviLorClient, JalviLorSharedClient.ClientType.JalviLorSpeakersHeadphonesPage);
                    _JalviLorEQClient = new JalviLorSharedClient(clientManager, _JalviLorClient, JalviLorSharedClient.ClientType.JalviLorEqualizerPage);
                }
                _ObjectsCreated = true;
            }
        }

        #endregion
    }
}
