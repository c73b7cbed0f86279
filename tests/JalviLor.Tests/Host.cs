/*
 * Builds the setup the tests share. An equalizer with one custom preset, ID 100, is both the
 * factory's active profile and the internal speaker's settings, and the endpoint list sits under
 * the AudioEndPoints key. There is a main parent with one child and an empty speakers parent.
 * Install raises the factory's callbacks, Client reaches the driver client afterwards, and
 * RecordChanges logs property notifications. The assembly attribute turns off parallel runs,
 * because tests share the static player, the saved presets, the console's error writer and the
 * sample file.
 */
using System.Collections.Generic;
using CxHDAudioAPILib;
using SmartAudio.Core;
using SmartAudio.Core.Client;
using SmartAudio.JalviLor.Client;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace SmartAudio.JalviLor.Tests
{
    /// <summary>
    /// The host's part: the driver with one internal speaker, the client manager, the two parents
    /// that the factory adds to, and the factory's callbacks.
    /// </summary>
    public class Host
    {
        public CxHDAudioEqualizerClass Equalizer = new CxHDAudioEqualizerClass("My Preset");
        public AudioEndPointClientEnumerator EndPoints = new AudioEndPointClientEnumerator();
        public JalviLorClientFactory Factory = new JalviLorClientFactory();
        public ClientManager ClientManager;
        public AudioEndPointClient Speaker;
        public AudioClient MainClient;
        public AudioClient SpeakersClient;

        public Host()
        {
            CxHDAudioFactory audioFactory = new CxHDAudioFactory();
            audioFactory.EQProfile = Equalizer;
            ClientManager = new ClientManager(audioFactory);
            Speaker = new AudioEndPointClient(new CxHDAudioRenderDevice("Speakers", CxRenderDeviceType.CxRenderDevTypeInternalSpeaker, Equalizer));
            EndPoints.AvailableEndPoints.Add(Speaker);
            ClientManager.GlobalObjects["AudioEndPoints"] = EndPoints;
            MainClient = new AudioClient("Main Client", audioFactory);
            // Main's first child must exist before Install, because AddedFirstFeatureItem below
            // passes ChildItems[0].
            MainClient.SimpleAddChildItem(new AudioClient("Main Volume", audioFactory), true, ClientManager, default(AudioClientCategory), true);
            SpeakersClient = new AudioClient("Speakers Client", audioFactory);
        }

        public void Install()
        {
            Factory.AddingFirstFeatureItem(default(AudioClientCategory), null, SpeakersClient, ClientManager);
            Factory.AddedFirstFeatureItem(default(AudioClientCategory), MainClient.ChildItems[0], MainClient, ClientManager);
        }

        /// <summary>
        /// The driver client behind the equalizer entry.
        /// </summary>
        public JalviLorClient Client
        {
            // Throws when Install added nothing under the speakers parent or its first child is
            // not the shared entry.
            get { return ((JalviLorSharedClient)SpeakersClient.ChildItems[0]).JalviLorClient; }
        }

        public static List<string> RecordChanges(AudioClient client)
        {
            List<string> propertyNames = new List<string>();
            // The handler is never removed, so the returned list keeps growing for as long as the
            // client lives.
            client.SubscribeToPropertyChanges((sender, e) => propertyNames.Add(e.PropertyName));
            return propertyNames;
        }
    }
}
