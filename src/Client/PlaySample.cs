/*
 * Plays or stops a bundled WAV sample on the render client's speaker endpoint. OnButtonClicked
 * toggles playback: a click while playing stops it; otherwise it starts playback, but only if the
 * file exists and a speaker device is present. Playback also stops when the client manager reports
 * the window minimizing, hiding or closing. IsFeatureEnabled mirrors playback endpoint
 * availability.
 */
using System;
using System.ComponentModel;
using System.IO;
using CxHDAudioAPILib;
using SmartAudio.Core;
using SmartAudio.Core.Client;
using SmartAudio.Core.Interfaces;
using SmartAudio.Core.WinSDKHelpers;

namespace SmartAudio.JalviLor.Client
{
    public class PlaySample : AudioClient
    {
        private JalviLorClient _JalviLorClient;
        /// <summary>
        /// Resolved against the executable's folder when the object is created.
        /// </summary>
        string sampleAudioFilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TorritixAudioSample.wav");

        private AudioPlayer _AudioPlayer;
        
        public PlaySample(IClientManager clientManager, JalviLorClient jalviLorClient)
            : base("PlaySample", clientManager.AudioFactory)
        {
            _JalviLorClient = jalviLorClient;
            _AudioPlayer = new AudioPlayer();
            // EQEnable's IsFeatureON changes re-raise IsFeatureEnabled here, even though its
            // getter reads PlaybackEndpointAvailable, so bindings re-query it.
            _JalviLorClient.EQEnable.SubscribeToPropertyChanges(new PropertyChangedEventHandler(JalviLorClientPropertyChanged));

            clientManager.OnWindowStateChanged += new WindowStateChangedHandler(OnWindowStateChanged);
        }

        private void JalviLorClientPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (sender == _JalviLorClient.EQEnable && e.PropertyName == "IsFeatureON")
            {
                FirePropertyChanged("IsFeatureEnabled");
            }
        }

        public void OnButtonClicked()
        {
            try
            {
                if (_AudioPlayer.IsPlaying)
                {
                    _AudioPlayer.Stop();
                }
                else
                {
                    if (File.Exists(sampleAudioFilePath))
                    {
                        // With no speaker device the click does nothing and writes no log entry.
                        if (_JalviLorClient.SpeakerDevice != null)
                        {
                            // The last argument evaluates to 3 × 21000 = 63000.0.
                            _AudioPlayer.Play(_JalviLorClient.SpeakerDevice.EndPoint.DeviceID, sampleAudioFilePath, true, 3 * 21000.00);
                        }
                    }
                    else
                    {
                        // A missing file is logged as a warning instead of throwing, so the button
                        // simply stays silent.
                        SmartAudioLog.Log("PlaySample::OnButtonClicked", Severity.Warning, "Audio sample file not found: " + sampleAudioFilePath);
                    }
                }
            }
            catch (Exception e)
            {
                SmartAudioLog.Log("PlaySample::OnButtonClicked", Severity.Error, e);
            }
        }

        private void OnWindowStateChanged(SmartAudioWindowState windowState)
        {
            // Any other window state leaves playback running.
            if (windowState == SmartAudioWindowState.WS_MINIMIZING || windowState == SmartAudioWindowState.WS_HIDING || windowState == SmartAudioWindowState.WS_CLOSING)
            {
                if (_AudioPlayer.IsPlaying)
                {
                    _AudioPlayer.Stop();
                }
            }
        }

        public override bool IsFeatureEnabled
        {
            get
            {
                return _JalviLorClient.PlaybackEndpointAvailable;
            }
        }
    }
}
