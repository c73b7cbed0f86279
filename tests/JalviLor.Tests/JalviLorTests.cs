/*
 * Drives the plug-in through a fresh Host in each test. It checks results on the in-memory driver,
 * the client manager's settings, the client tree and the property notifications that
 * Host.RecordChanges gathers. The groups cover installing the entries, the preset list, the
 * equalizer switch and bands, following the speaker endpoint and jacks, and the sample player.
 * CaptureLog swaps Console.Error to read what SmartAudioLog writes. The sample tests read the
 * static AudioPlayer.Playing, so they rely on tests not running in parallel.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CxHDAudioAPILib;
using SmartAudio.Core;
using SmartAudio.Core.Client;
using SmartAudio.Core.WinSDKHelpers;
using SmartAudio.JalviLor.Client;
using Xunit;

namespace SmartAudio.JalviLor.Tests
{
    public class JalviLorTests
    {
        /// <summary>
        /// Console.SetError is process-wide; the finally restores the previous writer even when the
        /// action throws, so later tests log to the real stream.
        /// </summary>
        private static string CaptureLog(Action action)
        {
            StringWriter log = new StringWriter();
            TextWriter standardError = Console.Error;
            Console.SetError(log);
            try
            {
                action();
            }
            finally
            {
                Console.SetError(standardError);
            }
            return log.ToString();
        }

        #region Install

        [Fact]
        public void Install_AddsEachEntryOnceUnderItsParent()
        {
            Host host = new Host();
            host.Install();
            // A second Install must not add the entries again: the assertions below count each
            // child once.
            host.Install();

            Assert.Equal(new[] { "Main Volume", "Separator", "Main Page Speaker Enhancement" }, host.MainClient.ChildItems.Select(child => child.UniqueID));
            // Index 2 is the factory's entry, after the existing Main Volume at 0 and the
            // Separator at 1.
            Assert.Equal(AvailableJalviLorHandlers.JalviLorMainPageHandler, ((AudioClient)host.MainClient.ChildItems[2]).Handler);
            Assert.Equal(new[] { AvailableJalviLorHandlers.JalviLorEQPageHandler, AvailableJalviLorHandlers.JalviLorSpeakersHeadphonesPageHandler },
                host.SpeakersClient.ChildItems.Select(child => ((AudioClient)child).Handler));
            // Distinct over the entries' driver clients yields one, so every shared entry under
            // both parents wraps the same JalviLorClient.
            Assert.Single(host.SpeakersClient.ChildItems.Concat(host.MainClient.ChildItems).OfType<JalviLorSharedClient>().Select(entry => entry.JalviLorClient).Distinct());
            Assert.True(host.Factory.FinishedAddingFeatures);
        }

        [Fact]
        public void Install_WaitsForTheMainClientsFirstChildAndIgnoresOtherParents()
        {
            Host host = new Host();
            // Main loses its first child, and then each parent is raised through the callback that
            // Host.Install does not use for it; none of these calls installs anything.
            host.MainClient.ChildItems.Clear();
            host.Factory.AddedFirstFeatureItem(default(AudioClientCategory), null, host.MainClient, host.ClientManager);
            host.Factory.AddingFirstFeatureItem(default(AudioClientCategory), null, host.MainClient, host.ClientManager);
            host.Factory.AddedFirstFeatureItem(default(AudioClientCategory), null, host.SpeakersClient, host.ClientManager);

            Assert.Empty(host.MainClient.ChildItems);
            Assert.Empty(host.SpeakersClient.ChildItems);
            Assert.False(host.Factory.FinishedAddingFeatures);
        }

        [Fact]
        public void Install_WithoutTheEndpointEnumerator_LogsAndAddsNothing()
        {
            Host host = new Host();
            // Without the AudioEndPoints entry the speakers parent stays empty, though main still
            // gets the Separator, and an error is logged.
            host.ClientManager.GlobalObjects.Remove("AudioEndPoints");

            string log = CaptureLog(host.Install);

            Assert.Empty(host.SpeakersClient.ChildItems);
            Assert.Equal(new[] { "Main Volume", "Separator" }, host.MainClient.ChildItems.Select(child => child.UniqueID));
            Assert.Contains("Error JalviLorClientFactory::JalviLorClientFactory_OnAddingFirstFeatureItem()", log);
        }

        #endregion

        #region Presets

        [Fact]
        public void PresetList_LocalizesFactoryNamesAndHidesFlatAndWorkingCopies()
        {
            Host host = new Host();
            host.Install();
            JalviLorEQProfileSelector selector = host.Client.EQProfileSelector;

            // These are driver IDs 1, 2, 3, 4 and 100 in that order. IDs 2 and 4 appear under the
            // localized names Movie and Game instead of the driver's Movies and Gaming. Flat (0)
            // and IDs 14 and 15 are left out of the list but can still be looked up.
            Assert.Equal(new[] { "Music", "Movie", "Voice", "Game", "My Preset" }, selector.ItemsCollection);
            Assert.Equal(0, selector.FindEQPRofileIDBasedOnEQPRofileName("Flat"));
            Assert.Equal("Custom - Speakers", selector.FindEQPRofileNameBasedOnEQPRofileID(14));
            Assert.Equal("Custom - Headphones", selector.FindEQPRofileNameBasedOnEQPRofileID(15));
            // Music is ID 1, the default preset in SmartAudioSettings.
            Assert.Equal("Music", selector.SelectedItem);
        }

        [Fact]
        public void FactoryPresets_AreTheIdsBelow100()
        {
            Host host = new Host();
            host.Install();

            // The driver's FirstCustomProfileID is 100, so 99 is the last factory ID.
            Assert.True(host.Client.EQProfileSelector.IsFactoryEQProfile(99));
            Assert.False(host.Client.EQProfileSelector.IsFactoryEQProfile(100));
        }

        [Fact]
        public void SelectingAPreset_SetsTheDriverAndTheSavedSetting()
        {
            Host host = new Host();
            host.Install();
            JalviLorEQProfileSelector selector = host.Client.EQProfileSelector;

            // Items are chosen by their shown name; My Preset maps to ID 100, which goes to both
            // the driver and the saved setting.
            selector.SelectedItem = "My Preset";
            Assert.Equal(100, host.Equalizer.EQProfileAsUshort);
            Assert.Equal(100, host.ClientManager.Settings.CallarioRenderEqualizerPreset);

            selector.SelectedItem = "Movie";
            Assert.Equal(2, host.Equalizer.EQProfileAsUshort);
            Assert.Equal(2, host.ClientManager.Settings.CallarioRenderEqualizerPreset);
            Assert.Equal("Movie", selector.SelectedItem);
        }

        [Fact]
        public void SelectedPreset_ShowsTheSavedPresetWhileTheDriverRunsAWorkingCopy()
        {
            Host host = new Host();
            host.Install();
            JalviLorEQProfileSelector selector = host.Client.EQProfileSelector;
            selector.SelectedItem = "Flat";

            // Flat was selected (ID 0); now the driver runs ID 14 while the setting holds 2, and
            // the selection follows the setting, showing Movie.
            host.Equalizer.EQProfileAsUshort = 14;
            host.ClientManager.Settings.CallarioRenderEqualizerPreset = 2;

            Assert.Equal("Movie", selector.SelectedItem);
        }

        [Fact]
        public void LanguageChange_RebuildsTheListAndKeepsTheSelectionById()
        {
            Host host = new Host();
            host.Install();
            JalviLorEQProfileSelector selector = host.Client.EQProfileSelector;
            selector.SelectedItem = "Voice";
            // My Preset (ID 100) is removed from the driver and the saved list before recording
            // starts, so the rebuild must drop it.
            host.Equalizer.DeleteCustomEQ("My Preset", 100);
            List<string> changes = Host.RecordChanges(selector);

            Assert.True(selector.OnLanguageChanged(null));
            Assert.True(host.Client.OnLanguageChanged(null));

            Assert.Equal(new[] { "Music", "Movie", "Voice", "Game" }, selector.ItemsCollection);
            // Voice is ID 3, so it stays selected after the rebuild, and both notifications come
            // from the rebuild.
            Assert.Equal("Voice", selector.SelectedItem);
            Assert.Contains("ItemsCollection", changes);
            Assert.Contains("SelectedItem", changes);
        }

        [Fact]
        public void CustomPresetName_MustNotBeEmptyOrBlankAndIsTrimmed()
        {
            Host host = new Host();
            CustomProfileClient profileClient = new CustomProfileClient(host.ClientManager, new List<string> { "Music" }, true);

            // Empty and blank names are invalid; a padded name is valid and comes back trimmed,
            // through both ProfileNameEntered and ProfileName.
            profileClient.ProfileNameEntered = "";
            Assert.False(profileClient.IsProfileNameValid);
            profileClient.ProfileNameEntered = "   ";
            Assert.False(profileClient.IsProfileNameValid);
            profileClient.ProfileNameEntered = " Rock ";
            Assert.True(profileClient.IsProfileNameValid);
            Assert.Equal("Rock", profileClient.ProfileNameEntered);

            profileClient.ProfileName = " Rock ";
            Assert.Equal("Rock", profileClient.ProfileName);
        }

        #endregion

        #region Equalizer

        [Fact]
        public void EqualizerOff_SetsFlatAndOn_RestoresTheSelectedPreset()
        {
            Host host = new Host();
            host.Install();
            JalviLorClient client = host.Client;
            client.EQProfileSelector.SelectedItem = "Voice";
            List<string> saveChanges = Host.RecordChanges(client.JalviLorSaveSettings);

            // With Voice (ID 3) selected, switching off puts the driver on Flat (0), saves false
            // and disables Save Settings with a notification.
            client.EQEnable.IsFeatureON = false;
            Assert.Equal(0, host.Equalizer.EQProfileAsUshort);
            Assert.False(host.ClientManager.Settings.CallarioRenderEqualizer);
            Assert.False(client.EQEnable.IsFeatureON);
            Assert.False(client.JalviLorSaveSettings.IsFeatureEnabled);
            Assert.Contains("IsFeatureEnabled", saveChanges);

            client.EQEnable.IsFeatureON = true;
            // Switching back on restores ID 3, the preset chosen before.
            Assert.Equal(3, host.Equalizer.EQProfileAsUshort);
            Assert.True(host.ClientManager.Settings.CallarioRenderEqualizer);
            Assert.True(client.EQDeletePreset.IsFeatureEnabled);
        }

        [Fact]
        public void BandGain_IsWrittenToTheDriverAndReReadOnAPresetChange()
        {
            Host host = new Host();
            host.Install();
            JalviLorClient client = host.Client;
            IList<EqualizerBandClient> bands = client.GalmerexEqualizerClient.ExistingBands;
            Assert.Equal(10, bands.Count);

            // Band index 2 set to 5 shows up as the gain of the driver's band at index 2 and reads
            // back as 5.
            bands[2].CurrentValue = 5;
            Assert.Equal(5, host.Equalizer.EQBands.ElementAt(2).Gain);
            Assert.Equal(5, bands[2].CurrentValue);

            List<string> changes = Host.RecordChanges(bands[2]);
            // The driver's gains do not change with a preset here, so only the CurrentValue
            // notification is checked.
            client.EQProfileSelector.SelectedItem = "Movie";
            Assert.Contains("CurrentValue", changes);

            List<string> bandLevelChanges = Host.RecordChanges(client.EQBandLevel_3);
            client.EQEnable.IsFeatureON = false;
            Assert.Contains("IsFeatureEnabled", bandLevelChanges);
            bandLevelChanges.Clear();
            // Even with the equalizer off, a preset change makes EQBandLevel_3 report a new
            // CurrentValue.
            client.EQProfileSelector.SelectedItem = "Voice";
            Assert.Contains("CurrentValue", bandLevelChanges);
        }

        [Fact]
        public void RestoreToDefaults_TakesOnOffFromTheSettingsAndSelectsMusic()
        {
            Host host = new Host();
            host.Install();
            JalviLorClient client = host.Client;
            client.EQProfileSelector.SelectedItem = "Voice";
            SmartAudioSettings defaults = new SmartAudioSettings();
            defaults.CallarioRenderEqualizer = false;

            // The passed defaults hold the switch off, so the driver goes to Flat (0), and the
            // selection resets to Music although Voice was chosen.
            Assert.True(client.OnRestoreToDefaults(defaults));
            Assert.False(client.EQEnable.IsFeatureON);
            Assert.Equal(0, host.Equalizer.EQProfileAsUshort);
            Assert.Equal("Music", client.EQProfileSelector.SelectedItem);

            client.EQEnable.IsFeatureON = true;
            // Turning on afterwards gives ID 1, so Music is the preset that was restored.
            Assert.Equal(1, host.Equalizer.EQProfileAsUshort);
        }

        #endregion

        #region Speaker

        [Fact]
        public void SpeakerEnableAndDisable_AfterARefresh_ChangeAvailabilityAndNotifyOnce()
        {
            Host host = new Host();
            host.Install();
            JalviLorClient client = host.Client;
            List<string> changes = Host.RecordChanges(client.EQEnable);

            // After two refreshes, disabling the speaker gives exactly one IsFeatureEnabled
            // notification, so repeated refreshes do not double the reaction.
            host.EndPoints.RefreshEndpoints("Speakers", default(NewEndPointChange));
            host.EndPoints.RefreshEndpoints("Speakers", default(NewEndPointChange));
            host.Speaker.SetEnabled(false);
            Assert.False(client.PlaybackEndpointAvailable);
            Assert.False(client.EQEnable.IsFeatureON);
            Assert.Single(changes, "IsFeatureEnabled");

            host.Speaker.SetEnabled(true);
            Assert.True(client.PlaybackEndpointAvailable);
            // Re-enabling turns the switch back on, with the saved setting still true.
            Assert.True(client.EQEnable.IsFeatureON);
        }

        [Fact]
        public void RefreshWithoutTheSpeaker_MakesItUnavailableAndStopsFollowingIt()
        {
            Host host = new Host();
            host.Install();
            JalviLorClient client = host.Client;
            host.EndPoints.RefreshEndpoints("Speakers", default(NewEndPointChange));

            // The first refresh ties the client to the speaker; after the speaker is removed and
            // refreshed away, enabling that endpoint no longer reaches the client.
            host.EndPoints.AvailableEndPoints.Remove(host.Speaker);
            host.EndPoints.RefreshEndpoints("Speakers", default(NewEndPointChange));
            Assert.Null(client.SpeakerDevice);
            Assert.False(client.PlaybackEndpointAvailable);

            host.Speaker.SetEnabled(true);
            Assert.False(client.PlaybackEndpointAvailable);
        }

        [Fact]
        public void WithoutASpeaker_TheListIsEmptyAndTheControlsAreDisabled()
        {
            Host host = new Host();
            host.EndPoints.AvailableEndPoints.Remove(host.Speaker);
            // This endpoint is not a render device, so there is no speaker: the list is empty, the
            // selection is an empty name rather than null and the controls are off.
            host.EndPoints.AvailableEndPoints.Add(new AudioEndPointClient(new CxHDAudioEndPoint("Microphone", null)));
            host.Install();
            JalviLorClient client = host.Client;

            Assert.Empty(client.EQProfileSelector.ItemsCollection);
            Assert.Equal("", client.EQProfileSelector.SelectedItem);
            Assert.Empty(client.GalmerexEqualizerClient.ExistingBands);
            Assert.False(client.EQEnable.IsFeatureON);
            Assert.False(client.JalviLorPlaySample.IsFeatureEnabled);

            host.ClientManager.GlobalObjects.Remove("AudioEndPoints");
            // A client built directly with this enumerator, with the GlobalObjects entry gone,
            // finds no speaker either.
            JalviLorClient clientWithoutEndpoints = new JalviLorClient(host.ClientManager, host.EndPoints);
            Assert.Null(clientWithoutEndpoints.SpeakerDevice);
            Assert.False(clientWithoutEndpoints.PlaybackEndpointAvailable);
        }

        [Fact]
        public void PlaybackJack_CountsOnlyAPluggedInSpeakerJack()
        {
            Host host = new Host();
            host.Install();
            List<Core.Interfaces.IAudioJackInformation> jacks = host.ClientManager.AudioJackEnumerator.AvailableAudioJacks;
            // The property is read again after each change to the jack list, so it sees the
            // current jacks: a plugged-in headphone or an unplugged speaker jack does not count.
            Assert.False(host.Client.IsPlaybackJackPluggedIn);

            AudioJackClient headphoneJack = new AudioJackClient(new CxHDAudioJackConfig(CxIOJackType.CxIOJackTypeHeadphone));
            headphoneJack.IsJackPluggedIn = true;
            AudioJackClient speakerJack = new AudioJackClient(new CxHDAudioJackConfig(CxIOJackType.CxIOJackTypeSpeaker));
            jacks.Add(headphoneJack);
            jacks.Add(speakerJack);
            Assert.False(host.Client.IsPlaybackJackPluggedIn);

            speakerJack.IsJackPluggedIn = true;
            Assert.True(host.Client.IsPlaybackJackPluggedIn);
        }

        #endregion

        #region Play sample

        [Fact]
        public void PlaySample_ClickPlaysOnTheSpeakerAndTheNextClickStops()
        {
            Host host = new Host();
            host.Install();
            PlaySample playSample = host.Client.JalviLorPlaySample;

            playSample.OnButtonClicked();
            Assert.Equal("Speakers", AudioPlayer.Playing.DeviceID);
            // The sample is expected beside the test binaries, in AppContext.BaseDirectory, and
            // plays on the speaker's device ID.
            Assert.Equal(Path.Combine(AppContext.BaseDirectory, "TorritixAudioSample.wav"), AudioPlayer.Playing.FileName);

            // A second click on the same button stops playback, clearing the static Playing.
            playSample.OnButtonClicked();
            Assert.Null(AudioPlayer.Playing);
        }

        [Fact]
        public void PlaySample_StopsWhenTheWindowIsMinimizedHiddenOrClosed()
        {
            Host host = new Host();
            host.Install();

            foreach (SmartAudioWindowState windowState in new[] { SmartAudioWindowState.WS_MINIMIZING, SmartAudioWindowState.WS_HIDING, SmartAudioWindowState.WS_CLOSING })
            {
                // Each round starts stopped, because the previous state change cleared Playing, so
                // the click starts playback instead of stopping it.
                host.Client.JalviLorPlaySample.OnButtonClicked();
                Assert.NotNull(AudioPlayer.Playing);
                host.ClientManager.ChangeWindowState(windowState);
                Assert.Null(AudioPlayer.Playing);
            }
        }

        [Fact]
        public void PlaySample_WithoutTheFile_LogsAWarningAndPlaysNothing()
        {
            string samplePath = Path.Combine(AppContext.BaseDirectory, "TorritixAudioSample.wav");
            Host host = new Host();
            host.Install();

            // File.Move throws if the sample is missing from the output folder; the finally puts
            // the file back so later tests still find it.
            File.Move(samplePath, samplePath + ".moved");
            string log;
            try
            {
                log = CaptureLog(host.Client.JalviLorPlaySample.OnButtonClicked);
            }
            finally
            {
                File.Move(samplePath + ".moved", samplePath);
            }

            Assert.Null(AudioPlayer.Playing);
            // The text is matched as SmartAudioLog formats it: severity, then source, then the
            // details.
            Assert.Contains("Warning PlaySample::OnButtonClicked: Audio sample file not found", log);
        }

        #endregion
    }
}
