/*
 * Code-behind for the main window. It builds the view model and shows or hides pages based on
 * view-model state and the stored tracking consent. It keeps the window docked at the bottom-right
 * corner of the work area, or the bottom-left for right-to-left layouts, and switches between a
 * full layout and a compact widget layout. It also imports equalizer settings from a dropped image
 * file or from an image dragged out of a web page. Session notifications are registered in Loaded
 * and unregistered in Unloaded. The WndProc hook reacts to two private messages and closes the
 * window when the console reconnects to a session other than the one the process started in.
 */
namespace ValvoLio
{
    using ValvoLio.APIManager;
    using ValvoLio.Helpers;
    using ValvoLio.Share;
    using ValvoLio.ViewModel;
    using GalviVia2Strings;
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Net;
    using System.Runtime.InteropServices;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Input;
    using System.Windows.Interop;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using System.Windows.Shapes;

    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow
    {
        #region Win32 API

        /// <summary>
        /// Asks Windows to post WM_WTSSESSION_CHANGE to the given window handle; the flag selects
        /// this session only or all sessions.
        /// </summary>
        [DllImport("WtsApi32.dll")]
        private static extern bool WTSRegisterSessionNotification(IntPtr hWnd, [MarshalAs(UnmanagedType.U4)] int dwFlags);

        /// <summary>
        /// Paired with the registration made in MainWindow_Loaded and called from
        /// MainWindow_Unloaded with the same window handle.
        /// </summary>
        [DllImport("WtsApi32.dll")]
        private static extern bool WTSUnRegisterSessionNotification(IntPtr hWnd);

        /// <summary>
        /// Returns the id of the session attached to the physical console; WndProc compares it with
        /// the session id the process had at load time.
        /// </summary>
        [DllImport("kernel32.dll")]
        public static extern int WTSGetActiveConsoleSessionId();

        /// <summary>
        /// Values carried in wParam of WM_WTSSESSION_CHANGE; WndProc acts only on
        /// WTS_CONSOLE_CONNECT.
        /// </summary>
        public enum WTSMessage
        {
            WTS_CONSOLE_CONNECT = 0x1,
            WTS_CONSOLE_DISCONNECT = 0x2,
            WTS_REMOTE_CONNECT = 0x3,
            WTS_REMOTE_DISCONNECT = 0x4,
            WTS_SESSION_LOGON = 0x5,
            WTS_SESSION_LOGOFF = 0x6,
            WTS_SESSION_LOCK = 0x7,
            WTS_SESSION_UNLOCK = 0x8,
            WTS_SESSION_REMOTE_CONTROL = 0x9,
        }

        #endregion

        #region Private Members

        private const int NOTIFY_FOR_THIS_SESSION = 0;

        /// <summary>
        /// Passed to WTSRegisterSessionNotification in Loaded, so the window also hears about
        /// changes in other sessions, such as a console reconnect after a user switch.
        /// </summary>
        private const int NOTIFY_FOR_ALL_SESSIONS = 1;

        /// <summary>
        /// Session-change message id matched in WndProc.
        /// </summary>
        private const int WM_WTSSESSION_CHANGE = 0x02B1;

        /// <summary>
        /// Client-area size of the full layout. The outer window size is this plus the frame
        /// difference measured between mainwindow and root.
        /// </summary>
        private const double CLIENTWIDTH = 432.0;

        private const double CLIENTHEIGHT = 495.0;

        /// <summary>
        /// Session id of the current process, captured in Loaded and compared against the active
        /// console session in WndProc.
        /// </summary>
        private int initialSessionId;
 
        /// <summary>
        /// Shared by every handler here; it is created before InitializeComponent and receives this
        /// window in its constructor.
        /// </summary>
        public ViewModel.MainViewModel _viewModel;
        
        /// <summary>
        /// Outputs dialog that is open, if any. It stays non-null while ShowDialog blocks and is
        /// reset to null afterwards, so both opening paths refuse to show a second one.
        /// </summary>
        OutputsWnd _curOutputsWnd;

        #endregion

        #region Public Methods

        /// <summary> 
        /// Constructor
        /// </summary>
        public MainWindow()
        {
            // The view model is built first because RelocateWindow, called two steps later, reads
            // IsWidgetMode from it.
            _viewModel = new ViewModel.MainViewModel(this);

            //  initialize UI
            InitializeComponent();

            // place window to the right location
            this.RelocateWindow();

            // set ViewModel
            this.DataContext = _viewModel;

            // LogoData is path markup parsed into a Geometry; the logo and its caption are made
            // visible only when it is present.
            if(_viewModel.LogoData != null)
            {
                oem_logo.Data = Geometry.Parse(_viewModel.LogoData);
                TurnedForTextblock.Visibility = Visibility.Visible;
                oem_logo.Visibility = Visibility.Visible;
            }

            // With no MI, that tab is removed, so every later Items.Count used to split tab widths
            // counts one fewer item.
            if (_viewModel.MI == null)
            {
                listbox.Items.Remove(MIlistBoxItem);
            }

            HideShareStackPanel();

            // register evnets
            this.Loaded += new RoutedEventHandler(MainWindow_Loaded);
            this.Unloaded += new RoutedEventHandler(MainWindow_Unloaded);
            this.Closing += new System.ComponentModel.CancelEventHandler(MainWindow_Closing);
            this.Closed += MainWindow_Closed;
            this.Activated += new EventHandler(MainWindow_Activated);
            this.Deactivated += new EventHandler(MainWindow_Deactivated);
            this.SizeChanged += new SizeChangedEventHandler(MainWindow_SizeChanged);
            SystemParameters.StaticPropertyChanged += new PropertyChangedEventHandler(SystemParameters_StaticPropertyChanged);

            // Accept stores 1 and Decline stores 0, so any stored value of -1 shows the legal page
            // until one of those buttons is clicked.
            if (FentetiaGateway.GetTrackState() == -1)
            {
                ShowLegalPage();
            }
            else
            {
                HideLegalPage();
            }

            this.GotFocus += MainWindow_GotFocus;

            // These handlers lock or unlock the rest of the UI whenever the overlay grids appear
            // or disappear.
            DisabledByAtmosPage.IsVisibleChanged += DisabledByAtmosPage_IsVisibleChanged;
            SpatialAudioGrid.IsVisibleChanged += SpatialAudioGrid_IsVisibleChanged;

            // On systems without spatial audio support, the disabled-by-Atmos overlay starts
            // hidden.
            if (!FentetiaGateway.Instance.DAXAdvanced_Spatial.IsSpatialAudioSupported())
            {
                DisabledByAtmosPage.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// While the spatial audio grid is visible, the page grid, tab list, bottom bar and main
        /// toggle button are disabled; hiding the grid re-enables all four.
        /// </summary>
        private void SpatialAudioGrid_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                pageGrid.IsEnabled = false;
                listboxGrid.IsEnabled = false;
                bottomBar.IsEnabled = false;
                fentetiaButton.IsEnabled = false;
            }
            else
            {
                pageGrid.IsEnabled = true;
                listboxGrid.IsEnabled = true;
                bottomBar.IsEnabled = true;
                fentetiaButton.IsEnabled = true;
            }
        }

        /// <summary>
        /// While the overlay is visible, the top bar, spatial grid, off grid and page are disabled
        /// and the outputs button is collapsed; hiding it restores them.
        /// </summary>
        private void DisabledByAtmosPage_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if((bool)e.NewValue)
            {
                topBar.IsEnabled = false;
                SpatialAudioGrid.IsEnabled = false;
                dolbyoffgrid.IsEnabled = false;
                page.IsEnabled = false;
                btnEndHub.Visibility = Visibility.Collapsed;
            }
            else
            {
                topBar.IsEnabled = true;
                SpatialAudioGrid.IsEnabled = true;
                dolbyoffgrid.IsEnabled = true;
                page.IsEnabled = true;
                btnEndHub.Visibility = Visibility.Visible;
            }
        }

