/*
 * Sets up an in-memory driver with one internal speaker whose equalizer also serves as the
 * factory's active profile, and registers the endpoint list in the client manager's global
 * objects. It then raises the factory's two first-item callbacks, for a speakers parent and a main
 * parent, in the same order as the tests' Host.Install. Finally it prints each parent's children
 * with their handler and header, and reads the equalizer state through the driver client that the
 * factory's entries share.
 */
using System;
using System.IO;
using System.Linq;
using CxHDAudioAPILib;
using SmartAudio.Core;
using SmartAudio.Core.Client;
using SmartAudio.JalviLor.Client;

namespace SmartAudio.JalviLor.Example
{
    /// <summary>
    /// Does what the host does before it shows a page: builds the driver and its clients, lets the
    /// plug-in's factory add its entries, then prints what the pages would show.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            CxHDAudioEqualizerClass equalizer = new CxHDAudioEqualizerClass("My Preset");
            CxHDAudioFactory audioFactory = new CxHDAudioFactory();
            audioFactory.EQProfile = equalizer;

            ClientManager clientManager = new ClientManager(audioFactory);
            AudioEndPointClientEnumerator endPoints = new AudioEndPointClientEnumerator();
            endPoints.AvailableEndPoints.Add(new AudioEndPointClient(new CxHDAudioRenderDevice("Speakers", CxRenderDeviceType.CxRenderDevTypeInternalSpeaker, equalizer)));
            clientManager.GlobalObjects["AudioEndPoints"] = endPoints;

            JalviLorClientFactory factory = new JalviLorClientFactory();

            AudioClient speakersClient = new AudioClient("Speakers Client", audioFactory);
            AudioClient speakersVolume = new AudioClient("Speakers Volume", audioFactory);
            // Raised before the speakers parent has any child, so the speakers volume added next
            // lands after whatever entries the factory puts there.
            factory.AddingFirstFeatureItem(default(AudioClientCategory), speakersVolume, speakersClient, clientManager);
            speakersClient.SimpleAddChildItem(speakersVolume, true, clientManager, default(AudioClientCategory), true);

            AudioClient mainClient = new AudioClient("Main Client", audioFactory);
            AudioClient mainVolume = new AudioClient("Main Volume", audioFactory);
            mainClient.SimpleAddChildItem(mainVolume, true, clientManager, default(AudioClientCategory), true);
            // Raised only once the main parent's first child exists, unlike the speakers callback
            // above.
            factory.AddedFirstFeatureItem(default(AudioClientCategory), mainVolume, mainClient, clientManager);

            foreach (AudioClient parent in new AudioClient[] { mainClient, speakersClient })
            {
                Console.WriteLine(parent.UniqueID);
                foreach (AudioClient child in parent.ChildItems)
                {
                    // The foreach casts each IAudioClient to AudioClient, so a child of another
                    // type would throw InvalidCastException.
                    Console.WriteLine("  " + child.UniqueID + " | handler: " + child.Handler + " | header: " + child.HeaderText);
                }
            }

            // First throws InvalidOperationException when the speakers parent holds no
            // JalviLorSharedClient, as when the factory added nothing there.
            JalviLorClient jalviLorClient = speakersClient.ChildItems.OfType<JalviLorSharedClient>().First().JalviLorClient;
            Console.WriteLine("Presets: " + string.Join(", ", jalviLorClient.EQProfileSelector.ItemsCollection));
            Console.WriteLine("Selected preset: " + jalviLorClient.EQProfileSelector.SelectedItem);
            Console.WriteLine("Equalizer on: " + jalviLorClient.EQEnable.IsFeatureON);
            Console.WriteLine("Band gains: " + string.Join(" ", jalviLorClient.GalmerexEqualizerClient.ExistingBands.Select(band => band.CurrentValue)));
        }
    }
}
