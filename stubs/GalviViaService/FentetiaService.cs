/*
 * Stand-in for the audio service's COM server (Constant.ClassId). It is not the service: it keeps
 * the values the control panel reads and writes in memory, calls the registered callbacks when a
 * value changes, and throws NotImplementedException for the members the panel never calls.
 * Plug it in by setting VALVOLIO_API_SERVER to "GalviViaService.FentetiaService, GalviViaService".
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using GalviVia;

namespace GalviViaService
{
    public class FentetiaService : IGalviViaManager, IGalviViaManager2, IGalviViaAdvanced, IGalviViaAdvanced_Spatial,
        IGalviViaEndpointIntelligence, IGalviViaDataTrackInterface
    {
        private static readonly string[] EndpointNames = { "Speakers", "Headphones" };
        private static readonly uint[] EndpointFormFactors = { 1, 3 };
        private static readonly string[,] Peripherals = { { "Brand A", "Studio Headphones" }, { "Brand B", "Sport Earbuds" } };

        private readonly object _lock = new object();
        private readonly int[] _selectedPeripherals = { -1, -1 };
        private IGalviViaEvent _callback;
        private IGalviViaEvent_Spatial _spatialCallback;
        private bool _fentetiaEnable = true;
        private int _activeProfile = 3;
        private int _surroundVirtualizer, _dialogEnhancer, _volumeLeveler, _bassEnhancer;
        private int[] _geqLevels = new int[20];
        private int _defaultEndpoint;
        private int _trackState = -1;

        /// <summary>Each tracking call made while tracking is not off (state 0).</summary>
        public List<string> TrackedFeatures { get; } = new List<string>();

        #region IGalviViaManager

        public bool Initialize(string userName)
        {
            throw new NotImplementedException();
        }

        public bool FentetiaEnable
        {
            get { return _fentetiaEnable; }
            set
            {
                if (_fentetiaEnable == value) return;
                _fentetiaEnable = value;
                _callback?.OnFentetiaEnableChanged(value);
            }
        }

        public int ActiveProfile
        {
            get { return _activeProfile; }
            set { if (Change(ref _activeProfile, value)) _callback?.OnActiveProfileChanged(value); }
        }

        public int SurroundVirtualizerEnable
        {
            get { return _surroundVirtualizer; }
            set { if (Change(ref _surroundVirtualizer, value)) _callback?.OnSurroundVirtualizerEnableChanged(value); }
        }

        public int DialogEnhancerEnable
        {
            get { return _dialogEnhancer; }
            set { if (Change(ref _dialogEnhancer, value)) _callback?.OnDialogEnhancerEnableChanged(value); }
        }

        public int VolumeLevelerEnable
        {
            get { return _volumeLeveler; }
            set { if (Change(ref _volumeLeveler, value)) _callback?.OnVolumeLevelerEnableChanged(value); }
        }

        public int BassEnhancerEnable
        {
            get { return _bassEnhancer; }
            set { if (Change(ref _bassEnhancer, value)) _callback?.OnBassEnhancerEnableChanged(value); }
        }

        public int[] GEQLevels
        {
            get { lock (_lock) return (int[])_geqLevels.Clone(); }
            set
            {
                int[] levels = (int[])value.Clone();
                lock (_lock) _geqLevels = levels;
                _callback?.OnGEQLevelsChanged((int[])levels.Clone());
            }
        }

        public void ResetGEQ()
        {
            GEQLevels = new int[20];
        }

        public string DAPVersion
        {
            get { return "Stand-in 1.0"; }
        }

        public int DeviceMode
        {
            get { throw new NotImplementedException(); }
        }

        public int DeviceModeCount
        {
            get { throw new NotImplementedException(); }
        }

        public string GetDeviceModeName(int index)
        {
            throw new NotImplementedException();
        }

        public string GetDeviceModeIcon(int index)
        {
            throw new NotImplementedException();
        }

        public string OperatorInfo
        {
            get { throw new NotImplementedException(); }
        }

        public void GetSystemCapabilities(out short MediaIntelligenceEnabled, out short VolumeLevelerEnabled,
            out short DialogEnchancerEnabled, out short VirtualBassEnabled, out short BassEnchancerEnabled,
            out short SpeakerVirtualizerEnabled, out short HeadphoneVirtualizerEnabled, out short GEQEnabled,
            out short IEQEnabled, out short AudioOptimizerEnabled, out short AudioRegulatorEnabled,
            out short SurroundDecoderEnabled, out short VolumeMaximizerEnabled)
        {
            MediaIntelligenceEnabled = VolumeLevelerEnabled = DialogEnchancerEnabled = VirtualBassEnabled = 1;
            BassEnchancerEnabled = SpeakerVirtualizerEnabled = HeadphoneVirtualizerEnabled = GEQEnabled = 1;
            IEQEnabled = AudioOptimizerEnabled = AudioRegulatorEnabled = SurroundDecoderEnabled = 1;
            VolumeMaximizerEnabled = 1;
        }

        #endregion

        #region IGalviViaManager2

        public int GetGEQMaximumRange()
        {
            return 192;
        }

        #endregion

        #region IGalviViaAdvanced

        public void RegisterCallback(IGalviViaEvent callback)
        {
            _callback = callback;
        }

        public void UnregisterCallback()
        {
            _callback = null;
        }

        public void GetVisualizationData(out float[] gain, out float[] excitation)
        {
            throw new NotImplementedException();
        }

        public void RegisterVisualizationCallback(IGalviViaVisualizationEvent callback)
        {
            throw new NotImplementedException();
        }

        public void UnregisterVisualizationCallback()
        {
            throw new NotImplementedException();
        }

        public int GetAPIProcessID()
        {
            return Process.GetCurrentProcess().Id;
        }

        public void SetClientActive(int clientProcessID)
        {
            throw new NotImplementedException();
        }

        #endregion

        #region IGalviViaAdvanced_Spatial

        public bool IsSpatialAudioSupported()
        {
            return true;
        }

        public int GetSpatialAudioStatus()
        {
            return 0;
        }

        public void RegisterSpatialCallback(IGalviViaEvent_Spatial callback)
        {
            _spatialCallback = callback;
        }

        #endregion

        #region IGalviViaEndpointIntelligence

        public int EndpointCount
        {
            get { return EndpointNames.Length; }
        }

        public void GetEndpointData(int nIndex, out string friendlyName, out uint formFactor, out bool offloaded,
            out bool defaultDevice)
        {
            friendlyName = EndpointNames[nIndex];
            formFactor = EndpointFormFactors[nIndex];
            offloaded = false;
            defaultDevice = nIndex == _defaultEndpoint;
        }

        public int SelectedEndpoint
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public int PeripheralCount
        {
            get { return Peripherals.GetLength(0); }
        }

        public void GetPeripheralData(int index, out string brand, out string model, out byte[] deviceBitmap)
        {
            brand = Peripherals[index, 0];
            model = Peripherals[index, 1];
            deviceBitmap = new byte[0];
        }

        public void SelectPeripheral(int endpointIndex, int periferalIndex)
        {
            _selectedPeripherals[endpointIndex] = periferalIndex;
        }

        public int GetSelectedPeripheral(int endpointIndex)
        {
            return _selectedPeripherals[endpointIndex];
        }

        public void SelectPeripheral(int peripheralIndex)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Stands for the system switching its output: marks the endpoint default and reports it.
        /// </summary>
        public void SetDefaultEndpoint(int endpointIndex)
        {
            if (Change(ref _defaultEndpoint, endpointIndex)) _callback?.OnDefaultEndpointChanged(endpointIndex);
        }

        #endregion

        #region IGalviViaDataTrackInterface

        public void TrackFeatureChange(string featureName)
        {
            Track(featureName);
        }

        public void TrackFeatureTime(string featureGroup, string featureName)
        {
            Track(featureGroup + ": " + featureName);
        }

        public void TrackFeatureTimeStop(string featureGroup)
        {
            Track(featureGroup + ": stop");
        }

        public int GetTrackState()
        {
            return _trackState;
        }

        public void SetTrackState(int state)
        {
            _trackState = state;
        }

        #endregion

        private void Track(string entry)
        {
            if (_trackState != 0)
                lock (TrackedFeatures) TrackedFeatures.Add(entry);
        }

        private static bool Change(ref int field, int value)
        {
            if (field == value) return false;
            field = value;
            return true;
        }
    }
}
