using System;
using System.Runtime.InteropServices;

namespace GalviVia
{
    [ComVisible(true)]
    [Guid("F8087644-3078-4BD0-877A-FBDAF19F6560")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IGalviViaAdvanced
    {
        void RegisterCallback(IGalviViaEvent callback);

        void UnregisterCallback();
        /// <summary>
        /// Gets Visualization Data
        /// </summary>
        /// <param name="gain">gain array should point to 10 floats</param>
        /// <param name="excitation">excitation array should point to 10 floats</param>
        void GetVisualizationData(out float[] gain, out float[] excitation);

        void RegisterVisualizationCallback(IGalviViaVisualizationEvent callback);

        void UnregisterVisualizationCallback();

        int GetAPIProcessID();

        void SetClientActive(int clientProcessID);
    }

    [ComVisible(true)]
    [Guid("81042F98-ED3F-4210-832E-28BB56A98EEB")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IGalviViaEndpointIntelligence
    {
        int EndpointCount { get; }
        void GetEndpointData(int nIndex, out string friendlyName, out UInt32 formFactor,
                             out bool offloaded, out bool defaultDevice);

        int SelectedEndpoint { get; set; }

        int PeripheralCount { get; }
        void GetPeripheralData(int index, out string brand, out string model, out byte[] deviceBitmap);

        void SelectPeripheral(int endpointIndex, int periferalIndex);

        int GetSelectedPeripheral(int endpointIndex);

        void SelectPeripheral(int peripheralIndex);
    }

    [ComVisible(true)]
    [Guid("F8523452-A501-4A43-959C-25A9A30CA563")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IGalviViaEvent_Spatial
    {
        void OnSpatialAudioStatusChanged(int newValue);
    }

    [ComVisible(true)]
    [Guid("A2408C8E-3EF2-4D51-B09B-4E8FAD3CC6BA")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IGalviViaEvent
    {
        void OnFentetiaEnableChanged(bool newValue);

        void OnActiveProfileChanged(int newValue);

        void OnSurroundVirtualizerEnableChanged(int newValue);

        void OnDialogEnhancerEnableChanged(int newValue);

        void OnVolumeLevelerEnableChanged(int newValue);

        void OnBassEnhancerEnableChanged(int newValue);

        void OnGEQLevelsChanged(int[] newValue);

        void OnActiveEndpointChanged(int endpointIndex, bool add);

        void OnDefaultEndpointChanged(int endpointIndex);

        void OnDeviceModeChanged(int newValue);
    }

    [ComVisible(true)]
    [Guid("7A8BB09D-29A5-4235-B6D3-3C2A30A5F132")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IGalviViaManager2
    {
        /// <summary>
        /// Retrieves current maximum limit for equalizer bands in dB
        /// </summary>
        /// <returns>Maximum limit for equalizer bands values in dB</returns>
        int GetGEQMaximumRange();
    }

    [ComVisible(true)]
    [Guid("07A0A475-115A-46F7-A018-C7FFBBC87E7F")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IGalviViaManager
    {
        /// <summary>
        /// Initializes the DAP engine
        /// </summary>
        /// <param name="userName">OEM specific authentication string, needs to be created by developer</param>
        /// <returns>true on success, false otherwise</returns>
        bool Initialize([MarshalAs(UnmanagedType.BStr)] string userName);

        /// <summary>
        /// Enable of disable Fentetia Audio processing
        /// </summary>
        bool FentetiaEnable { set; get; }

        /// <summary>
        /// Set the active user experience profile
        ///  0: EXP_NOOFFECT -> changes to: Movie
        ///  1: EXP_GAME -> changes to: Game
        ///  2: EXP_MUSIC -> changes to: Music
        ///  3: EXP_MOVIE -> changes to: Movie
        ///  4: EXP_VOICE -> changes to: Voice
        ///  5: EXP_USER -> custom
        ///  6: EXP_AUTO -> changes to: ...
        /// </summary>
        int ActiveProfile { set; get; }

        /// <summary>
        /// Enable or disable Surround Virtualizer
        /// </summary>
        int SurroundVirtualizerEnable { set; get; }

        /// <summary>
        /// Enable of disable Dialog Enhancer
        /// </summary>
        int DialogEnhancerEnable { set; get; }

        /// <summary>
        /// Enable of disable Volume Leveler
        /// </summary>
        int VolumeLevelerEnable { set; get; }

        /// <summary>
        /// Enable of disable Bass Enhancer
        /// </summary>
        int BassEnhancerEnable { set; get; }

        /// <summary>
        /// Set the Graphic EQ parameters
        /// </summary>
        int[] GEQLevels { set; get; }

        /// <summary>
        /// Reset Graphic EQ parameters to default values
        /// </summary>
        void ResetGEQ();

        [return: MarshalAs(UnmanagedType.BStr)]
        string DAPVersion
        {
            get;
        }

        /// <summary>
        /// Device Mode numbers that allow endpoint specific configuration support
        /// </summary>
        int DeviceMode
        {
            get;
        }

        /// <summary>
        /// Returns the number of device modes, so a GUI can populate a list of available modes. 
        /// </summary>
        int DeviceModeCount
        {
            get;
        }

        [return: MarshalAs(UnmanagedType.BStr)]
        string GetDeviceModeName(int index);

        [return: MarshalAs(UnmanagedType.BStr)]
        string GetDeviceModeIcon(int index);

        /// <summary>
        /// Reterieves operator information
        /// </summary>
        [return: MarshalAs(UnmanagedType.BStr)]
        string OperatorInfo
        {
            get;
        }

        /// <summary>
        /// Retrieves enabled DAX processing blocks as a mask
        /// </summary>
        /// <param name="MediaIntelligenceEnabled">value MEDIA_INTELLIGENCE_CAP from public DAX part</param>
        /// <param name="VolumeLevelerEnabled">value MEDIA_INTELLIGENCE_CAP from public DAX part</param>
        /// <param name="DialogEnchancerEnabled">value DIALOG_ENHANCER_CAP from public DAX part</param>
        /// <param name="VirtualBassEnabled">value VIRTUAL_BASS_CAP from public DAX part</param>
        /// <param name="BassEnchancerEnabled">value BASS_ENHANCER_CAP from public DAX part</param>
        /// <param name="SpeakerVirtualizerEnabled">value SPEAKER_VIRTUALIZER_CAP from public DAX part</param>
        /// <param name="HeadphoneVirtualizerEnabled">value HEADPHONE_VIRTUALIZER_CAP from public DAX part</param>
        /// <param name="GEQEnabled">value GEQ_CAP from public DAX part</param>
        /// <param name="IEQEnabled">value IEQ_CAP from public DAX part</param>
        /// <param name="AudioOptimizerEnabled">value AUDIO_OPTIMIZER_CAP from public DAX part</param>
        /// <param name="AudioRegulatorEnabled">value AUDIO_REGULATOR_CAP from public DAX part</param>
        /// <param name="SurroundDecoderEnabled">value SURROUND_DECODER_CAP from public DAX part</param>
        /// <param name="VolumeMaximizerEnabled">value VOLUME_MAXIMIZER_CAP from public DAX part</param>
        void GetSystemCapabilities(
              out Int16 MediaIntelligenceEnabled,
              out Int16 VolumeLevelerEnabled,
              out Int16 DialogEnchancerEnabled,
              out Int16 VirtualBassEnabled,
              out Int16 BassEnchancerEnabled,
              out Int16 SpeakerVirtualizerEnabled,
              out Int16 HeadphoneVirtualizerEnabled,
              out Int16 GEQEnabled,
              out Int16 IEQEnabled,
              out Int16 AudioOptimizerEnabled,
              out Int16 AudioRegulatorEnabled,
              out Int16 SurroundDecoderEnabled,
              out Int16 VolumeMaximizerEnabled);
    }

    [ComVisible(true)]
    [Guid("90D31B57-F3CA-4223-9DBC-26C61FF64726")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IGalviViaVisualizationEvent
    {
    }

    [ComVisible(true)]
    [Guid("2580F94F-262F-40F9-B33F-98752F172F12")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IGalviViaAdvanced_Spatial
    {
        bool IsSpatialAudioSupported();

        /// <summary>
        /// 0: no spatial sound, 1: a system spatial-sound format is on,
        /// 2: spatial sound with its own object audio is on
        /// </summary>
        int GetSpatialAudioStatus();

        void RegisterSpatialCallback(IGalviViaEvent_Spatial callback);
    }
}
