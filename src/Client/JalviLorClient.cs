using CxHDAudioAPILib;
using SmartAudio.Core.Client;
using SmartAudio.Core.Interfaces;
using SmartAudio.JalviLor;
using System.Collections.Generic;
using System.Linq;
using System;
using SmartAudio.Core;

namespace SmartAudio.JalviLor.Client
{
    /// <summary>
    /// Client for handling enabling/disabling of the JalviLor APO
    /// </summary>
    public class JalviLorClient : Core.Client.AudioClient
    {        
        /// <summary>
        /// Source of the endpoint list used by FindSpeakerDevice and of the refresh event; the
        /// constructor subscribes only when it has render endpoints.
        /// </summary>
        private IAudioEndpointsClientEnumerator _AudioEndPointEnumerator;
        /// <summary>
        /// Cached across all instances. It starts at -1 and the check below only ever stores 1, so
        /// once checked it stays 1.
        /// </summary>
        private static int _IsJalviLorInstalled = -1;    // -1 = unknown, 1 = yes
        
        /// <summary>
        /// Mirrors the speaker endpoint's enabled state. Every IsFeatureEnabled on this page reads
        /// it through PlaybackEndpointAvailable.
        /// </summary>
        private bool _EndpointAvailable;
        private JalviLorEffectsEnable _JalviLorEffectsEnable;
        private PlaySample _PlaySample;
        private SaveSettings _SaveSettings;
        private DeletePreset _DeletePreset;
        private JalviLorEQEnable _JalviLorEQEnable;
        /// <summary>
        /// The profile selector owns preset selection, save and delete. The EQ enable toggle and
        /// the save and delete buttons all call into it.
        /// </summary>
        public JalviLorEQProfileSelector _JalviLorEQProfileSelector;
        private JalviLorEQDeletePreset _JalviLorEQDeletePreset;
        private EqualizerClient _GalmerexEqualizerClient;

        /// <summary>
        /// The ten band controls are told band indexes 0 through 9, so EQBandLevel_1 drives index 0
        /// and EQBandLevel_10 drives index 9.
        /// </summary>
        private JalviLorEQBandLevel _JalviLorEQBandLevel_1;
        private JalviLorEQBandLevel _JalviLorEQBandLevel_2;
        private JalviLorEQBandLevel _JalviLorEQBandLevel_3;
        private JalviLorEQBandLevel _JalviLorEQBandLevel_4;
        private JalviLorEQBandLevel _JalviLorEQBandLevel_5;
        private JalviLorEQBandLevel _JalviLorEQBandLevel_6;
        private JalviLorEQBandLevel _JalviLorEQBandLevel_7;
        private JalviLorEQBandLevel _JalviLorEQBandLevel_8;
        private JalviLorEQBandLevel _JalviLorEQBandLevel_9;
        private JalviLorEQBandLevel _JalviLorEQBandLevel_10;
        private JalviLorEQSaveSettings _JalviLorEQSaveSettings;

        /// <summary>
        /// This enumerator is passed to the constructor and only scans for the equalizer. Speaker
        /// lookup uses _AudioEndPointEnumerator instead.
        /// </summary>
        private AudioEndPointClientEnumerator _endPointEnumerator;
        private AudioEndPointClient _speakerDevice;

