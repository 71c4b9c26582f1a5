/*
 * Shows an endpoint and peripheral picker bound to an OutputsWndViewModel, and writes the chosen
 * peripheral both to the view model and to the endpoint interface. The constructor has the view
 * model update its selected peripheral before the XAML loads, then Initialize takes the endpoint
 * interface from FentetiaGateway and subscribes to its events. A default endpoint change closes
 * the window, and a service exit reruns Initialize and rebinds the DataContext. OnClosed removes
 * both subscriptions.
 */
using GalviVia;
using ValvoLio.Resource;
using ValvoLio.ViewModel;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Threading;
using ValvoLio.APIManager;
using System.Windows.Media.Animation;

namespace ValvoLio
{
    public partial class OutputsWnd : Window
    {
        OutputsWndViewModel _viewModel = null;
        /// <summary>
        /// Taken from FentetiaGateway in Initialize and taken again after each service exit, so
        /// later SelectPeripheral calls go to the gateway's current instance.
        /// </summary>
        IGalviViaEndpointIntelligence _apiEndpoint = null;

        public OutputsWnd(OutputsWndViewModel viewModel)
        {
            this._viewModel = viewModel;
            this.DataContext = this._viewModel;
            // Runs before InitializeComponent, so the bound selection is already set when the XAML
            // loads.
            _viewModel.UpdateSelectedPeripheral();

            InitializeComponent();

            Initialize();
        }

        void Initialize()
        {
            _apiEndpoint = FentetiaGateway.Instance.DAXEndpoint;
            FentetiaGateway.Instance.DAXEvents.DefaultEndpointChanged += DAXEvents_EndpointChanged;

            // Removing before adding keeps one subscription, because Initialize also runs from
            // Instance_APIServiceExited.
            FentetiaGateway.Instance.APIServiceExited -= this.Instance_APIServiceExited;
            FentetiaGateway.Instance.APIServiceExited += this.Instance_APIServiceExited;
        }

        protected override void OnClosed(EventArgs e)
        {
            FentetiaGateway.Instance.DAXEvents.DefaultEndpointChanged -= DAXEvents_EndpointChanged;

            FentetiaGateway.Instance.APIServiceExited -= this.Instance_APIServiceExited;

            base.OnClosed(e);
        }

        void Instance_APIServiceExited()
        {
            Initialize();
            // The rebinding is posted to the dispatcher because DataContext belongs to the UI
            // thread. Setting null and then the same view model makes every binding read its
            // values again, after a 300 ms sleep on that thread.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                Thread.Sleep(300);
                this.DataContext = null;
                this.DataContext = _viewModel;
            }));
       }

        void DAXEvents_EndpointChanged(int endpointIndex)
        {
            // Any default endpoint change closes the window, whatever the index, with Close posted
            // to the dispatcher.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.Close();
            }));
        }

        private void gridTitleBar_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        private void btnModeSetting_Click(object sender, RoutedEventArgs e)
        {
            endpointPanel.Visibility = Visibility.Hidden;
            modelSetPanel.Visibility = Visibility.Visible;
        }

        private void btnBack_Click(object sender, RoutedEventArgs e)
        {
            modelSetPanel.Visibility = Visibility.Hidden;
            endpointPanel.Visibility = Visibility.Visible;

            _viewModel.SelectedEndpoint = null; 
        }

        private void TextBlock_MouseDown(object sender, MouseButtonEventArgs e)
        {
            btnBack_Click(null, null);
        }

        private void btnApply_Click(object sender, RoutedEventArgs e)
        {
            // Both a default endpoint and a peripheral must be chosen, or nothing is applied.
            // Unlike btnOK_Click, the window stays open.
            if (_viewModel.DefaultEndpoint == null || _viewModel.SelectedPeripheral == null)
                return;

            _viewModel.DefaultEndpoint.Peripheral = _viewModel.SelectedPeripheral;
            // The service is told the pair by their Index values, not by the view model objects.
            _apiEndpoint.SelectPeripheral(_viewModel.DefaultEndpoint.Index, _viewModel.SelectedPeripheral.Index);
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            if (_viewModel.DefaultEndpoint == null || _viewModel.SelectedPeripheral == null)
                return;

            _viewModel.DefaultEndpoint.Peripheral = _viewModel.SelectedPeripheral;
            _apiEndpoint.SelectPeripheral(_viewModel.DefaultEndpoint.Index, _viewModel.SelectedPeripheral.Index);

            this.Close();
        }

        /// <summary>
        /// Any left press selects the ListBoxItem around the grid. The press reaches the item's
        /// controls only when the element directly under the mouse is a Border named mask;
        /// otherwise it is marked handled.
        /// </summary>
        private void endpointItem_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Throws if the handler is attached to anything but a Grid.
            Grid itemGrid = (Grid)sender;

            var listBoxItem = itemGrid.TemplatedParent as ListBoxItem;
            if (listBoxItem == null) return;

            listBoxItem.IsSelected = true;

            var border = Mouse.DirectlyOver as Border;
            if(border != null && border.Name == "mask")
            {
                return;
            }
            e.Handled = true;
        }
    }
}
