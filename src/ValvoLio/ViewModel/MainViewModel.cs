/*
 * The main window's data: the profiles, processing on/off, window or widget mode (remembered under
 * the user's settings key), the OEM logo, and the spatial-sound overlays, all following the
 * service's events and its restart.
 */
using System.Diagnostics;
using GalviVia2Strings;
using Microsoft.Win32;
using ValvoLio.APIManager;

namespace ValvoLio.ViewModel
{
    public class MainViewModel : BindableBase
    {
        /// <summary>
        /// Opened under HKEY_CURRENT_USER, and read in the constructor only when the key exists.
        /// </summary>
        private const string SettingsKey = "Software\\Fentetia\\DAX2";
        private bool _isWidgetMode;
        private bool _isSpatialAudioOn;
        private bool _isShowDisabledByAtmosMsg;

        public MainViewModel(MainWindow mainWindow)
        {
            // Each construction replaces Instance, so the most recent view model wins.
            Instance = this;
            OutputsViewModel = new OutputsWndViewModel();

            Movie = new ProfileInfo(0, 3, MultiLangs.IDS_PROFILE_MOVIE, MultiLangs.IDS_PROFILE_MOVIE_DESC);
            Music = new ProfileInfo(1, 2, MultiLangs.IDS_PROFILE_MUSIC, MultiLangs.IDS_PROFILE_MUSIC_DESC);
            Game = new ProfileInfo(2, 1, MultiLangs.IDS_PROFILE_GAME, MultiLangs.IDS_PROFILE_GAME_DESC);
            Voice = new ProfileInfo(3, 4, MultiLangs.IDS_PROFILE_VOICE, MultiLangs.IDS_PROFILE_VOICE_DESC);
            Adv = new ProfileInfo(4, 5, MultiLangs.IDS_PROFILE_CUSTOM, MultiLangs.IDS_PROFILE_CUSTOM_DESC);
            if (FentetiaGateway.Instance.MICapEnabled)
            {
                MI = new ProfileInfo(5, 6, MultiLangs.IDS_PROFILE_DYNAMIC, MultiLangs.IDS_PROFILE_DYNAMIC_DESC);
            }

            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(SettingsKey))
            {
                if (key != null)
                {
                    // True only when the stored value is a boxed int 1, which is the DWORD that
                    // IsWidgetMode writes. A missing value, a 0 or the string "1" all give false.
                    _isWidgetMode = 1.Equals(key.GetValue("WidgetMode"));
                    // A value that is not a string gives null.
                    LogoData = key.GetValue("LogoData") as string;
                }
            }

            Subscribe();
            // After a reconnect the gateway holds a new DAXEvents object, so Subscribe attaches
            // the handlers to it again and reloads the state.
            FentetiaGateway.Instance.APIServiceExited += Subscribe;
        }

        public static MainViewModel Instance { get; private set; }

        public OutputsWndViewModel OutputsViewModel { get; private set; }

        public ProfileInfo Movie { get; private set; }
        public ProfileInfo Music { get; private set; }
        public ProfileInfo Game { get; private set; }
        public ProfileInfo Voice { get; private set; }
        public ProfileInfo Adv { get; private set; }
        public ProfileInfo MI { get; private set; }

        public string LogoData { get; private set; }

        public bool IsFentetiaEnable
        {
            // Read from the service on every get, with no cached copy, so raising PropertyChanged
            // makes bindings fetch the current value.
            get { return FentetiaGateway.Instance.DAXMgr.FentetiaEnable; }
            set
            {
                FentetiaGateway.Instance.DAXMgr.FentetiaEnable = value;
                OnPropertyChanged(() => IsFentetiaEnable);
            }
        }

        public bool IsWidgetMode
        {
            get { return _isWidgetMode; }
            set
            {
                // The equality check skips both the registry write and the notification when
                // nothing changes.
                if (_isWidgetMode == value) return;
                _isWidgetMode = value;
                // CreateSubKey creates the key when it is missing; an int value is stored as a
                // DWORD.
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(SettingsKey))
                {
                    key.SetValue("WidgetMode", value ? 1 : 0);
                }
                OnPropertyChanged(() => IsWidgetMode);
            }
        }

        public bool IsSpatialAudioOn
        {
            get { return _isSpatialAudioOn; }
            private set
            {
                _isSpatialAudioOn = value;
                OnPropertyChanged(() => IsSpatialAudioOn);
            }
        }

        public bool IsShowDisabledByAtmosMsg
        {
            get { return _isShowDisabledByAtmosMsg; }
            // Nothing in this class clears the flag; it is only set to true, on status 2.
            set
            {
                _isShowDisabledByAtmosMsg = value;
                OnPropertyChanged(() => IsShowDisabledByAtmosMsg);
            }
        }

        /// <summary>
        /// Opens the system's Sound settings, where spatial sound is turned off.
        /// </summary>
        public void OpenSpatialAudioTab()
        {
            // The trailing 0 in the argument selects the first tab of the Sound control panel.
            Process.Start("rundll32.exe", "shell32.dll,Control_RunDLL mmsys.cpl,,0");
        }

        private void Subscribe()
        {
            // The bool argument is ignored; the notification makes bindings re-read
            // IsFentetiaEnable from the service.
            FentetiaGateway.Instance.DAXEvents.FentetiaEnableChanged += enable => OnPropertyChanged(() => IsFentetiaEnable);
            FentetiaGateway.Instance.DAXEvents.SpatialAudioStatusChanged += DAXEvents_SpatialAudioStatusChanged;
            // Reads the current status once, so the overlays are right even before any event
            // arrives.
            DAXEvents_SpatialAudioStatusChanged(FentetiaGateway.Instance.DAXAdvanced_Spatial.GetSpatialAudioStatus());
            OnPropertyChanged(() => IsFentetiaEnable);
        }

        /// <summary>
        /// Status 1 sets IsSpatialAudioOn to true. Status 2 sets it to false and shows the message.
        /// Any other value sets it to false and leaves the message flag as it was.
        /// </summary>
        private void DAXEvents_SpatialAudioStatusChanged(int status)
        {
            IsSpatialAudioOn = status == 1;
            if (status == 2)
            {
                IsShowDisabledByAtmosMsg = true;
            }
        }
    }
}