        /// <summary>
        /// Called to check if JalviLor is installed
        /// </summary>
        /// <returns>true if JalviLor APO installed</returns>
        public static bool IsJalviLorInstalled()
        {
            // The first call stores 1, so every caller, including the page's Connect, always sees
            // true.
            if (_IsJalviLorInstalled == -1)
            {
                _IsJalviLorInstalled = 1;
            }
            return (_IsJalviLorInstalled == 1);
        }
        /// <summary>
        /// Initialize all the available eq profiles in the map
        /// </summary>
        public Dictionary<string, ushort> _EQProfileMap = new Dictionary<string, ushort>();
        /// <summary>
        /// Constructor of the JalviLor Client
        /// </summary>
        /// <param name="clientManager">Reference to the mediator class</param>
        /// <param name="endPointEnumerator">Reference to the audio endpoint enumerator</param>
        public JalviLorClient(IClientManager clientManager, AudioEndPointClientEnumerator endPointEnumerator)
            : base("Callario Render Speakers/Headphones Page", clientManager.AudioFactory)
        {

            // Order matters below. SpeakerDevice and _EndpointAvailable must be set before the
            // child clients are built, because their IsFeatureEnabled getters read
            // PlaybackEndpointAvailable.
            IsRootItem = false;
            _clientManager = clientManager;
            _endPointEnumerator = endPointEnumerator;
            _EndpointAvailable = false;
            // A missing or wrongly typed "AudioEndPoints" entry gives null here. The refresh event
            // is then never hooked, and FindSpeakerDevice below finds no speaker.
            _AudioEndPointEnumerator = clientManager.GlobalObjects["AudioEndPoints"] as IAudioEndpointsClientEnumerator;

            if ((_AudioEndPointEnumerator != null) && (_AudioEndPointEnumerator.AvailableRenderEndPoints.Count > 0))
            {
                // Each refresh moves the enable and disable handlers to the speaker it finds.
                _AudioEndPointEnumerator.OnRefreshEndpoints += new RefreshEndPointsHandler(endPointEnumertor_OnRefreshEndpoints);
            }
            else
            {
                SmartAudioLog.Log("JalviLorClient::JalviLorClient()", Severity.Severe, " No Callario audio endpoint available");
            }
            SpeakerDevice = FindSpeakerDevice();
            if (SpeakerDevice != null)
            {
                // If no speaker is found, this stays false, so every toggle and button on the page
                // starts disabled.
                _EndpointAvailable = SpeakerDevice.IsEndPointEnabled;
                SpeakerDevice.OnEnabledChanged += new DeviceEnabledHandler(AudioEndpoint_OnEnabledChanged);
                SpeakerDevice.OnDisabledChanged += new DeviceDisabledHandler(AudioEndpoint_OnDisabledChanged);
            }
            _clientManager.AudioJackEnumerator.OnHeadPhoneJackStatusChanged += new JackStatusChangedHandler(OnExternalSpeakerJackStatusChanged);
            // A null result is passed on unchanged to EqualizerClient and the profile selector.
            CxHDAudioEqualizer JalviLorAudioEqualizer = SelectSpeakerEqualizer();

            _JalviLorEffectsEnable = new JalviLorEffectsEnable(clientManager.AudioFactory, this);
            _GalmerexEqualizerClient = new EqualizerClient(clientManager.AudioFactory, this, JalviLorAudioEqualizer);
            // JalviLorEQEnable must exist before JalviLorEQSaveSettings and DeletePreset are built,
            // because their constructors subscribe to EQEnable.
            _JalviLorEQEnable = new JalviLorEQEnable(clientManager, this);
            _JalviLorEQProfileSelector = new JalviLorEQProfileSelector(clientManager, this, JalviLorAudioEqualizer);
            _JalviLorEQDeletePreset = new JalviLorEQDeletePreset(clientManager, this);
            _PlaySample = new PlaySample(clientManager, this);
            // DeletePreset and JalviLorEQSaveSettings subscribe through the EQEnable property, so
            // moving them above the JalviLorEQEnable construction would throw on null.
            _SaveSettings = new SaveSettings(clientManager, this);
            _DeletePreset = new DeletePreset(clientManager, this);

            // The third argument is the zero-based band index.
            _JalviLorEQBandLevel_1 = new JalviLorEQBandLevel(clientManager, this, 0);
            _JalviLorEQBandLevel_2 = new JalviLorEQBandLevel(clientManager, this, 1);
            _JalviLorEQBandLevel_3 = new JalviLorEQBandLevel(clientManager, this, 2);
            _JalviLorEQBandLevel_4 = new JalviLorEQBandLevel(clientManager, this, 3);
            _JalviLorEQBandLevel_5 = new JalviLorEQBandLevel(clientManager, this, 4);
            _JalviLorEQBandLevel_6 = new JalviLorEQBandLevel(clientManager, this, 5);
            _JalviLorEQBandLevel_7 = new JalviLorEQBandLevel(clientManager, this, 6);
            _JalviLorEQBandLevel_8 = new JalviLorEQBandLevel(clientManager, this, 7);
            _JalviLorEQBandLevel_9 = new JalviLorEQBandLevel(clientManager, this, 8);
            _JalviLorEQBandLevel_10 = new JalviLorEQBandLevel(clientManager, this, 9);
            _JalviLorEQSaveSettings = new JalviLorEQSaveSettings(clientManager, this);
        }