        private void MainWindow_Closed(object sender, EventArgs e)
        {
            // Forces a full garbage collection once the window has closed.
            GC.Collect();
        }

        private void MainWindow_Unloaded(object sender, RoutedEventArgs e)
        {
            System.Windows.Interop.WindowInteropHelper wndHelper = new System.Windows.Interop.WindowInteropHelper(this);
            // Undoes the WTSRegisterSessionNotification call from MainWindow_Loaded.
            WTSUnRegisterSessionNotification(wndHelper.Handle);
        }

        /// <summary>
        /// Undoes unwanted size changes. In widget mode any growth in height is reverted, and in
        /// full mode any shrink is reverted. For example, in full mode a drop from 534 to 520
        /// resets Height to 534. That reset raises SizeChanged again with a larger height, which is
        /// not reverted, so the handler does not loop.
        /// </summary>
        void MainWindow_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (_viewModel.IsWidgetMode)
            {
                if (e.NewSize.Height > e.PreviousSize.Height)
                {
                    this.Height = e.PreviousSize.Height;
                    this.Width = e.PreviousSize.Width;

                    this.RelocateWindow();
                }
            }
            else
            {
                if (e.NewSize.Height < e.PreviousSize.Height)
                {
                    this.Height = e.PreviousSize.Height;
                    this.Width = e.PreviousSize.Width;

                    this.RelocateWindow();
                }
            }
        }

        /// <summary>
        /// listbox selection changed event handler
        /// </summary>
        void listbox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var listbox = sender as ListBox;
            // Items are ListBoxItem containers whose Content may be a ProfileInfo; anything else
            // leaves the description and picture unchanged.
            var curItem = listbox.SelectedItem as ListBoxItem;

            if (curItem == null)
            {
                return;
            }
            var profileinfo = curItem.Content as ProfileInfo;
            if (profileinfo != null)
            {
                profileDescprition.Text = profileinfo.Description;
                // ProfileInfo.Id indexes this array directly, so it must be 0 to 5; for example,
                // Id 2 loads Resources/MKT_content_picture_game.png.
                string[] profilepic_filenames = new string[] { "MKT_content_picture_movie.png", "MKT_content_picture_music.png", "MKT_content_picture_game.png", "MKT_content_picture_voice.png", "MKT_content_picture_main.png", "MKT_content_picture_Dynamic.png" };

                BitmapImage src = new BitmapImage();

                // BeginInit and EndInit bracket the UriSource assignment so the image loads with
                // the relative resource path set.
                src.BeginInit();

                src.UriSource = new Uri(@"Resources/" + profilepic_filenames[profileinfo.Id], UriKind.Relative);
                src.EndInit();
                image_pic.Source = src;
            }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// system stock ui setting changed event handler
        /// </summary>
        void SystemParameters_StaticPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A WorkArea change, such as a moved or resized taskbar, re-docks the window. The
            // relocation is queued on the application dispatcher, and the null check skips it when
            // no Application exists.
            if (e.PropertyName == "WorkArea" && Application.Current != null)
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(RelocateWindow));
            }
        }

        /// <summary>
        /// window activated event handler
        /// </summary>
        void MainWindow_Activated(object sender, EventArgs e)
        {
            // Activation forces the window visible and switches the root border to the active
            // brush; Deactivated switches it back.
            Visibility = Visibility.Visible;
            root.BorderBrush = SystemColors.ActiveBorderBrush;
        }

        /// <summary>
        /// window deactivated event handler
        /// </summary>
        void MainWindow_Deactivated(object sender, EventArgs e)
        {
            root.BorderBrush = SystemColors.InactiveBorderBrush;
        }

        /// <summary>
        /// windows closing event handler
        /// </summary>
        void MainWindow_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                // Stops the "UI.WndMode" timer started in Loaded or by the mode buttons; any
                // exception is swallowed so AppShutdown still runs.
                FentetiaGateway.TrackFeatureTimeStop("UI.WndMode");
            }
            catch (Exception)
            {
            }

            (Application.Current as App).AppShutdown();
        }

        /// <summary>
        /// windows loaded event handler
        /// </summary>
        void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // The HwndSource exists only once the window is loaded, which is why the hook and
            // session registration are done here rather than in the constructor.
            var source = PresentationSource.FromVisual(this) as HwndSource;
            source.AddHook(WndProc);

            WindowInteropHelper wndHelper = new WindowInteropHelper(this);
            WTSRegisterSessionNotification(wndHelper.Handle, NOTIFY_FOR_ALL_SESSIONS);

            Process currentProcess = Process.GetCurrentProcess();
            initialSessionId = currentProcess.SessionId;

            // Sets the window style and splits tab widths evenly for the current mode. For
            // example, with 4 tabs each gets 432 / 4 = 108 in full mode or 336 / 4 = 84 in widget
            // mode.
            if (_viewModel.IsWidgetMode)
            {
                mainwindow.WindowStyle = WindowStyle.None;

                int itemCount = listbox.Items.Count;

                for (int i = 0; i < itemCount; i++)
                {
                    ListBoxItem item = (ListBoxItem)listbox.Items[i];
                    item.MaxWidth = 336.0 / listbox.Items.Count;
                }

                // Starts timing under the key "UI.WndMode" with the mode as label; the timer is
                // stopped in MainWindow_Closing.
                FentetiaGateway.TrackFeatureTime("UI.WndMode", "UI.WndMode.Widget");
            }
            else
            {
                mainwindow.WindowStyle = WindowStyle.ThreeDBorderWindow;

                int itemCount = listbox.Items.Count;

                for (int i = 0; i < itemCount; i++)
                {
                    ListBoxItem item = (ListBoxItem)listbox.Items[i];
                    item.MaxWidth = MainWindow.CLIENTWIDTH / listbox.Items.Count;
                }

                FentetiaGateway.TrackFeatureTime("UI.WndMode", "UI.WndMode.Normal");
            }

            // ActualHeight minus root.ActualHeight is the window chrome. For example, 534 - 495 =
            // 39 gives Height 495 + 39 = 534, so root gets the full client size.
            mainwindow.Height = MainWindow.CLIENTHEIGHT + (mainwindow.ActualHeight - root.ActualHeight);
            mainwindow.Width = MainWindow.CLIENTWIDTH + (mainwindow.ActualWidth - root.ActualWidth);

            this.RelocateWindow();
        }

        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // Private message ids handled by this window: base + 1 shows the legal page and base +
            // 2 opens the outputs dialog.
            const int WM_USER = 0x8000;
            const int APP_LEGALPAGE = WM_USER + 1;
            const int APP_OUTPUTSWND = WM_USER + 2;

            switch (msg)
            {
                case APP_LEGALPAGE:
                    ShowLegalPage();
                    break;
                case APP_OUTPUTSWND:
                    ShowOutputsWnd();
                    break;
                // Closes the window when the console connects while the active console session
                // differs from the one this process runs in. Other reasons are ignored and handled
                // stays false, so default processing continues.
                case WM_WTSSESSION_CHANGE:
                    {
                        var reason = (WTSMessage)wParam.ToInt32();
                        var curSessionId = WTSGetActiveConsoleSessionId();

                        if (reason == WTSMessage.WTS_CONSOLE_CONNECT && initialSessionId != curSessionId)
                        Close();
                    }
                    break;
                default:
                    break;
            }
            return hwnd;
        }

        /// <summary>
        /// Queued on the dispatcher so the caller returns at once. The dialog is modal but gets no
        /// owner, unlike the one opened by btnEndHub_Click.
        /// </summary>
        public void ShowOutputsWnd()
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (_curOutputsWnd != null && _curOutputsWnd.IsVisible)
                    return;
                _curOutputsWnd = new OutputsWnd(_viewModel.OutputsViewModel);
                _curOutputsWnd.ShowDialog();
                _curOutputsWnd = null;
            }));
            
        }


        /// <summary>
        /// relocate the window to right location
        /// </summary>
        private void RelocateWindow()
        {
            // The window is kept 16 pixels in from the work-area edges.
            const int margestart = 16;
            const int marginend = 16;

            if (_viewModel != null)
            {
                // fix height not changed issue
                this.InvalidateMeasure();
                // Forcing a layout pass makes ActualWidth and ActualHeight current before the
                // chrome difference is computed below.
                this.InvalidateVisual();
                this.UpdateLayout();

                if(!_viewModel.IsWidgetMode)
                {
                    // The one-pixel shrink is followed by two assignments computed from the
                    // constants, so the final width returns to the full client size plus chrome.
                    mainwindow.Width -= 1;
                    mainwindow.Height = MainWindow.CLIENTHEIGHT + (mainwindow.ActualHeight - root.ActualHeight);
                    mainwindow.Width = MainWindow.CLIENTWIDTH + (mainwindow.ActualWidth - root.ActualWidth);
                }
                else
                {
                    // Widget client size of 336 by 137 plus the measured chrome.
                    mainwindow.Height = 137.0 + (mainwindow.ActualHeight - root.ActualHeight);
                    mainwindow.Width = 336.0 + (mainwindow.ActualWidth - root.ActualWidth);
                }
            }

            // The window is placed at the bottom of the work area in both directions. For example,
            // with a work area of Top 0, Height 1040 and a window 534 tall, Top = 1040 - 534 - 16
            // + 0 = 490. With Width 1920 and a window 448 wide, the left-to-right Left is 1920 -
            // 448 - 16 = 1456. The right-to-left Left is a fixed 16 and does not add
            // WorkArea.Left.
            if (this.FlowDirection == System.Windows.FlowDirection.RightToLeft)
            {
                this.Top = SystemParameters.WorkArea.Height - this.ActualHeight - marginend + SystemParameters.WorkArea.Top;
                this.Left = margestart;
            }
            else
            {
                this.Top = SystemParameters.WorkArea.Height - this.ActualHeight - marginend + SystemParameters.WorkArea.Top;
                this.Left = SystemParameters.WorkArea.Width - this.ActualWidth - margestart + SystemParameters.WorkArea.Left;
            }

        }

        #region Button Click Handlers

        /// <summary>
        /// Switches to the widget layout: borderless style, widget tab style, widths of 334 divided
        /// by the tab count, focus on the selected tab, and a zero-height third grid row.
        /// </summary>
        private void togglebutton_Checked(object sender, RoutedEventArgs e)
        {
            mainwindow.WindowStyle = WindowStyle.None;

            int itemCount = listbox.Items.Count;

            for (int i = 0; i < itemCount; i++)
            {
                ListBoxItem item = (ListBoxItem)listbox.Items[i];
                item.Style = (Style)this.FindResource("ListBoxItemWidgetStyle");
                item.MaxWidth = 334.0 / listbox.Items.Count;
                if (item.IsSelected)
                {
                    item.Focus();
                }
            }

            mainwindow.Height = 137.0 + (mainwindow.ActualHeight - root.ActualHeight);
            mainwindow.Width = 336.0 + (mainwindow.ActualWidth - root.ActualWidth);

            row0.Height = new GridLength(45, GridUnitType.Pixel);
            row1.Height = new GridLength(48, GridUnitType.Pixel);
            row2.Height = new GridLength(0, GridUnitType.Pixel);

            this.RelocateWindow();
        }

        /// <summary>
        /// Restores the full layout: 3D border, tab style, 432 divided by the tab count per tab,
        /// and row heights of 74, 72 and 305.
        /// </summary>
        private void togglebutton_Unchecked(object sender, RoutedEventArgs e)
        {
            mainwindow.WindowStyle = WindowStyle.ThreeDBorderWindow;

            mainwindow.Height = CLIENTHEIGHT + (mainwindow.ActualHeight - root.ActualHeight);
            mainwindow.Width = CLIENTWIDTH + (mainwindow.ActualWidth - root.ActualWidth);

            int itemCount = listbox.Items.Count;

            for (int i = 0; i < itemCount; i++)
            {
                ListBoxItem item = (ListBoxItem)listbox.Items[i];
                item.Style = (Style)this.FindResource("ListBoxItemTabStyle");
                item.MaxWidth = MainWindow.CLIENTWIDTH / listbox.Items.Count;
            }

            row0.Height = new GridLength(74, GridUnitType.Pixel);
            row1.Height = new GridLength(72, GridUnitType.Pixel);
            row2.Height = new GridLength(305, GridUnitType.Pixel);

            this.RelocateWindow();
        }

        /// <summary>
        /// Only the borderless widget window can be dragged by its body; the event is marked
        /// handled in both modes.
        /// </summary>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            // Begin dragging the window
            if(_viewModel.IsWidgetMode)
                this.DragMove();

            e.Handled = true;
        }

        /// <summary>
        /// close button event handler
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Opens the outputs dialog modally and centred on this window; it shares _curOutputsWnd
        /// with ShowOutputsWnd, so neither path opens a second dialog.
        /// </summary>
        private void btnEndHub_Click(object sender, RoutedEventArgs e)
        {
            if (_curOutputsWnd != null && _curOutputsWnd.IsVisible)
                return;
            _curOutputsWnd = new OutputsWnd(_viewModel.OutputsViewModel);
            _curOutputsWnd.Owner = this;
            _curOutputsWnd.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            _curOutputsWnd.ShowDialog();
            _curOutputsWnd = null;
        }

        private void TurnOnButton_Click(object sender, RoutedEventArgs e)
        {
            // Turns the effect on through the view model flag.
            _viewModel.IsFentetiaEnable = true;
        }


        /// <summary>
        /// Chooses a page address by the current UI language, falling back to the default for any
        /// other language, and opens it with the shell. Failures are ignored.
        /// </summary>
        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            try
            {

                string url;

                switch (MultiLangs.CurLang)
                {
                    case "zh-CN":
                        url = @"http://www.audio-vendor.example/cn/zh/brands/audio.html";
                        break;
                    case "ja-JP":
                        url = @"http://www.audio-vendor.example/jp/ja/brands/audio.html";
                        break;
                    case "ko-KR":
                        url = @"http://www.audio-vendor.example/kr/ko/brands/audio.html";
                        break;
                    default:
                        url = @"http://www.audio-vendor.example/us/en/brands/audio.html";
                        break;
                }
                Process.Start(url);
            }
            catch(Exception)
            {

            }

        }

        /// <summary>
        /// Leaves widget mode through the view model, records the change, and restarts "UI.WndMode"
        /// timing with the Normal label.
        /// </summary>
        private void MaxButton_Click(object sender, RoutedEventArgs e)
        {
            _viewModel.IsWidgetMode = false;

            FentetiaGateway.TrackFeatureChange("UI.WndMode.ChangedTo.Normal");
            FentetiaGateway.TrackFeatureTime("UI.WndMode", "UI.WndMode.Normal");
        }

        private void MinButton_Click(object sender, RoutedEventArgs e)
        {
            // Enters widget mode through the view model, records the change, and restarts timing
            // with the Widget label.
            _viewModel.IsWidgetMode = true;

            FentetiaGateway.TrackFeatureChange("UI.WndMode.ChangedTo.Widget");
            FentetiaGateway.TrackFeatureTime("UI.WndMode", "UI.WndMode.Widget");
        }

        private void mainwindow_Drop(object sender, DragEventArgs e)
        {
            // Only the first dropped file is used; the rest of the list is ignored.
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                string[] files = (string[])e.Data.GetData(DataFormats.FileDrop);
                string file = files[0];
                SetGEQvalueFromeImage(file);
            }
            else if (e.Data.GetDataPresent(DataFormats.Html))
            {
                // from Google or Baidu Image Search
                var html = e.Data.GetData(DataFormats.Html).ToString();
                // Takes the text between the first src=" and the next quote. For example, <img
                // src="pic.png" alt="x"> gives the pieces "<img " and "pic.png" alt="x">", and the
                // second split yields pic.png. Without a src attribute the drop is ignored.
                var temp1 = html.Split(new string[] { "src=\"" }, StringSplitOptions.RemoveEmptyEntries);
                if (temp1.Length < 2)
                    return;
                var temp2 = temp1[1].Split(new char[] { '\"' }, StringSplitOptions.RemoveEmptyEntries);
                if (temp2.Length == 0)
                    return;
                var address = temp2[0];

                // The download runs on a thread pool task into a temporary file, and any exception
                // there is swallowed.
                Task.Run(() =>
                {
                    try
                    {
                        using (WebClient client = new WebClient())
                        {
                            string file = System.IO.Path.GetTempFileName();
                            try
                            {
                                // Dispatcher.Invoke below waits for the UI-thread call to finish,
                                // so the temporary file still exists while it is read and is
                                // deleted only afterwards in the finally block.
                                client.DownloadFile(address, file);
                                // The picture is read and the equalizer set on the UI thread.
                                Dispatcher.Invoke(() => SetGEQvalueFromeImage(file));
                            }
                            finally
                            {
                                System.IO.File.Delete(file);
                            }
                        }
                    }
                    catch(Exception)
                    {
                    }
                });

            }
        }

        /// <summary>
        /// Proceeds only if parsing succeeds with exactly 20 band values and 3 amp values. It then
        /// enables the effect, activates the advanced page, and clamps each band into the range
        /// from -max to max. For example, with a maximum of 12, 15 becomes 12 and -20 becomes -12.
        /// "UI.SocialMedia.Import" is recorded on every call, and the success event only when
        /// SetProfileConfig returns true.
        /// </summary>
        private void SetGEQvalueFromeImage(string file)
        {
            int[] GEQvalue;
            int[] amp;

            if (ImageProcess.GetProfileConfig(file, out GEQvalue, out amp) && GEQvalue.Length == 20 && amp.Length == 3)
            {
                _viewModel.IsFentetiaEnable = true;
                _viewModel.Adv.IsActive = true;

                int GEQMaximumRange = AdvancedCtlViewModel.Instance.GEQMaximumRange;

                for (int i = 0; i < 20; i++)
                {
                    if (GEQvalue[i] > GEQMaximumRange)
                    {
                        GEQvalue[i] = GEQMaximumRange;
                    }
                    else if (GEQvalue[i] < -GEQMaximumRange)
                    {
                        GEQvalue[i] = -GEQMaximumRange;
                    }
                }
 
                bool ret = AdvancedCtlViewModel.Instance.SetProfileConfig(GEQvalue, amp);

                if(ret)
                {
                    FentetiaGateway.TrackFeatureChange("UI.SocialMedia.Import.Success");
                }
            }
            FentetiaGateway.TrackFeatureChange("UI.SocialMedia.Import");
        }

        // twitter/facebook share
        private void FacebookButton_Click(object sender, RoutedEventArgs e)
        {
            // The share popup is collapsed before the Facebook share window opens; construction or
            // Show errors are ignored.
            HideShareStackPanel();
            try
            {
                ShareProfileWindow share = new ShareProfileWindow(ShareProfileWindow.SocialMedia.Facebook);
                share.Show();
            }
            catch (Exception)
            {
            }
        }

        private void TwitterButton_Click(object sender, RoutedEventArgs e)
        {
            // Same as the Facebook path, with the Twitter target.
            HideShareStackPanel();
            try
            {
                ShareProfileWindow share = new ShareProfileWindow(ShareProfileWindow.SocialMedia.Twitter);
                share.Show();
            }
            catch(Exception)
            {

            }
        }
        /// <summary>
        /// Moving the pointer off the share area collapses the popup.
        /// </summary>
        private void ShareGrid_MouseLeave(object sender, MouseEventArgs e)
        {
            HideShareStackPanel();
        }
        /// <summary>
        /// Toggles the share popup between visible and collapsed.
        /// </summary>
        private void ShareButton_Click(object sender, RoutedEventArgs e)
        {
            if (ShareStackPanel.Visibility == Visibility.Visible)
            {
                this.HideShareStackPanel();
            }
            else
            {
                this.ShowShareStackPanel();
            }
        }

        private void ShowShareStackPanel()
        {
            ShareStackPanel.Visibility = Visibility.Visible;
        }

        private void HideShareStackPanel()
        {
            ShareStackPanel.Visibility = Visibility.Collapsed;
        }

        private void FentetiaPrivacyPolicy_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Opens a vendor address through the shell; errors are ignored.
                Process.Start("www.audio-vendor.example");
            }
            catch(Exception)
            {
            }
        }

        private void AcceptButton_Click(object sender, RoutedEventArgs e)
        {
            // Stores consent as 1; on later starts the constructor skips the legal page.
            FentetiaGateway.SetTrackState(1);
            HideLegalPage();
        }

        private void DeclineButton_Click(object sender, RoutedEventArgs e)
        {
            // Stores refusal as 0, which also skips the legal page on later starts.
            FentetiaGateway.SetTrackState(0);
            HideLegalPage();
        }

        /// <summary>
        /// Forces full mode, hides all main content behind the legal page and disables both
        /// overlays. It is public and also reached from WndProc.
        /// </summary>
        public void ShowLegalPage()
        {
            _viewModel.IsWidgetMode = false;

            legalpage.Visibility = Visibility.Visible;
            topBar.Visibility = Visibility.Hidden;
            page.Visibility = Visibility.Hidden;
            listbox.Visibility = Visibility.Hidden;
            bottomBar.Visibility = Visibility.Hidden;
            fentetiaButton.Visibility = Visibility.Hidden;
            DisabledByAtmosPage.IsEnabled = false;
            SpatialAudioGrid.IsEnabled = false;
        }

        /// <summary>
        /// Reverses ShowLegalPage but leaves the window mode as it is.
        /// </summary>
        private void HideLegalPage()
        {
            legalpage.Visibility = Visibility.Hidden;
            topBar.Visibility = Visibility.Visible;
            page.Visibility = Visibility.Visible;
            listbox.Visibility = Visibility.Visible;
            bottomBar.Visibility = Visibility.Visible;
            fentetiaButton.Visibility = Visibility.Visible;
            DisabledByAtmosPage.IsEnabled = true;
            SpatialAudioGrid.IsEnabled = true;
        }

        private void MainWindow_GotFocus(object sender, RoutedEventArgs e)
        {
            // GotFocus bubbles up from any element, so focus moving anywhere except SaveButton
            // collapses the share popup.
            if (!SaveButton.IsFocused)
                ShareStackPanel.Visibility = Visibility.Collapsed;
        }

        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            HideShareStackPanel();

            // Opens the save window modally after collapsing the share popup.
            SaveEQWindow saveEQ = new SaveEQWindow();
            saveEQ.ShowDialog();
        }

        #endregion

        #endregion

        private void DisabledByAtmos_OKButton_Click(object sender, RoutedEventArgs e)
        {
            // Clears the view model flag for the disabled-by-Atmos message.
            _viewModel.IsShowDisabledByAtmosMsg = false;
        }

        private void TurnoffVssButton_Click(object sender, RoutedEventArgs e)
        {
            // Opening the spatial audio tab is delegated to the view model.
            _viewModel.OpenSpatialAudioTab();
        }
    }
}
