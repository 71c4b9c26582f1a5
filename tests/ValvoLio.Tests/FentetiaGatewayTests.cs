/*
 * Drives FentetiaGateway against the service object from StandIn.Service. It checks that writes
 * through DAXMgr come back as DAXEvents events and that tracking calls reach the service's
 * TrackedFeatures. The handlers are removed in finally blocks, so a failed assertion leaves none
 * behind for later tests on the shared gateway.
 */
using System.Linq;
using ValvoLio.APIManager;
using Xunit;

namespace ValvoLio.Tests
{
    public class FentetiaGatewayTests
    {
        [Fact]
        public void LevelsWrittenThroughTheManagerReachGEQLevelsChanged()
        {
            Assert.NotNull(StandIn.Service);
            int[] received = null;
            System.Action<int[]> handler = levels => received = levels;
            FentetiaGateway.Instance.DAXEvents.GEQLevelsChanged += handler;
            try
            {
                // Twenty levels: Range(-10, 20) gives -10 to 9, and times 8 that is -80 to 72 in
                // steps of 8.
                int[] written = Enumerable.Range(-10, 20).Select(t => t * 8).ToArray();
                FentetiaGateway.Instance.DAXMgr.GEQLevels = written;

                // Assert.Equal compares the arrays item by item, so a copy of the written array
                // passes as well.
                Assert.Equal(written, received);
            }
            finally
            {
                FentetiaGateway.Instance.DAXEvents.GEQLevelsChanged -= handler;
            }
        }

        [Fact]
        public void FentetiaEnableChangeReachesFentetiaEnableChanged()
        {
            var service = StandIn.Service;
            // Starting from true makes writing false a real change, since the service raises no
            // event when the value stays the same.
            service.FentetiaEnable = true;
            bool? received = null;
            System.Action<bool> handler = enable => received = enable;
            FentetiaGateway.Instance.DAXEvents.FentetiaEnableChanged += handler;
            try
            {
                FentetiaGateway.Instance.DAXMgr.FentetiaEnable = false;

                Assert.False(received);
            }
            finally
            {
                FentetiaGateway.Instance.DAXEvents.FentetiaEnableChanged -= handler;
                service.FentetiaEnable = true;
            }
        }

        [Fact]
        public void TrackingStateIsKeptAndTrackingCallsGoThrough()
        {
            var service = StandIn.Service;

            // The service drops tracking calls only at state 0, so state 1 lets all three through.
            FentetiaGateway.SetTrackState(1);
            Assert.Equal(1, FentetiaGateway.GetTrackState());
            FentetiaGateway.TrackFeatureChange("UI.WndMode.ChangedTo.Widget");
            FentetiaGateway.TrackFeatureTime("UI.WndMode", "UI.WndMode.Widget");
            FentetiaGateway.TrackFeatureTimeStop("UI.WndMode");
            // Only the last three entries are compared, because TrackedFeatures also keeps entries
            // from earlier tracking calls.
            Assert.Equal(new[] { "UI.WndMode.ChangedTo.Widget", "UI.WndMode: UI.WndMode.Widget", "UI.WndMode: stop" },
                service.TrackedFeatures.Skip(service.TrackedFeatures.Count - 3));
        }
    }
}
