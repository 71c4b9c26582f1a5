/*
 * The output devices window's data: the service's endpoints, the headphone models it knows and
 * the model chosen for the default endpoint. The endpoints are read again whenever the service
 * reports an endpoint change.
 */
using System.Collections.Generic;
using System.Linq;
using ValvoLio.APIManager;

namespace ValvoLio.ViewModel
{
    public class OutputsWndViewModel : BindableBase
    {
        private EndpointItem _selectedEndpoint;
        private PeripheralItem _selectedPeripheral;

        /// <summary>
        /// Connect runs here and again on every APIServiceExited event, rereading peripherals and
        /// endpoints and subscribing to the endpoint events anew.
        /// </summary>
        public OutputsWndViewModel()
        {
            Connect();
            FentetiaGateway.Instance.APIServiceExited += Connect;
        }

        public class EndpointItem : BindableBase
        {
            private PeripheralItem _peripheral;

            public int Index { get; set; }
            public string Name { get; set; }
            public EndpointFormFactor FormFactor { get; set; }
            public bool IsDefault { get; set; }

            /// <summary>
            /// Raises its own change, so a view bound to this item shows the new model when
            /// UpdateSelectedPeripheral assigns it, without rebuilding the endpoint list.
            /// </summary>
            public PeripheralItem Peripheral
            {
                get { return _peripheral; }
                set
                {
                    _peripheral = value;
                    OnPropertyChanged(() => Peripheral);
                }
            }
        }

        public class PeripheralItem
        {
            public int Index { get; set; }
            public string Brand { get; set; }
            public string Model { get; set; }
            public byte[] Bitmap { get; set; }
        }

        public List<EndpointItem> Endpoints { get; private set; }

        /// <summary>
        /// Searched in Endpoints on every read, so it raises no change itself; ReadEndpoints
        /// announces it after replacing the list. Null when no endpoint reports itself as default.
        /// </summary>
        public EndpointItem DefaultEndpoint
        {
            get { return Endpoints.FirstOrDefault(t => t.IsDefault); }
        }

        public EndpointItem SelectedEndpoint
        {
            get { return _selectedEndpoint; }
            set
            {
                _selectedEndpoint = value;
                OnPropertyChanged(() => SelectedEndpoint);
            }
        }

        public List<PeripheralItem> Peripherals { get; private set; }

        public PeripheralItem SelectedPeripheral
        {
            get { return _selectedPeripheral; }
            set
            {
                _selectedPeripheral = value;
                OnPropertyChanged(() => SelectedPeripheral);
            }
        }

        /// <summary>
        /// False when there is no default endpoint; true only for the Headphones and Headset form
        /// factors, and any other form factor gives false.
        /// </summary>
        public bool IsHeadphonePlugin
        {
            get
            {
                EndpointItem endpoint = DefaultEndpoint;
                return endpoint != null && (endpoint.FormFactor == EndpointFormFactor.Headphones
                                            || endpoint.FormFactor == EndpointFormFactor.Headset);
            }
        }

        /// <summary>
        /// Asks the service which peripheral it holds for the default endpoint's index and puts the
        /// same PeripheralItem in both SelectedPeripheral and that endpoint's Peripheral. An index
        /// outside 0 to PeripheralCount - 1 gives null in both. Does nothing when there is no
        /// default endpoint. ReadEndpoints never sets SelectedPeripheral, so this must be called to
        /// show the choice.
        /// </summary>
        public void UpdateSelectedPeripheral()
        {
            EndpointItem endpoint = DefaultEndpoint;
            if (endpoint == null) return;

            SelectedPeripheral = FindPeripheral(FentetiaGateway.Instance.DAXEndpoint.GetSelectedPeripheral(endpoint.Index));
            endpoint.Peripheral = SelectedPeripheral;
        }

        /// <summary>
        /// Peripherals must be filled before ReadEndpoints runs, because each endpoint looks up its
        /// model through FindPeripheral. On the first call the list would otherwise still be null.
        /// </summary>
        private void Connect()
        {
            var api = FentetiaGateway.Instance.DAXEndpoint;
            var peripherals = new List<PeripheralItem>();
            for (int i = 0; i < api.PeripheralCount; i++)
            {
                string brand, model;
                byte[] bitmap;
                api.GetPeripheralData(i, out brand, out model, out bitmap);
                // Index is the service's peripheral number i, the key that FindPeripheral matches
                // GetSelectedPeripheral's answer against.
                peripherals.Add(new PeripheralItem { Index = i, Brand = brand, Model = model, Bitmap = bitmap });
            }
            Peripherals = peripherals;
            OnPropertyChanged(() => Peripherals);

            FentetiaGateway.Instance.DAXEvents.DefaultEndpointChanged += index => ReadEndpoints();
            FentetiaGateway.Instance.DAXEvents.ActiveEndpointChanged += (index, add) => ReadEndpoints();
            ReadEndpoints();
        }

        private void ReadEndpoints()
        {
            var api = FentetiaGateway.Instance.DAXEndpoint;
            var endpoints = new List<EndpointItem>();
            for (int i = 0; i < api.EndpointCount; i++)
            {
                string name;
                uint formFactor;
                bool offloaded, isDefault;
                api.GetEndpointData(i, out name, out formFactor, out offloaded, out isDefault);
                endpoints.Add(new EndpointItem
                {
                    Index = i,
                    Name = name,
                    FormFactor = (EndpointFormFactor)formFactor,
                    IsDefault = isDefault,
                    Peripheral = FindPeripheral(api.GetSelectedPeripheral(i))
                });
            }
            // The list is replaced, not changed in place, so bindings pick it up from the
            // Endpoints notice. The two computed properties that derive from it are announced as
            // well.
            Endpoints = endpoints;
            OnPropertyChanged(() => Endpoints);
            OnPropertyChanged(() => DefaultEndpoint);
            OnPropertyChanged(() => IsHeadphonePlugin);
        }

        /// <summary>
        /// Because Index equals the position in Peripherals, this finds at most one item. It gives
        /// null for an index that is out of range.
        /// </summary>
        private PeripheralItem FindPeripheral(int index)
        {
            return Peripherals.FirstOrDefault(t => t.Index == index);
        }
    }
}
