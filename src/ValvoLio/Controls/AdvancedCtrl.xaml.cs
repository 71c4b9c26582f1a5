/*
 * Drives a 20-slider graphic equalizer and its bottom row of toggle buttons. Slider values become
 * points for a smooth curve drawn behind the sliders, rebuilt whenever a value or the slider
 * grid's size changes. Mouse and touch input let a user sweep across sliders, setting each one
 * from the pointer height, and keyboard handlers move focus between the panel and the sliders with
 * wraparound. Toggle buttons get tooltips opened by hand on keyboard focus and closed by a timer,
 * by focus loss or by a mouse tooltip. The app's control resources are reloaded whenever
 * high-contrast mode switches while the control is loaded.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using ValvoLio.ViewModel;
using GalviVia2Strings;
using System.Windows.Threading;
using System.Globalization;
using System.Reflection;

namespace ValvoLio.Controls {
    /// <summary>
    /// Interaction logic for AdvancedCtrl.xaml
    /// </summary>
    public partial class AdvancedCtrl {

        /// <summary>
        /// Closes a keyboard-opened tooltip after the buttons' tooltip show duration; its interval
        /// is set in the constructor.
        /// </summary>
        private readonly DispatcherTimer _toolTipTimer = new DispatcherTimer();
        private readonly AdvancedCtlViewModel _viewModel;
        /// <summary>
        /// App-level merged dictionary loaded from Styles/ControlsResources.xaml; it stays null
        /// when not found, which turns high-contrast switching off.
        /// </summary>
        private ResourceDictionary _appControlResources;
        /// <summary>
        /// Tooltip opened by keyboard focus; cleared when the timer fires, when focus leaves, or
        /// when a mouse tooltip for another button opens.
        /// </summary>
        private ToolTip _curKeyShowToolTip;
        /// <summary>
        /// Tooltip opened by mouse hover, kept so that a later keyboard focus can close it first.
        /// </summary>
        private ToolTip _lastShowToolTip;
        /// <summary>
        /// True while a mouse button is down inside the equalizer panel; lets a drag set every
        /// slider the pointer enters.
        /// </summary>
        private bool   _drawAreaPressed;

        public AdvancedCtrl()
        {
            // The view model gets this control and becomes the DataContext before
            // InitializeComponent, so XAML bindings resolve against it on load.
            _viewModel = new AdvancedCtlViewModel(this);
            DataContext = _viewModel;
            InitializeComponent();

            #region   << Values init >> 

            // Gives all 20 sliders a range symmetric around zero; the count must match the sliders
            // declared in the UniformGrid.
            for (int i = 0; i < 20; i++) {
                GEQSlider slider = (GEQSlider)gridSliders.Children[i];
                slider.Maximum = _viewModel.GEQMaximumRange;
                slider.Minimum = - _viewModel.GEQMaximumRange;
            }

            if (Application.Current.Resources.MergedDictionaries.Count > 0) {
                _appControlResources = Application.Current.Resources.MergedDictionaries.
                                       FirstOrDefault(t => t.Source != null
                                                    && t.Source.OriginalString == "Styles/ControlsResources.xaml");
                AdjustDrawResources();
                // Listens only while loaded, so the static event neither keeps a closed control
                // alive nor lets it swap the app's resources again.
                Loaded   += (s, e) => {
                    SystemParameters.StaticPropertyChanged -= SystemParameters_StaticPropertyChanged;
                    SystemParameters.StaticPropertyChanged += SystemParameters_StaticPropertyChanged;
                };
                Unloaded += (s, e) => SystemParameters.StaticPropertyChanged -= SystemParameters_StaticPropertyChanged;
            }

            // ShowDuration is in milliseconds and is cut with integer division, so 5500 becomes a
            // 5-second interval.
            _toolTipTimer.Interval = new TimeSpan(0, 0, ToolTipService.GetShowDuration(lastTgBtn) / 1000);
            _toolTipTimer.Tick     += ToolTipTimer_Tick;

            #endregion << Values init >> 
        }

        #region   << Event Handlers >>
        private void SystemParameters_StaticPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
            if (e.PropertyName == nameof(SystemParameters.HighContrast)) { 
                // Queued on the dispatcher so the resource swap runs after the system notification
                // returns rather than inside it.
                Dispatcher.BeginInvoke((Action) AdjustDrawResources);
            }
        }

        /// <summary>
        /// Loads the control resource dictionary afresh, then drops one of its two nested merged
        /// dictionaries: index 1 in high-contrast mode, index 0 otherwise, so only one set stays
        /// active. The nested list must hold at least two entries. Swapping the outer dictionary
        /// replaces the resources looked up through it.
        /// </summary>
        private void AdjustDrawResources() {
            if (_appControlResources == null) return;

            Application.Current.Resources.MergedDictionaries.Remove(_appControlResources);
            _appControlResources        = new ResourceDictionary {
                Source                  = new Uri("Styles/ControlsResources.xaml", UriKind.Relative)
            };
            Application.Current.Resources.MergedDictionaries.Add(_appControlResources);

            if (SystemParameters.HighContrast) {
                _appControlResources.MergedDictionaries.RemoveAt(1);
            }
            else {
                _appControlResources.MergedDictionaries.RemoveAt(0);
            }

            // Lets the view model's bindings follow the new mode.
            _viewModel.IsHighContrast = SystemParameters.HighContrast;
        }

        private void GEQPanel_PreviewMouseDown(object sender, MouseButtonEventArgs e) {
            _drawAreaPressed = true;
        }

        private void GEQPanel_PreviewMouseUp(object sender, MouseButtonEventArgs e) {
            _drawAreaPressed = false;
        }

        private void GEQPanel_MouseLeave(object sender, MouseEventArgs e) {
            _drawAreaPressed = false;
        }

        /// <summary>
        /// Acts only when the panel itself holds focus, not one of its sliders; with Shift held the
        /// key passes through.
        /// </summary>
        private void GEQPanel_PreviewKeyDown(object sender, KeyEventArgs e) {
            if (!GEQPanel.IsFocused)                    return;
            if (e.KeyboardDevice.Modifiers == ModifierKeys.Shift) return;

            switch (e.Key) {
                case Key.Return:
                    // Enter steps from the panel into the sliders, starting at the first band.
                    firstSlider.Focus();
                    e.Handled = true;
                    break;
            }
        }

        /// <summary>
        /// The reading direction of the current UI language decides which arrow moves forward, so
        /// in a right-to-left language Left goes to the next slider. Movement wraps: forward from
        /// the last slider reaches the first, and back from the first reaches the last.
        /// </summary>
        private void Slider_PreviewKeyDown(object sender, KeyEventArgs e) {
            Slider curSlider = sender as Slider;
            CultureInfo curCultureInfo = CultureInfo.GetCultureInfo(MultiLangs.CurLang);
            bool isRightToLeft = curCultureInfo.TextInfo.IsRightToLeft;

            switch (e.Key) {
                case Key.Left:
                case Key.Right:
                    if (e.Key == Key.Left && isRightToLeft != false || e.Key == Key.Right && isRightToLeft == false) {
                        if (curSlider == lastSlider) firstSlider.Focus();
                        else gridSliders.Children[gridSliders.Children.IndexOf(curSlider) + 1].Focus();
                    }
                    
                    if (e.Key == Key.Right && isRightToLeft != false || e.Key == Key.Left && isRightToLeft == false) {
                        if (curSlider == firstSlider) lastSlider.Focus();
                        else gridSliders.Children[gridSliders.Children.IndexOf(curSlider) - 1].Focus();
                    }

                    e.Handled = true;
                    break;
                // Escape and Tab both leave the sliders by returning focus to the panel, from
                // which Enter re-enters.
                case Key.Escape:
                    GEQPanel.Focus();
                    e.Handled = true;
                    break;
                case Key.Tab:
                    GEQPanel.Focus();
                    e.Handled = true;
                    break;
            }
        }

        /// <summary>
        /// Builds one curve point per slider, at the horizontal center of its column and at its
        /// thumb center. Example with width 400, 20 sliders and range -12..12: slider 0 gets x =
        /// 0.5 * 400 / 20 = 10; a value of 12 gives y = thumb height / 2, and -12 gives y = grid
        /// height - thumb height / 2. The first slider's template must be applied so its Thumb part
        /// can be found.
        /// </summary>
        private void SynchronizeDotsWithPoints() {
            PointCollection splinePoints = new PointCollection();
            Thumb                thumb   = firstSlider.Template.FindName("Thumb", firstSlider) as Thumb;
            int i = 0;

            foreach (UIElement element in gridSliders.Children) {
                Slider slider = element               as Slider;
                double height  = gridSliders.ActualHeight - thumb.ActualHeight;
                double range = slider.Maximum - slider.Minimum;

                double x = (i++ + 0.5) * gridSliders.ActualWidth / gridSliders.Children.Count;
                double y = (range - (slider.Value - slider.Minimum)) * height / range + thumb.ActualHeight / 2;
                splinePoints.Add(new Point(x, y));
            }

            mySpline.Points = splinePoints;
        }

        private void Slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Values set before the control loads are skipped; the first layout reaches the curve
            // through Grid_SizeChanged.
            if (IsLoaded)
                SynchronizeDotsWithPoints();
        }

        private void Slider_TouchEnter(Object sender, TouchEventArgs e) {
            Slider slider = sender as Slider;
            // A touch entering a slider sets its value straight from the touch height, with no
            // press check.
            slider.Value = PointToSliderValue(e.GetTouchPoint(slider).Position, slider);
        }

        private void Slider_MouseEnter(Object sender, MouseEventArgs e) {
            // Only a drag that started inside the panel, with the left button still down, paints
            // values.
            if (!_drawAreaPressed)                                return;
            if (e.LeftButton != MouseButtonState.Pressed) return;

            Slider slider = sender as Slider;

            slider.Value = PointToSliderValue(e.GetPosition(slider), slider);
        }

        /// <summary>
        /// Maps a vertical position to a value, with the top giving Maximum and the bottom giving
        /// Minimum. Example: range -12..12, height 200, Y = 50 gives 24 * (1 - 0.25) - 12 = 6.
        /// </summary>
        private static double PointToSliderValue(Point pt, Slider slider) {
            double range = slider.Maximum - slider.Minimum;
            return range * (1.0f - pt.Y / slider.ActualHeight) + slider.Minimum;
        }

        private void Slider_TouchLeave(object sender, TouchEventArgs e) {
            Slider  slider = sender as Slider;
            // If this slider's thumb holds mouse capture when the touch leaves, the capture is
            // released so the next slider can respond.
            Thumb   thumb  = Mouse.Captured as Thumb;
            if (thumb != null && thumb.TemplatedParent == slider) {
                thumb.ReleaseMouseCapture();
            }
        }

        /// <summary>
        /// Rebuilds the curve whenever the grid is resized, including its first layout.
        /// </summary>
        private void Grid_SizeChanged(Object sender, SizeChangedEventArgs e) {
            SynchronizeDotsWithPoints();
        }

        private void ToggleButton_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e){
            ToggleButton curButton = sender as ToggleButton;

            if (curButton == null)                return;
            // Mouse hover shows tooltips the usual way, so this path runs only for keyboard
            // navigation.
            if (!_viewModel.IsKeyboardMostRecentInput) return;

            // Closes a mouse-opened tooltip so two tooltips are not shown together.
            if (_lastShowToolTip != null) {
                _lastShowToolTip.IsOpen = false;
                _lastShowToolTip = null;
            }
            _curKeyShowToolTip = curButton.ToolTip as ToolTip;

            if (_curKeyShowToolTip == null)return;

            // Placed to the right of the button and opened by setting IsOpen; the timer then
            // closes it.
            _curKeyShowToolTip.PlacementTarget  = curButton;
            _curKeyShowToolTip.Placement        = System.Windows.Controls.Primitives.PlacementMode.Right;
            _curKeyShowToolTip.VerticalOffset   = 20;
            _curKeyShowToolTip.HorizontalOffset = -20;
            _curKeyShowToolTip.IsOpen           = true;
            _toolTipTimer.Start();
        }

        private void ToggleButton_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e) {
            _toolTipTimer.Stop();
            if (_curKeyShowToolTip != null && _curKeyShowToolTip.IsOpen) {
                _curKeyShowToolTip.IsOpen = false;
                _curKeyShowToolTip        = null;
            }
        }

        private void ToggleButton_ToolTipOpening(object sender, ToolTipEventArgs e) {
            if (!(sender is ToggleButton)) return;
            ToggleButton theButton = sender as ToggleButton;

            // A mouse tooltip for a different button closes the keyboard one; the same button's
            // tooltip is left open.
            if (_curKeyShowToolTip != null && _curKeyShowToolTip != (ToolTip)theButton.ToolTip) {
                if (_curKeyShowToolTip != null) {
                    _curKeyShowToolTip.IsOpen = false;
                }
                _curKeyShowToolTip = null;
            }
            
            _lastShowToolTip = (ToolTip)theButton.ToolTip;
        }

        private void ToggleButton_ToolTipClosing(object sender, ToolTipEventArgs e) {
            // Clearing here stops a closed tooltip from being closed again by the next keyboard
            // focus.
            _lastShowToolTip = null;
        }

        private void ToolTipTimer_Tick(object sender, EventArgs e) {
            _toolTipTimer.Stop();
            if (_curKeyShowToolTip != null) {
                _curKeyShowToolTip.IsOpen = false;
            }
            _curKeyShowToolTip = null;
        }

        private void ResetBtn_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e) {
            // Moves focus to the panel so it is not left on the Reset button once that button is
            // disabled.
            if (!ResetBtn.IsEnabled && ResetBtn.IsKeyboardFocused) {
                if (GEQPanel != null) {
                    GEQPanel.Focus();
                }
            }
        }

        /// <summary>
        /// Keeps button captions to two lines. LineCount is read by reflection because TextBlock
        /// does not expose it publicly. More than two lines lowers the font size by one, and the
        /// size change that follows runs this handler again until the text fits. A single line is
        /// split after its last space, so "Bass Boost" becomes "Bass " over "Boost"; text with no
        /// space after its first character stays on one line.
        /// </summary>
        private void TextBlock_SizeChanged(object sender, EventArgs e) {
            TextBlock textBlock = (TextBlock)sender; 

            if (textBlock == null) return;

            BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetProperty;
            PropertyInfo propInfo = textBlock.GetType().GetProperty("LineCount", flags);
            int lineCount = (int)propInfo.GetValue(textBlock);

            if (lineCount > 2) {
                textBlock.FontSize -= 1;
            }
            else if (lineCount == 1) {
                string theText = textBlock.Text;
                int spacePos = theText.LastIndexOf(' ');
                if (spacePos > 0) {
                    textBlock.Text = theText.Insert(spacePos + 1, "\n");
                }
            }
        }
        #endregion << Event Handlers >>

    }
}
