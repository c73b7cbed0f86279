// Stand-in for the host program's framework (SmartAudio.Core), which can't be had here: the client
// tree, the client manager, settings, logging, the endpoint and jack clients, the sample player and
// the registry helpers (saved custom presets are kept in memory). Only the members that the plug-in
// calls, and the plain members through which the host (the example, a test) raises its callbacks
// and events.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using CxHDAudioAPILib;
using Microsoft.Win32;
using SmartAudio.Core.Client;
using SmartAudio.Core.Interfaces;

namespace SmartAudio.Core
{
    public enum Severity
    {
        Info,
        Warning,
        Error,
        Severe,
        SEV_ERROR
    }

    public static class SmartAudioLog
    {
        /// <summary>
        /// Writes one line a call to standard error; an exception is written as its type and
        /// message.
        /// </summary>
        public static void Log(string source, Severity severity, params object[] details)
        {
            IEnumerable<object> texts = details.Select(detail => detail is Exception exception ? exception.GetType().Name + ": " + exception.Message : detail);
            Console.Error.WriteLine(severity + " " + source + ": " + string.Join(" ", texts));
        }
    }

    /// <summary>
    /// The user's saved settings, kept in memory. The defaults are the equalizer on with preset 1.
    /// </summary>
    public class SmartAudioSettings
    {
        public bool CallarioRenderEqualizer { get; set; } = true;
        public int CallarioRenderEqualizerPreset { get; set; } = 1;
    }

    public enum AudioClientCategory
    {
    }

    public enum SmartAudioWindowState
    {
        WS_MINIMIZING,
        WS_HIDING,
        WS_CLOSING
    }

    public delegate void WindowStateChangedHandler(SmartAudioWindowState windowState);
    public delegate bool AddingFirstFeatureItemHandler(AudioClientCategory category, IAudioClient audioClient, IAudioClient parentItem, IClientManager clientManager);
    public delegate bool AddedFirstFeatureItemHandler(AudioClientCategory category, IAudioClient audioClient, IAudioClient parentItem, IClientManager clientManager);

    public abstract class FeatureFactoryBase
    {
        public event AddingFirstFeatureItemHandler OnAddingFirstFeatureItem;
        public event AddedFirstFeatureItemHandler OnAddFirstFeatureItem;

        public bool FinishedAddingFeatures { get; set; }

        /// <summary>
        /// The host calls this before it adds the first child item of parentItem.
        /// </summary>
        public bool AddingFirstFeatureItem(AudioClientCategory category, IAudioClient audioClient, IAudioClient parentItem, IClientManager clientManager)
        {
            return OnAddingFirstFeatureItem == null || OnAddingFirstFeatureItem(category, audioClient, parentItem, clientManager);
        }

        /// <summary>
        /// The host calls this after it has added the first child item of parentItem.
        /// </summary>
        public bool AddedFirstFeatureItem(AudioClientCategory category, IAudioClient audioClient, IAudioClient parentItem, IClientManager clientManager)
        {
            return OnAddFirstFeatureItem == null || OnAddFirstFeatureItem(category, audioClient, parentItem, clientManager);
        }
    }

    public class ClientManager : IClientManager
    {
        public ClientManager(CxHDAudioFactory audioFactory)
        {
            AudioFactory = audioFactory;
        }

        public event WindowStateChangedHandler OnWindowStateChanged;

        public CxHDAudioFactory AudioFactory { get; private set; }
        public Hashtable GlobalObjects { get; } = new Hashtable();
        public SmartAudioSettings Settings { get; } = new SmartAudioSettings();
        public AudioJackClientEnumerator AudioJackEnumerator { get; } = new AudioJackClientEnumerator();

        /// <summary>
        /// The host calls this when its window is minimized, hidden, closed or shown again.
        /// </summary>
        public void ChangeWindowState(SmartAudioWindowState windowState)
        {
            OnWindowStateChanged?.Invoke(windowState);
        }
    }

    public class AvailableClientModules
    {
    }

    public class AvailableHandlers
    {
    }
}

namespace SmartAudio.Core.Interfaces
{
    public interface IAudioClient
    {
        string UniqueID { get; }
        ObservableCollection<IAudioClient> ChildItems { get; }
        void SimpleAddChildItem(IAudioClient childItem, bool isVisible, IClientManager clientManager, AudioClientCategory category, bool isSelectable);
    }

