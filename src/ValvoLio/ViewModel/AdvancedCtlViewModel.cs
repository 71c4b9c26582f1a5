/*
 * Binds the advanced audio panel to the audio service: twenty equalizer bands and four effect
 * toggles are read from and written to the manager obtained from FentetiaGateway. Reads come from
 * service events, panel visibility or enabled changes, and output-device changes, and flow into
 * UpdateUIDataFromAPI, which refreshes the bands and then rebinds the whole control on the
 * dispatcher. Writes come from slider moves through LevelItem.Value into UpdateAPIGEQFromUI, which
 * folds bursts into one array write, and from the toggle setters straight to the service. A
 * demo-locked error from a write shows a single message box, and the UI then returns to the
 * service's values.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using GalviVia;
using ValvoLio.APIManager;
using ValvoLio.Controls;
using GalviVia2Strings;
using Microsoft.Win32;

namespace ValvoLio.ViewModel
{
    public class AdvancedCtlViewModel : BindableBase
    {
        #region members
        private IGalviViaManager _api;
        private IGalviViaManager2 _api2;
        private AdvancedCtrl _curAdvCtrl;
        /// <summary>
        /// Fixed at twenty bands; the constructor fills every slot, and the array also serves as
        /// the lock object for band writes.
        /// </summary>
        private LevelItem[] _GEQLevels = new LevelItem[20];
        /// <summary>
        /// Counts pending band-write requests so UpdateAPIGEQFromUI can drop duplicates while one
        /// write is pending.
        /// </summary>
        private int refCount;
        /// <summary>
        /// The band levels last written to or read from the service; bands that differ from it
        /// hold slider changes whose write is still queued.
        /// </summary>
        private int[] _syncedGEQ;
        /// <summary>
        /// Keeps a second demo-locked message box from opening while one is already shown.
        /// </summary>
        private bool IsMsgBoxShowing = false;
        #endregion

        #region ctor & public members
        /// <summary>
        /// Holds the most recently constructed view model; each new one replaces it.
        /// </summary>
        public static AdvancedCtlViewModel Instance { get; private set; }

        public AdvancedCtlViewModel(AdvancedCtrl theAdvCtrl)
        {
            Instance = this;
            _curAdvCtrl = theAdvCtrl;

            // Every band gets the same callback, so moving any slider pushes all twenty values.
            for (var i = 0; i < GEQLevels.Count(); ++i)
            {
                GEQLevels[i] = new LevelItem()
                    { FuncUpdateAPIGEQ = () => UpdateAPIGEQFromUI() };
            }

            // Runs before the handlers below are attached, so any refresh they trigger uses the
            // manager that Initialize obtained.
            Initialize();

            theAdvCtrl.IsVisibleChanged += theAdvCtrl_IsVisibleChanged;
            theAdvCtrl.IsEnabledChanged += theAdvCtrl_IsEnabledChanged;

            // Fires after every input event so bindings to IsKeyboardMostRecentInput stay current.
            InputManager.Current.PostProcessInput += Current_PostProcessInput;

            // The output-device subscription is made only here; if MainViewModel or its
            // OutputsViewModel does not exist yet, headphone changes are never observed.
            if (MainViewModel.Instance != null && MainViewModel.Instance.OutputsViewModel != null)
            {
                MainViewModel.Instance.OutputsViewModel.PropertyChanged +=
                    OutputsViewModel_PropertyChanged;
            }
        }

        /// <summary>
        /// Applies a profile: band levels are written first, then each effect only when the service
        /// reports that capability. A features value of 1 enables an effect and any other value
        /// disables it, so 2 gives 0. Any exception, including a demo-locked one, returns false
        /// without showing a message; true means no write threw and the UI was refreshed.
        /// </summary>
        public bool SetProfileConfig(int[] geqLevels, int[] features)
        {
            try
            {
                _api.GEQLevels = geqLevels;
                if (MainViewModel.Instance != null)
                {
                    // Surround support differs between headphone and speaker output, so the
                    // current output decides which capability flag gates the write.
                    if (MainViewModel.Instance.OutputsViewModel.IsHeadphonePlugin)
                    {
                        if (FentetiaGateway.Instance.SVHeadphoneCapEnabled)                        
                            _api.SurroundVirtualizerEnable = (features[(int)FeatureFX.SurroundVirtualizer] == 1) ? 1 : 0;
                    }
                    else
                    {
                        if (FentetiaGateway.Instance.SVSpeakerCapEnabled)
                            _api.SurroundVirtualizerEnable = (features[(int)FeatureFX.SurroundVirtualizer] == 1) ? 1 : 0;
                    }
                    if (FentetiaGateway.Instance.DECapEnabled)
                        _api.DialogEnhancerEnable = (features[(int)FeatureFX.DialogEnhancer] == 1) ? 1 : 0;

                    if (FentetiaGateway.Instance.VLCapEnabled)
                        _api.VolumeLevelerEnable = (features[(int)FeatureFX.VolumeLeveler] == 1) ? 1 : 0;
                }
                UpdateUIDataFromAPI();
                return true;
            }
            catch (Exception) { }
            return false;
        }


        #endregion

        #region handlers

        /// <summary>
        /// Any output property change re-reads the service; a headphone change also re-evaluates
        /// surround visibility and state, which depend on the output type.
        /// </summary>
        private void OutputsViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsHeadphonePlugin")
            {
                OnPropertyChanged(() => SVBtnVisible);
                OnPropertyChanged(() => SurroundVirtualizerEnable);
            }
            UpdateUIDataFromAPI();
        }

        void Current_PostProcessInput(object sender, ProcessInputEventArgs e)
        {
            OnPropertyChanged(() => IsKeyboardMostRecentInput);
        }

        void theAdvCtrl_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Refreshes only while the panel is shown, so a hidden panel does not rebind.
            if (_curAdvCtrl.IsVisible)
            {
                UpdateUIDataFromAPI();
            }
        }

        void theAdvCtrl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (_curAdvCtrl.IsVisible)
            {
                UpdateUIDataFromAPI();
            }
        }

        /// <summary>
        /// If the gateway has no manager, this returns with _api null and no service events
        /// attached; the property getters then catch the failure and report false.
        /// </summary>
        private void Initialize()
        {
            _api = FentetiaGateway.Instance.DAXMgr;
            if (_api == null)
                return;

            FentetiaGateway.Instance.DAXEvents.FentetiaEnableChanged += DAXEvents_FentetiaEnableChanged;
            FentetiaGateway.Instance.DAXEvents.SurroundVirtualizerEnableChanged += DAXEvents_SurroundVirtualizerEnableChanged;
            FentetiaGateway.Instance.DAXEvents.DialogEnhancerEnableChanged += DAXEvents_DialogEnhancerEnableChanged;
            FentetiaGateway.Instance.DAXEvents.BassEnhancerEnableChanged += DAXEvents_BassEnhancerEnableChanged;
            FentetiaGateway.Instance.DAXEvents.VolumeLevelerEnableChanged += DAXEvents_VolumeLevelerEnableChanged;
            FentetiaGateway.Instance.DAXEvents.GEQLevelsChanged += DAXEvents_GEQLevelsChanged;
            // The gateway outlives each connection, so its exit handler is attached only once.
            FentetiaGateway.Instance.APIServiceExited -= Instance_APIServiceExited;
            FentetiaGateway.Instance.APIServiceExited += Instance_APIServiceExited;

            _api2 = FentetiaGateway.Instance.DAXMgr2;
            // Read once per Initialize; bindings pick up the value on the next rebind.
            GEQMaximumRange = _api2.GetGEQMaximumRange();
        }


        /// <summary>
        /// Runs Initialize again to get the manager of the restarted service, then repaints.
        /// </summary>
        private void Instance_APIServiceExited()
        {
            Initialize();
            UpdateUIDataFromAPI();
        }

        /// <summary>
        /// Reads the bands on the calling thread. Then, on the UI thread, it clears and restores
        /// DataContext so every binding re-reads its source, including the visibility properties
        /// that never raise notifications. BeginInvoke lets service-event threads call this without
        /// blocking.
        /// </summary>
        private void UpdateUIDataFromAPI()
        {
            UpdateUIGEQFromAPI();

            App.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    _curAdvCtrl.DataContext = null;
                    _curAdvCtrl.DataContext = this;
                }));
        }

        private void DAXEvents_FentetiaEnableChanged(bool obj)
        {
            UpdateUIDataFromAPI();            
        }

        /// <summary>
        /// Service-side toggle changes only raise notifications; the getter fetches the new value,
        /// so the event argument is not needed.
        /// </summary>
        private void DAXEvents_VolumeLevelerEnableChanged(int obj)
        {
            OnPropertyChanged(() => VolumeLevelerEnable); 
        }

        private void DAXEvents_BassEnhancerEnableChanged(int obj)
        {
            OnPropertyChanged(() => BassEnhancerEnable);
        }

        private void DAXEvents_DialogEnhancerEnableChanged(int obj)
        {
            OnPropertyChanged(() => DialogEnhancerEnable);
        }

        private void DAXEvents_SurroundVirtualizerEnableChanged(int obj)
        {
            OnPropertyChanged(() => SurroundVirtualizerEnable);
        }

        void DAXEvents_GEQLevelsChanged(int[] obj)
        {
            // Runs the refresh on a thread-pool thread so the service's event call returns at
            // once. It is skipped while bands hold slider changes not yet written, so older
            // service levels cannot overwrite them before their queued write sends them.
            new Action(() =>
            {
                lock (_GEQLevels)
                {
                    if (_syncedGEQ == null || GEQLevels.Select(t => t.Value).SequenceEqual(_syncedGEQ))
                        UpdateUIGEQFromAPI();
                }
            }).BeginInvoke(null, null);
        }

        /// <summary>
        /// Uses UIValue rather than Value, so copying service levels into the bands does not start
        /// another write back to the service. Any exception stops the copy and leaves the bands set
        /// so far; more than twenty levels, for example, fails at index 20.
        /// </summary>
        private void UpdateUIGEQFromAPI()
        {
            try
            {
                int[] levels = _api.GEQLevels.ToArray();
                for (int i = 0; i < levels.Count(); ++i)
                {
                    GEQLevels[i].UIValue = levels[i];
                }
                _syncedGEQ = levels;
                // Reset is offered only when some band is non-zero; all zeros disables it.
                IsEnableResetGEQ = levels.Any(t => t != 0);
            }
            catch (Exception) { }
        }



        /// <summary>
        /// Called on a thread-pool thread for each slider change. The first caller raises refCount
        /// to 1 and proceeds. Callers arriving before it resets the count see 2, 3 and so on, and
        /// return, because their band values were stored before they were queued and the snapshot
        /// taken after the reset includes them. Three quick changes during a drag thus cost one
        /// service write, or two if a change lands after the reset.
        /// </summary>
        internal void UpdateAPIGEQFromUI()
        {
            try
            {
                if (Interlocked.Increment(ref refCount) > 1)
                    return ;

                int[] arr = null;
                // The snapshot and the write both happen under the lock, so writes reach the
                // service in the order their snapshots were taken.
                lock (_GEQLevels)
                {
                    Interlocked.Exchange(ref refCount, 0);

                    arr = GEQLevels.Select(t => t.Value).ToArray();

                    _api.GEQLevels = arr;
                    _syncedGEQ = arr;
                    IsEnableResetGEQ = arr.Any(t => t != 0);
                }
            }
            catch (Exception ex)
            {
                // A demo-locked error shows the message; the bands are then re-read so the sliders
                // return to the service's values.
                TryShowDemoLockedMsg(ex);
                UpdateUIGEQFromAPI();
            }
        }

        /// <summary>
        /// Invoke runs synchronously on the UI thread, so a caller on a pool thread waits until the
        /// box is closed. Returns true only for the demo-locked code; other errors produce no
        /// message.
        /// </summary>
        private bool TryShowDemoLockedMsg(Exception ex)
        {
             if (ex.HResult == Constant.FentetiaDemoLockedExceptionCode)
            {
                App.Current.Dispatcher.Invoke(() =>
                {
                    // MessageBox pumps messages while it is open, so another failing write can
                    // re-enter here; the flag stops a second box.
                    if (!IsMsgBoxShowing)
                    {
                        IsMsgBoxShowing = true;
                        MessageBox.Show(App.Current.MainWindow, MultiLangs.IDS_DEMO_LOCKED_MSG, MultiLangs.IDS_MAINWND_TITLE);
                        IsMsgBoxShowing = false;
                    }
                });
                return true;
            }
            return false;
        }
        #endregion

        #region Properties
        /// <summary>
        /// One equalizer band with two setters: UIValue takes values from the service and only
        /// notifies, while Value takes slider changes and also queues the write-back.
        /// </summary>
        public class LevelItem : BindableBase
        {
            public Action FuncUpdateAPIGEQ
            {
                set { _funcUpdateAPIGEQ = value; }
            }
            private Action _funcUpdateAPIGEQ;
            private int _value;

            public int UIValue
            {
                set 
                { 
                    if (!_value.Equals(value))
                    {
                        _value = value;
                        OnPropertyChanged(() => Value);
                    }
                }
            }

            public int Value
            {
                get { return _value; }
                set 
                { 
                    if (!_value.Equals(value))
                    {
                        _value = value;
                        OnPropertyChanged(() => Value);
                        if (_funcUpdateAPIGEQ != null)
                        {
                            // Queued asynchronously so the binding's set returns at once;
                            // UpdateAPIGEQFromUI folds the resulting calls together.
                            _funcUpdateAPIGEQ.BeginInvoke(null, null);
                        }
                    }
                }
            }
        }

        public Visibility CollapsedInDSP
        {
            get
            {
                // Collapsed when the gateway reports the DSP version, visible otherwise.
                return (FentetiaGateway.Instance.IsDSPVersion) ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        /// <summary>
        /// These visibility properties raise no change notifications; they update only when the
        /// DataContext is reset.
        /// </summary>
        public Visibility VLBtnVisible
        {
            get
            {
                return (FentetiaGateway.Instance.VLCapEnabled) ? Visibility.Visible : Visibility.Collapsed;
            }
        }
        public Visibility DEBtnVisible
        {
            get
            {
                return (FentetiaGateway.Instance.DECapEnabled) ? Visibility.Visible : Visibility.Collapsed;
            }
        }
        public Visibility VBBtnVisible
        {
            get
            {
                return (FentetiaGateway.Instance.VBCapEnabled) ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        public Visibility SVBtnVisible
        {
            get
            {
                // Headphone output uses the headphone surround capability; otherwise, or when
                // MainViewModel is missing, the speaker capability decides.
                if (MainViewModel.Instance != null && MainViewModel.Instance.OutputsViewModel.IsHeadphonePlugin)
                {
                    return (FentetiaGateway.Instance.SVHeadphoneCapEnabled) ? Visibility.Visible : Visibility.Collapsed;
                }
                else 
                {
                    return (FentetiaGateway.Instance.SVSpeakerCapEnabled) ? Visibility.Visible : Visibility.Collapsed;
                }
            }
        }
        public bool IsEnglishUI
        {
            get
            {
                // For example, "en-US" gives true, while a bare "en" gives false.
                return MultiLangs.CurLang.StartsWith("en-");
            }
        }
        public bool IsHighContrast { 
            get {
                return SystemParameters.HighContrast;
            } 
            // The assigned value is ignored; setting the property only makes bindings re-read the
            // system high-contrast flag.
            set
            {
                OnPropertyChanged(() => IsHighContrast);
            } 
        }

        private ICommand _resetCmd;
        public ICommand ResetCmd
        {
            get
            {
                // Created on first access and reused afterwards. After the reset the bands are
                // re-read, which also turns IsEnableResetGEQ off when every band returns to zero.
                if (_resetCmd == null)
                {
                    _resetCmd = new DelegateCommand(() =>
                    {
                        try
                        {
                            _api.ResetGEQ();
                        }
                        catch (Exception ex)
                        {
                            TryShowDemoLockedMsg(ex);
                        }
                        UpdateUIGEQFromAPI(); 
                    });
                }
                return _resetCmd;
            }
        }

        public LevelItem[] GEQLevels
        {
            get { return _GEQLevels; }
        }

        public bool SurroundVirtualizerEnable
        {
            get
            {
                try
                {
                    // Reports false when the feature is hidden for the current output or the
                    // service read throws.
                    return (SVBtnVisible == Visibility.Visible) 
                        && (_api.SurroundVirtualizerEnable == 1);
                }
                catch (Exception) { }
                return false;
            }
            set
            {
                try
                {
                    // Writes only when the value differs from what the getter reports. The
                    // notification is raised even after a failure, so a refused toggle snaps back
                    // to the service's state.
                    if (SurroundVirtualizerEnable != value)
                        _api.SurroundVirtualizerEnable = (value) ? 1 : 0;
                }
                catch (Exception ex) 
                {
                    TryShowDemoLockedMsg(ex);
                }
                OnPropertyChanged(() => SurroundVirtualizerEnable);
            }
        }
         
        public bool DialogEnhancerEnable
        {
            get
            {
                try
                {
                    // Same pattern as the surround toggle, gated by the dialog enhancer
                    // capability.
                    return (DEBtnVisible == Visibility.Visible)
                        && (_api.DialogEnhancerEnable == 1);
                } catch (Exception) {}
                return false; 
            }
            set
            {
                try
                {
                    if (DialogEnhancerEnable != value)
                        _api.DialogEnhancerEnable = (value) ? 1 : 0;
                }
                catch (Exception ex)
                {
                    TryShowDemoLockedMsg(ex);
                }
                OnPropertyChanged(() => DialogEnhancerEnable);
            }
        }

        public bool VolumeLevelerEnable
        {
            get
            {
                try
                {
                    // Gated by the volume leveler capability; hidden means false.
                    return (VLBtnVisible == Visibility.Visible) &&
                        (_api.VolumeLevelerEnable == 1);
                }
                catch (Exception) { }
                return false;
            }
            set
            {
                try
                {
                    if (VolumeLevelerEnable != value)
                        _api.VolumeLevelerEnable = (value) ? 1 : 0;
                }
                catch (Exception ex)
                {
                    TryShowDemoLockedMsg(ex);
                }
                OnPropertyChanged(() => VolumeLevelerEnable);
            }
        }
        public bool BassEnhancerEnable
        {
            get
            {
                try
                {
                    // Gated by the bass enhancer capability; hidden means false.
                    return (VBBtnVisible == Visibility.Visible) &&
                        (_api.BassEnhancerEnable == 1);
                }
                catch (Exception) { }
                return false;
            }
            set
            {
                try
                {
                    if (BassEnhancerEnable != value)
                        _api.BassEnhancerEnable = (value) ? 1 : 0;
                 }
                catch (Exception ex)
                {
                    TryShowDemoLockedMsg(ex);
                }

                OnPropertyChanged(() => BassEnhancerEnable);
            }
        }

        public bool IsKeyboardMostRecentInput
        {
            get
            {
                // True when the last input came from a keyboard; it is re-evaluated after every
                // input event.
                return
                    InputManager.Current.MostRecentInputDevice is KeyboardDevice;
            }
        }

        /// <summary>
        /// Set from the second manager each time Initialize succeeds.
        /// </summary>
        public int GEQMaximumRange { get; set; }
         
        private bool _isEnableResetGEQ;
        public bool IsEnableResetGEQ
        {
            get
            {
                return _isEnableResetGEQ;
            }
            set
            {
                // Notifies only on a real change, so repeated refreshes with the same result raise
                // nothing.
                if (value != _isEnableResetGEQ)
                {
                    _isEnableResetGEQ = value;
                    OnPropertyChanged(() => IsEnableResetGEQ);
                }
            }
        }
        #endregion
 
    }
}