        /// <summary>
        /// Gets the interface for accessing the JalviLorEq on the active system speakers, if available
        /// </summary>
        private CxHDAudioEqualizer SelectSpeakerEqualizer()
        {
            // This takes the first render endpoint whose device is an internal or external
            // speaker. It returns null when none matches, or when enumeration throws, which is
            // logged and not rethrown.
            CxHDAudioEqualizer eqSettings = null;
            try
            {
                foreach (var speaker in _endPointEnumerator.AvailableRenderEndPoints)
                {
                    AudioEndPointClient endPoint = (AudioEndPointClient)speaker;
                    // Endpoints that are not CxHDAudioRenderDevice are skipped by the null check.
                    CxHDAudioRenderDevice renderDevice = endPoint.EndPoint as CxHDAudioRenderDevice;

                    if (renderDevice != null)
                    {
                        if (renderDevice.RenderDeviceType == CxRenderDeviceType.CxRenderDevTypeInternalSpeaker ||
                            renderDevice.RenderDeviceType == CxRenderDeviceType.CxRenderDevTypeExternalSpeaker)
                        {
                            eqSettings = endPoint.EndPoint.EqualizerSettings;
                            break;
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                SmartAudioLog.Log("JalviLorClient::SelectSpeakerEqualizer()", Severity.Error, ex);
            }
            return eqSettings;
        }
        /// <summary>
        /// Removes the handlers that the constructor or the refresh callback attached. Removing a
        /// newly built delegate works because delegates to the same instance method compare equal.
        /// </summary>
        ~JalviLorClient()
        {
            if(SpeakerDevice != null)
            {
                SpeakerDevice.OnEnabledChanged -= new DeviceEnabledHandler(AudioEndpoint_OnEnabledChanged);
                SpeakerDevice.OnDisabledChanged -= new DeviceDisabledHandler(AudioEndpoint_OnDisabledChanged);
            }
        }
        /// <summary>
        /// Relead the strings when the language is changed
        /// </summary>
        /// <param name="reserved">This parameter is reserved for future use</param>
        /// <returns>bool indicating whether or not the language was properly changed</returns>
        public override bool OnLanguageChanged(Object reserved)
        {
            // Raising these names makes bindings re-read the localized header and description for
            // this client.
            FirePropertyChanged("JalviLorTechnologyName");
            FirePropertyChanged("JalviLorDescription");
            return base.OnLanguageChanged(reserved);
        }

        /// <summary>
        /// Returns the localized header of the pages
        /// </summary>
        public string JalviLorTechnologyName
        {
            get { return JalviLorLocalizableStrings.NamedStrings.JalviLorTechnologyName; }
        }
        /// <summary>
        /// Returns the localized description of the pages
        /// </summary>
        public string JalviLorDescription
        {
            get { return JalviLorLocalizableStrings.NamedStrings.JalviLorDescription; }
        }

        /// <summary>
        /// Returns the jalviLor endpoint state
        /// </summary>
        public bool PlaybackEndpointAvailable
        {
            get { return _EndpointAvailable; }    
        }
        /// <summary>
        /// Returns if the playback jack is plugged in or no
        /// </summary>
        public bool IsPlaybackJackPluggedIn
        {
            // True only when at least one jack is of speaker type and reports plugged in. No jacks
            // gives false.
            get {
                bool jackPluggedIn = false;
                foreach (IAudioJackInformation audioJack in this._clientManager.AudioJackEnumerator.AvailableAudioJacks)
                {
                    if (audioJack.AudioJackConfig.JackType == CxIOJackType.CxIOJackTypeSpeaker && audioJack.IsJackPluggedIn == true)
                    {
                            jackPluggedIn = true;
                            break;
                     }
                }
                return jackPluggedIn;
            }
        }

        /// <summary>
        /// Returns the save settings client
        /// </summary>
        public SaveSettings JalviLorSaveSettings
        {
            get { return _SaveSettings; }
        }
        public DeletePreset JalviLorDeletePreset
        {
            get { return _DeletePreset; }
        }
        public JalviLorEQEnable EQEnable
        {
            get { return _JalviLorEQEnable; }
        }
        public JalviLorEQProfileSelector EQProfileSelector
        {
            get { return _JalviLorEQProfileSelector; }
        }
        public JalviLorEQDeletePreset EQDeletePreset
        {
            get { return _JalviLorEQDeletePreset; }
        }
         public EqualizerClient GalmerexEqualizerClient
        {
            get { return _GalmerexEqualizerClient; }
        }
        public JalviLorEQBandLevel EQBandLevel_1
        {
            get { return _JalviLorEQBandLevel_1; }
        }
        public JalviLorEQBandLevel EQBandLevel_2
        {
            get { return _JalviLorEQBandLevel_2; }
        }
        public JalviLorEQBandLevel EQBandLevel_3
        {
            get { return _JalviLorEQBandLevel_3; }
        }
        public JalviLorEQBandLevel EQBandLevel_4
        {
            get { return _JalviLorEQBandLevel_4; }
        }
        public JalviLorEQBandLevel EQBandLevel_5
        {
            get { return _JalviLorEQBandLevel_5; }
        }
        public JalviLorEQBandLevel EQBandLevel_6
        {
            get { return _JalviLorEQBandLevel_6; }
        }
        public JalviLorEQBandLevel EQBandLevel_7
        {
            get { return _JalviLorEQBandLevel_7; }
        }
        public JalviLorEQBandLevel EQBandLevel_8
        {
            get { return _JalviLorEQBandLevel_8; }
        }
        public JalviLorEQBandLevel EQBandLevel_9
        {
            get { return _JalviLorEQBandLevel_9; }
        }
        public JalviLorEQBandLevel EQBandLevel_10
        {
            get { return _JalviLorEQBandLevel_10; }
        }
        public JalviLorEQSaveSettings EQSaveSettings
        {
            get { return _JalviLorEQSaveSettings; }
        }
        
        /// <summary>
        /// Selects the "Music" preset and resets the EQ on/off state from the given settings. It
        /// returns true even when an exception was caught and logged.
        /// </summary>
        public override bool OnRestoreToDefaults(Core.SmartAudioSettings smartAudioSettings)
        {
            try
            {
                // "Music" must match an entry in the selector's items, or the combo box shows no
                // selection.
                _JalviLorEQProfileSelector.SelectedItem = "Music";
                // ItemsCollection is raised before SelectedItem so the list is current when the
                // selection is re-read.
                _JalviLorEQProfileSelector.FirePropertyChanged("ItemsCollection");
                _JalviLorEQProfileSelector.FirePropertyChanged("SelectedItem");
                // Set after the preset, which makes the driver's preset active, so off stays off.
                EQEnable.IsFeatureON = smartAudioSettings.CallarioRenderEqualizer;
               // Raised explicitly so bound views refresh even if the setter's own notification
               // did not run because it threw.
               EQEnable.FirePropertyChanged("IsFeatureON");
            }
            catch (System.Exception ex)
            {
                SmartAudioLog.Log("JalviLorClient::OnRestoreToDefaults()", Severity.Error, "Threw exception while trying to restore defaults", ex);
            }
            return true;
        }

        /// <summary>
        /// Invoked when the Device changes from disabled to enabled
        /// </summary>
        /// <param name="endPoint">The affected endpoint</param>
        private void AudioEndpoint_OnEnabledChanged(AudioEndPointClient endPoint)
        {
            // This is a reference comparison. Events from any endpoint other than the current
            // SpeakerDevice are ignored.
            if (endPoint == SpeakerDevice)  
            {
                _EndpointAvailable = true;
                // Both the effects toggle and the EQ toggle derive IsFeatureEnabled from
                // _EndpointAvailable, so both are re-notified.
                _JalviLorEffectsEnable.FirePropertyChanged("IsFeatureON");
                _JalviLorEffectsEnable.FirePropertyChanged("IsFeatureEnabled");
                _JalviLorEQEnable.FirePropertyChanged("IsFeatureON");
                _JalviLorEQEnable.FirePropertyChanged("IsFeatureEnabled");
            }
        }

        /// <summary>
        /// Invoked when the Device changes from enabled to disabled
        /// </summary>
        /// <param name="endPoint">The affected endpoint</param>
        private void AudioEndpoint_OnDisabledChanged(AudioEndPointClient endPoint)
        {
            // When called from the refresh callback with no speaker found, both sides are null, so
            // this branch runs and marks the endpoint unavailable.
            if (endPoint == SpeakerDevice)
            {
                _EndpointAvailable = false;
                _JalviLorEffectsEnable.FirePropertyChanged("IsFeatureON");
                _JalviLorEffectsEnable.FirePropertyChanged("IsFeatureEnabled");
                _JalviLorEQEnable.FirePropertyChanged("IsFeatureON");
                _JalviLorEQEnable.FirePropertyChanged("IsFeatureEnabled");
            }
        }

        /// <summary>
        /// Invoked when the Jack changes from external speaker to head phone
        /// </summary>
        /// <param name="audioJackInfo">The affected Jack</param>
        /// <param name="newStatus">The new state of the jack</param>
        public void OnExternalSpeakerJackStatusChanged(IAudioJackInformation audioJackInfo, CxJackPluginStatus newStatus)        
        {
            // The jack type is read and not acted on.
            CxIOJackType jackType = audioJackInfo.AudioJackConfig.JackType;
        }

        /// <summary>
        /// Invoked when the audio endpoints are refreshed
        /// </summary>
        void endPointEnumertor_OnRefreshEndpoints(String pwstrDeviceId, NewEndPointChange newState)
        {
            // The old device's handlers are detached first. Otherwise a device kept across
            // refreshes would get a second subscription each time, and each event would run twice.
            if (SpeakerDevice != null)
            {
                SpeakerDevice.OnEnabledChanged -= new DeviceEnabledHandler(AudioEndpoint_OnEnabledChanged);
                SpeakerDevice.OnDisabledChanged -= new DeviceDisabledHandler(AudioEndpoint_OnDisabledChanged);
            }
            // FindSpeakerDevice also writes _speakerDevice itself, so this assignment stores the
            // same value.
            SpeakerDevice = FindSpeakerDevice();
            if (SpeakerDevice != null)
            {
                SpeakerDevice.OnEnabledChanged += new DeviceEnabledHandler(AudioEndpoint_OnEnabledChanged);
                SpeakerDevice.OnDisabledChanged += new DeviceDisabledHandler(AudioEndpoint_OnDisabledChanged);
            }
            else
            {
                // SpeakerDevice is null here. Passing it matches the null == null check in the
                // handler, which clears _EndpointAvailable and notifies the toggles.
                AudioEndpoint_OnDisabledChanged(SpeakerDevice);
            }
        }
        public AudioEndPointClient SpeakerDevice
        {
            get { return _speakerDevice; }
            set { _speakerDevice = value; }
        }

        /// <summary>
        /// Clears the current device first. This returns the first enabled-or-not render endpoint
        /// of internal or external speaker type, or null when there is none.
        /// </summary>
        public AudioEndPointClient FindSpeakerDevice()
        {
            _speakerDevice = null;
            if (_AudioEndPointEnumerator == null)
            {
                return _speakerDevice;
            }
            foreach (AudioEndPointClient endPoint in _AudioEndPointEnumerator.AvailableEndPoints)
            {
                // RenderDevice is read only for render endpoints, so capture endpoints never reach
                // that property.
                if (endPoint.IsRenderEndPoint == true)
                {
                    if (endPoint.RenderDevice.RenderDeviceType == CxRenderDeviceType.CxRenderDevTypeExternalSpeaker ||
                        endPoint.RenderDevice.RenderDeviceType == CxRenderDeviceType.CxRenderDevTypeInternalSpeaker)
                    {
                        _speakerDevice = endPoint;
                        break;
                    }
                }
            }
            return _speakerDevice;
        }
        public PlaySample JalviLorPlaySample
        {
            get { return _PlaySample;  }
        }
    }

    /// <summary>
    /// Holds state for the custom preset name dialog. The entered name counts as valid when it is
    /// non-empty after trimming.
    /// </summary>
    public class CustomProfileClient : Core.Client.AudioClient {
        /// <summary>
        /// When the constructor gets a non-null list, it keeps that same list object rather than a
        /// copy.
        /// </summary>
        private List<string> _existingProfileNames    = new List<string>();

        /// <summary>
        /// Stored from the constructor and not read in this class.
        /// </summary>
        private bool    _isCaseSensitive;

        private string  _profileName            = "";

        private string  _profileNameEntered     = "";

        /// <summary>
        /// Public backing field. Writing it directly skips the IsProfileNameValid change
        /// notification.
        /// </summary>
        public bool     _isProfileNameValid;

        public CustomProfileClient (IClientManager clientManager, List<string> existingNames, bool IsCaseSensitive)
            : base ("CustomProfileClient", clientManager.AudioFactory) 
        {

            IsRootItem = false;
            _isCaseSensitive = IsCaseSensitive;
            if (existingNames != null)
                _existingProfileNames = existingNames;
        }

        /// <summary>
        /// set the names that exist in the current custom presets
        /// </summary>
        private List<string> ExistingProfileNames { get { return _existingProfileNames; } set { _existingProfileNames = value; } }

        public virtual string ProfileName {
            // Both getter and setter trim. A null value throws in the setter.
            get                 { return _profileName.Trim(); }
            set                 { _profileName = value.Trim(); } }

        public override bool IsFeatureVisible
        {
            // Visibility and availability share one flag, so setting either changes both.
            get { return IsFeatureAvailable; }
            set { IsFeatureAvailable = value; }
        }

        /// <summary>
        /// Checks the name being entered in the textbox on the fly, and validates the entered name
        /// </summary>
        public string ProfileNameEntered
        {
            get
            {
                return _profileNameEntered;
            }
            set
            {
                // Trimming first means input such as "   " becomes "" and is reported invalid. A
                // null value throws.
                _profileNameEntered = value.Trim();
                // Duplicates against the existing names are not checked here, only emptiness.
                IsProfileNameValid = _profileNameEntered == "" ? false : true;
            }
        }

        public bool IsProfileNameValid
        {
            get
            {
                return _isProfileNameValid;
            }
            set
            {
                _isProfileNameValid = value;
                // Raised on every set, even when the value does not change.
                FirePropertyChanged("IsProfileNameValid");
            }
        }

    }
}