    public interface IClientManager
    {
        event WindowStateChangedHandler OnWindowStateChanged;
        CxHDAudioFactory AudioFactory { get; }
        Hashtable GlobalObjects { get; }
        SmartAudioSettings Settings { get; }
        AudioJackClientEnumerator AudioJackEnumerator { get; }
    }

    public interface IAudioEndpointsClientEnumerator
    {
        event RefreshEndPointsHandler OnRefreshEndpoints;
        List<AudioEndPointClient> AvailableEndPoints { get; }
        List<AudioEndPointClient> AvailableRenderEndPoints { get; }
    }

    public interface IAudioJackInformation
    {
        CxHDAudioJackConfig AudioJackConfig { get; }
        bool IsJackPluggedIn { get; }
    }
}

namespace SmartAudio.Core.Client
{
    public class AudioClient : IAudioClient, INotifyPropertyChanged
    {
        public IClientManager _clientManager;

        public AudioClient(string uniqueID, CxHDAudioFactory audioFactory)
        {
            UniqueID = uniqueID;
            AudioFactory = audioFactory;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public CxHDAudioFactory AudioFactory { get; private set; }
        public IClientManager ClientManager { get { return _clientManager; } }
        public string UniqueID { get; set; }
        public string Handler { get; set; }
        public virtual string HeaderText { get; set; }
        public bool IsRootItem { get; set; }
        public bool IsFeatureAvailable { get; set; }
        public virtual bool IsFeatureVisible { get; set; }
        public virtual bool IsFeatureEnabled { get { return true; } }
        public ObservableCollection<IAudioClient> ChildItems { get; } = new ObservableCollection<IAudioClient>();

        public void SimpleAddChildItem(IAudioClient childItem, bool isVisible, IClientManager clientManager, AudioClientCategory category, bool isSelectable)
        {
            ChildItems.Add(childItem);
        }

        public virtual bool OnLanguageChanged(object reserved)
        {
            return true;
        }

        public virtual bool OnRestoreToDefaults(SmartAudioSettings smartAudioSettings)
        {
            return true;
        }

        public void FirePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public void SubscribeToPropertyChanges(PropertyChangedEventHandler handler)
        {
            PropertyChanged += handler;
        }

        public void UnsubscribeFromPropertyChanges(PropertyChangedEventHandler handler)
        {
            PropertyChanged -= handler;
        }
    }

    public abstract class ToggleObject : AudioClient
    {
        protected ToggleObject(string uniqueID, CxHDAudioFactory audioFactory) : base(uniqueID, audioFactory)
        {
        }

        public abstract bool IsFeatureON { get; set; }
    }

    public abstract class RangeObject : AudioClient
    {
        protected RangeObject(string uniqueID, CxHDAudioFactory audioFactory) : base(uniqueID, audioFactory)
        {
        }

        public abstract double Minimum { get; }
        public abstract double Maximum { get; }
        public abstract double CurrentValue { get; set; }
    }

    /// <summary>
    /// A droplist's items, each with a value, and the selected item.
    /// </summary>
    public class ItemSelector<T, V> : AudioClient
    {
        private Dictionary<T, V> _ItemValues = new Dictionary<T, V>();
        private T _SelectedItem;

        public ItemSelector(string uniqueID, CxHDAudioFactory audioFactory) : base(uniqueID, audioFactory)
        {
        }

        public ObservableCollection<T> ItemsCollection { get; } = new ObservableCollection<T>();

        public virtual T SelectedItem
        {
            get { return _SelectedItem; }
            set
            {
                _SelectedItem = value;
                FirePropertyChanged("SelectedItem");
            }
        }

        public void AddItem(T item)
        {
            AddItem(item, default(V));
        }

        public void AddItem(T item, V value)
        {
            ItemsCollection.Add(item);
            _ItemValues[item] = value;
        }

        public void Clear()
        {
            ItemsCollection.Clear();
            _ItemValues.Clear();
        }
    }

    public class Separator : AudioClient
    {
        public Separator(CxHDAudioFactory audioFactory) : base("Separator", audioFactory)
        {
        }

        public int SpaceBelow { get; set; }
    }

