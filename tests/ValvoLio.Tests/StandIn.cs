using System;
using GalviViaService;
using ValvoLio.APIManager;
using Xunit;

// The tests share one gateway and one stand-in service, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ValvoLio.Tests
{
    /// <summary>
    /// Plugs the stand-in service into the gateway through the VALVOLIO_API_SERVER setting, as the
    /// program is started with it, and hands it to the tests.
    /// </summary>
    internal static class StandIn
    {
        public static FentetiaService Service
        {
            get
            {
                Environment.SetEnvironmentVariable("VALVOLIO_API_SERVER", "GalviViaService.FentetiaService, GalviViaService");
                return (FentetiaService)FentetiaGateway.Instance.DAXMgr;
            }
        }
    }
}
