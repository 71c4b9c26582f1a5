/*
 * Changes the service's default endpoint and peripheral choice through StandIn.Service and reads
 * the result back from OutputsWndViewModel. Each test sets the default endpoint back to 0 at its
 * end, since both tests use the same service.
 */
using System.Collections.Generic;
using ValvoLio.ViewModel;
using Xunit;

namespace ValvoLio.Tests
{
    public class OutputsWndViewModelTests
    {
        [Fact]
        public void SwitchingTheDefaultToHeadphonesFlipsIsHeadphonePlugin()
        {
            var service = StandIn.Service;
            // Endpoint 0 is Speakers with form factor 1, so the headphone flag starts false.
            service.SetDefaultEndpoint(0);
            var viewModel = new OutputsWndViewModel();
            Assert.Equal("Speakers", viewModel.DefaultEndpoint.Name);
            Assert.False(viewModel.IsHeadphonePlugin);

            var changed = new List<string>();
            viewModel.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);
            // The change reaches the view model through DefaultEndpointChanged, which rereads the
            // endpoints. Endpoint 1's form factor 3 becomes Headphones.
            service.SetDefaultEndpoint(1);

            Assert.Contains("IsHeadphonePlugin", changed);
            Assert.True(viewModel.IsHeadphonePlugin);
            Assert.Equal(EndpointFormFactor.Headphones, viewModel.DefaultEndpoint.FormFactor);
            service.SetDefaultEndpoint(0);
        }

        [Fact]
        public void UpdateSelectedPeripheralShowsTheModelChosenForTheDefaultEndpoint()
        {
            var service = StandIn.Service;
            service.SetDefaultEndpoint(1);
            var viewModel = new OutputsWndViewModel();

            // Choosing model 1 for endpoint 1 raises no event, so UpdateSelectedPeripheral has to
            // be called to show it.
            service.SelectPeripheral(1, 1);
            viewModel.UpdateSelectedPeripheral();

            Assert.Equal(1, viewModel.SelectedPeripheral.Index);
            Assert.Same(viewModel.SelectedPeripheral, viewModel.DefaultEndpoint.Peripheral);
            service.SetDefaultEndpoint(0);
        }
    }
}