    public delegate void DeviceEnabledHandler(AudioEndPointClient endPoint);
    public delegate void DeviceDisabledHandler(AudioEndPointClient endPoint);
    public delegate void RefreshEndPointsHandler(string pwstrDeviceId, NewEndPointChange newState);
    public delegate void JackStatusChangedHandler(IAudioJackInformation audioJackInfo, CxJackPluginStatus newStatus);

    public enum NewEndPointChange
    {
    }

    public class AudioEndPointClient
    {
        public AudioEndPointClient(CxHDAudioEndPoint endPoint)
        {
            EndPoint = endPoint;
            IsEndPointEnabled = true;
        }

        public event DeviceEnabledHandler OnEnabledChanged;
        public event DeviceDisabledHandler OnDisabledChanged;

        public CxHDAudioEndPoint EndPoint { get; private set; }
        public bool IsEndPointEnabled { get; private set; }
        public bool IsRenderEndPoint { get { return RenderDevice != null; } }
        public CxHDAudioRenderDevice RenderDevice { get { return EndPoint as CxHDAudioRenderDevice; } }

        /// <summary>
        /// The host calls this when the device is enabled or disabled in the system.
        /// </summary>
        public void SetEnabled(bool enabled)
        {
            IsEndPointEnabled = enabled;
            if (enabled)
            {
                OnEnabledChanged?.Invoke(this);
            }
            else
            {
                OnDisabledChanged?.Invoke(this);
            }
        }
    }

    public class AudioEndPointClientEnumerator : IAudioEndpointsClientEnumerator
    {
        public event RefreshEndPointsHandler OnRefreshEndpoints;

        public List<AudioEndPointClient> AvailableEndPoints { get; } = new List<AudioEndPointClient>();

        public List<AudioEndPointClient> AvailableRenderEndPoints
        {
            get { return AvailableEndPoints.FindAll(endPoint => endPoint.IsRenderEndPoint); }
        }

        /// <summary>
        /// The host calls this after a device was added to or removed from AvailableEndPoints.
        /// </summary>
        public void RefreshEndpoints(string deviceId, NewEndPointChange newState)
        {
            OnRefreshEndpoints?.Invoke(deviceId, newState);
        }
    }

    public class AudioJackClient : IAudioJackInformation
    {
        public AudioJackClient(CxHDAudioJackConfig audioJackConfig)
        {
            AudioJackConfig = audioJackConfig;
        }

        public CxHDAudioJackConfig AudioJackConfig { get; private set; }
        public bool IsJackPluggedIn { get; set; }
    }

    public class AudioJackClientEnumerator
    {
        public event JackStatusChangedHandler OnHeadPhoneJackStatusChanged;

        public List<IAudioJackInformation> AvailableAudioJacks { get; } = new List<IAudioJackInformation>();
    }
}

namespace SmartAudio.Core.WinSDKHelpers
{
    /// <summary>
    /// Stands in for sound output: it plays nothing, and knows what it was asked to play on which
    /// device until it is stopped. One sample sounds at a time.
    /// </summary>
    public class AudioPlayer
    {
        public static AudioPlayer Playing { get; private set; }

        public bool IsPlaying { get { return Playing == this; } }
        public string DeviceID { get; private set; }
        public string FileName { get; private set; }

        public void Play(string deviceID, string fileName, bool loop, double length)
        {
            DeviceID = deviceID;
            FileName = fileName;
            Playing = this;
        }

        public void Stop()
        {
            if (IsPlaying)
            {
                Playing = null;
            }
        }
    }

    /// <summary>
    /// There is no Windows registry on this machine: IsAvailable says so, and a copy fails. A saved
    /// custom preset's ID and name are kept in memory, where the equalizer stand-in reads them.
    /// </summary>
    public static class RegistryUtils
    {
        public static bool IsAvailable()
        {
            return false;
        }

        public static void CopyTree(RegistryHive sourceHive, RegistryHive destinationHive, string sourceKey, string destinationKey, string subKeyName, out uint copyStatus)
        {
            throw new PlatformNotSupportedException("No Windows registry on this machine");
        }

        /// <summary>
        /// Saves the preset's name under its ID, replacing the name of an ID saved before; no band
        /// values are copied, as none are kept.
        /// </summary>
        public static void AddCustomEQ(RegistryHive sourceHive, RegistryHive destinationHive, string sourceKey, string destinationKey, string profileName, ushort profileID)
        {
            SavedCustomEQs.Profiles[profileID] = profileName;
        }
    }
}
