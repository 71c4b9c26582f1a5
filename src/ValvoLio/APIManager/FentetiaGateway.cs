/*
 * The program's one connection to the audio service. The service object is the COM class
 * Constant.ClassId, or the type named by the VALVOLIO_API_SERVER setting; its interfaces, the
 * callback object and the capability flags are read once per connection. When the service process
 * exits, the gateway connects again and raises APIServiceExited. If nothing can be created, the
 * interface members stay null.
 */
using System;
using System.Diagnostics;
using System.Threading;
using GalviVia;

namespace ValvoLio.APIManager
{
    public class FentetiaGateway
    {
        private const string ApiServerSetting = "VALVOLIO_API_SERVER";
        private static readonly object InstanceLock = new object();
        private static FentetiaGateway _instance;
        private IGalviViaDataTrackInterface _dataTrack;

        public static FentetiaGateway Instance
        {
            get
            {
                lock (InstanceLock)
                {
                    if (_instance == null)
                    {
                        _instance = new FentetiaGateway();
                        _instance.Connect();
                    }
                    return _instance;
                }
            }
        }

        public event Action APIServiceExited;

        public IGalviViaManager DAXMgr { get; private set; }
        public IGalviViaManager2 DAXMgr2 { get; private set; }
        public IGalviViaAdvanced DAXAdvanced { get; private set; }
        public IGalviViaAdvanced_Spatial DAXAdvanced_Spatial { get; private set; }
        public IGalviViaEndpointIntelligence DAXEndpoint { get; private set; }
        public FentetiaEvents DAXEvents { get; private set; }

        public bool VLCapEnabled { get; private set; }
        public bool DECapEnabled { get; private set; }
        public bool VBCapEnabled { get; private set; }
        public bool SVSpeakerCapEnabled { get; private set; }
        public bool SVHeadphoneCapEnabled { get; private set; }
        public bool MICapEnabled { get; private set; }
        public bool IsDSPVersion { get; private set; }

        public static int GetTrackState()
        {
            return Instance._dataTrack.GetTrackState();
        }

        public static void SetTrackState(int state)
        {
            Instance._dataTrack.SetTrackState(state);
        }

        public static void TrackFeatureChange(string featureName)
        {
            Instance._dataTrack.TrackFeatureChange(featureName);
        }

        public static void TrackFeatureTime(string featureGroup, string featureName)
        {
            Instance._dataTrack.TrackFeatureTime(featureGroup, featureName);
        }

        public static void TrackFeatureTimeStop(string featureGroup)
        {
            Instance._dataTrack.TrackFeatureTimeStop(featureGroup);
        }

        /// <summary>
        /// Creates the service object, registers a new callback object with it, reads the
        /// capabilities and starts watching the service process. False when the service does not
        /// answer.
        /// </summary>
        private bool Connect()
        {
            DAXEvents = new FentetiaEvents();
            try
            {
                object server = CreateServer();
                DAXMgr = server as IGalviViaManager;
                DAXMgr2 = server as IGalviViaManager2;
                DAXAdvanced = server as IGalviViaAdvanced;
                DAXAdvanced_Spatial = server as IGalviViaAdvanced_Spatial;
                DAXEndpoint = server as IGalviViaEndpointIntelligence;
                _dataTrack = server as IGalviViaDataTrackInterface;

                DAXAdvanced.RegisterCallback(DAXEvents);
                DAXAdvanced_Spatial.RegisterSpatialCallback(DAXEvents);

                short mi, vl, de, vb, be, svSpeaker, svHeadphone, geq, ieq, ao, ar, sd, vm;
                DAXMgr.GetSystemCapabilities(out mi, out vl, out de, out vb, out be, out svSpeaker, out svHeadphone,
                    out geq, out ieq, out ao, out ar, out sd, out vm);
                MICapEnabled = mi != 0;
                VLCapEnabled = vl != 0;
                DECapEnabled = de != 0;
                VBCapEnabled = vb != 0;
                SVSpeakerCapEnabled = svSpeaker != 0;
                SVHeadphoneCapEnabled = svHeadphone != 0;
                IsDSPVersion = DAXMgr.DAPVersion.Contains("DSP");
            }
            catch (Exception)
            {
                return false;
            }

            try
            {
                Process service = Process.GetProcessById(DAXAdvanced.GetAPIProcessID());
                service.EnableRaisingEvents = true;
                service.Exited += Service_Exited;
            }
            catch (Exception)
            {
                // The service answers but its process cannot be watched: no reconnecting.
            }
            return true;
        }

        private static object CreateServer()
        {
            string typeName = Environment.GetEnvironmentVariable(ApiServerSetting);
            Type type = string.IsNullOrEmpty(typeName)
                ? Type.GetTypeFromCLSID(new Guid(Constant.ClassId), true)
                : Type.GetType(typeName, true);
            return Activator.CreateInstance(type);
        }

        private void Service_Exited(object sender, EventArgs e)
        {
            while (!Connect())
            {
                Thread.Sleep(1000);
            }
            APIServiceExited?.Invoke();
        }
    }
}
