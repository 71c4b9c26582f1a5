using System;
using System.Runtime.InteropServices;

namespace GalviVia
{
    [ComVisible(true)]
    [Guid("E486A7EF-7289-4779-9CAE-91097FF6D676")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IGalviViaLowLevel
    {
        #region Parametric Equalizer (IEQ), Graphic Equalizer (GEQ), Audio Optimizer, Audio Regulator
        /// <summary>
        /// Calibration Boost Gain in decibels (dB)
        /// </summary>
        int CalibrationBoost { set; get; }

        /// <summary>
        /// Volume Maximizer Gain in dB (controls the boost multiplier prior to limiting)
        /// </summary>
        int VolmaxBoost { get; set; }

        /// <summary>
        /// Volume Modeler boost gain in dB
        /// </summary>
        int VolumeModelerCalibration { set; get; }

        /// <summary>
        /// The Target Value, in dB, that the Leveler should normalize its 
        /// output loudness to, based on the corresponding Target Type.
        /// </summary>
        int VolumeLevelerOutTarget { set; get; }

        /// <summary>
        /// The Target Value, in dB, of the expected input loudness level for the active signal
        /// </summary>
        int VolumeLevelerInTarget { set; get; }

        /// <summary>
        /// Volume Modeler enable (0 = off, 1 = on)
        /// </summary>
        int VolumeModelerEnable { set; get; }

        /// <summary>
        /// Intelligent EQ (IEQ) enable (0 = off, 1 = on)
        /// </summary>
        int IeqEnable { set; get; }

        /// <summary>
        /// Volume Leveler enable (0 = off, 1 = on)
        /// </summary>
        int VolumeLevelerEnableLowLevel { set; get; }

        /// <summary>
        /// Volume Leveler Amount (0 = no adjustment, 10 = full adjustment)
        /// </summary>
        int VolumeLevelerAmount { set; get; }

        /// <summary>
        /// Intelligent Equalizer amount (0 = no IEQ, 10 = full IEQ processing)
        /// </summary>
        int IeqAmount { set; get; }
        #endregion

        #region Virtual Bass, Bass Enhancer, Bass Extraction
        /// <summary>
        /// Bass Enhancer enable (0 = off, 1 = on)
        /// </summary>
        int BassEnhancerEnableLowLevel { set; get; }

        /// <summary>
        /// Bass Enhancer Boost Gain in dB
        /// </summary>
        int BassEnhancerBoost { set; get; }

        /// <summary>
        /// Bass Enhancer Cutoff Frequency in Hz
        /// </summary>
        UInt32 BassEnhancerCutoffFrequency { set; get; }

        /// <summary>
        /// Bass Enhancer Width 
        /// </summary>
        int BassEnhancerWidth { set; get; }
        #endregion

        #region Audio Optimizer, Graphic EQ, Audio Regulator

        /// <summary>
        /// Audio Optimizer enable (0 = off, 1 = on)
        /// </summary>
        int AudioOptimizerEnable { set; get; }

        /// <summary>
        /// Graphic Equalizer enable (0 = off, 1 = on)
        /// </summary>
        int GraphicEqualizerEnable { set; get; }

        /// <summary>
        /// Audio Regulator enable (bitfield: bit 1 = general, bit 2 = dynamic)
        /// </summary>
        int RegulatorEnable { set; get; }

        /// <summary>
        /// Is speaker distortion allowed (0 = no, 1 = yes)
        /// </summary>
        int RegulatorSpeakerDistortionEnable { set; get; }

        /// <summary>
        /// Relaxation Amount (0, 10)
        /// </summary>
        int RegulatorRelaxationAmount { set; get; }

        /// <summary>
        /// Timbre Preservation Amount (0, 10)
        /// </summary>
        int RegulatorTimbrePreservation { set; get; }

        /// <summary>
        /// Regulator Overdrive
        /// </summary>
        int RegulatorOverdrive { set; get; }

        #endregion

        #region Speaker Virtualizer, Headphone Virtualizer


        /// <summary>
        /// Virtualizer enable
        /// </summary>
        int VirtualizerEnable { set; get; }

        /// <summary>
        /// Virtualizer headphone reverb gain.
        /// </summary>
        int VirtualizerHeadphoneReverbGain { set; get; }

        /// <summary>
        /// Virtualizer speaker angle 
        /// </summary>
        UInt32 VirtualizerSpeakerAngle { set; get; }

        /// <summary>
        /// virtualizer start frequency in Hz
        /// </summary>
        UInt32 VirtualizerSpeakerStartFreq { set; get; }

        #endregion

        #region Media Intelligence
        /// <summary>
        /// Media Intelligent EQ will overwrite other settings if ON
        /// </summary>
        int Mi2ieqSteeringEnable { set; get; }

        /// <summary>
        /// Media Intelligent Loudness Leveler will override settings if ON
        /// </summary>
        int Mi2dvLevelerSteeringEnable { set; get; }

        /// <summary>
        /// Media Intelligent Dialog Enhancer will overwrite other settings if ON
        /// </summary>
        int Mi2dialogEnhancerSteeringEnable { set; get; }

        /// <summary>
        /// Media Intelligent Surround Compressor will override other settings if ON
        /// </summary>
        int Mi2surroundCompressorSteeringEnable { set; get; }
        #endregion

        #region Surround Decoder
        /// <summary>
        /// Surround Decoder Enable (off=0, on=1)
        /// </summary>
        int SurroundDecoderEnable { set; get; }

        /// <summary>
        /// Surround Decoder Boost (in decibels)
        /// </summary>
        int SurroundBoost { set; get; }

        #endregion

        #region De-Ducking

        /// <summary>
        /// De-Ducking status (on/off)
        /// </summary>
        int DeDucking { set; get; }

        /// <summary>
        /// De-Ducking Amount
        /// </summary>
        int DeAmount { set; get; }

        /// <summary>
        /// De-Ducking Enable (on/off)
        /// </summary>
        int DeEnable { get; set; }

        #endregion

        #region Helper methods

        /// <summary>
        /// Sets all IEQ Filter Bands
        /// </summary>
        /// <param name="centers">10 frequency values in Hz</param>
        /// <param name="targets">10 values corresponding to desired target curve values in dB</param>
        void SetIeqBands(
            [In,
            MarshalAs(UnmanagedType.LPArray, SizeConst = 10),
            ComAliasName("GalviVia.Freq13")] UInt32[] centers,
            [In,
            MarshalAs(UnmanagedType.LPArray, SizeConst = 10),
            ComAliasName("GalviVia.Freq13")] System.Int32[] targets);

        void GetIeqBands(
            [Out,
            MarshalAs(UnmanagedType.LPArray, SizeConst = 10),
            ComAliasName("GalviVia.Freq13")] out UInt32[] centers,
            [Out,
            MarshalAs(UnmanagedType.LPArray, SizeConst = 10),
            ComAliasName("GalviVia.Freq13")] out System.Int32[] targets);

        /// <summary>
        /// Sets all GEQ bands
        /// </summary>
        /// <param name="centers">Frequency for each filter band in Hz</param>
        /// <param name="Gains">gain values corresponding to each filter band</param>
        void SetGraphicEqualizerBands(
            [In,
            MarshalAs(UnmanagedType.LPArray, SizeConst = 20),
            ComAliasName("GalviVia.Freq23")] UInt32[] centers,
            [In,
            MarshalAs(UnmanagedType.LPArray, SizeConst = 20),
            ComAliasName("GalviVia.Freq23")] Int32[] Gains);

        void GetGraphicEqualizerBands(
            [Out,
            MarshalAs(UnmanagedType.LPArray, SizeConst = 20),
            ComAliasName("GalviVia.Freq23")] out UInt32[] centers,
            [Out,
            MarshalAs(UnmanagedType.LPArray, SizeConst = 20),
            ComAliasName("GalviVia.Freq23")] out Int32[] Gains);

        void SetAudioOptimizerBands(
            [In,
            MarshalAs(UnmanagedType.LPArray, SizeConst = 8),
            ComAliasName("GalviVia.Freq08")] UInt32[] freq,
            [In,
            MarshalAs(UnmanagedType.LPArray, SizeConst = 8),
            ComAliasName("GalviVia.Freq08")] Int32[] gains0,
            [In,
            MarshalAs(UnmanagedType.LPArray, SizeConst = 8),
            ComAliasName("GalviVia.Freq08")] Int32[] gains1,
            [In,
            MarshalAs(UnmanagedType.LPArray, SizeConst = 8),
            ComAliasName("GalviVia.Freq08")] Int32[] gains2,
            [In,
            MarshalAs(UnmanagedType.LPArray, SizeConst = 8),
            ComAliasName("GalviVia.Freq08")] Int32[] gains3,
            [In,
            MarshalAs(UnmanagedType.LPArray, SizeConst = 8),
            ComAliasName("GalviVia.Freq08")] Int32[] gains4,
            [In,
            MarshalAs(UnmanagedType.LPArray, SizeConst = 8),
            ComAliasName("GalviVia.Freq08")] Int32[] gains5,
            [In,
            MarshalAs(UnmanagedType.LPArray, SizeConst = 8),
            ComAliasName("GalviVia.Freq08")] Int32[] gains6,
            [In,
            MarshalAs(UnmanagedType.LPArray, SizeConst = 8),
            ComAliasName("GalviVia.Freq08")] Int32[] gains7);

        void GetAudioOptimizerBands(
            [Out,
            MarshalAs(UnmanagedType.LPArray, SizeConst = 8),
            ComAliasName("GalviVia.Freq08")] out UInt32[] freq,
            [Out,
            MarshalAs(UnmanagedType.LPArray, SizeConst = 8),
            ComAliasName("GalviVia.Freq08")] out Int32[] gains0,
            [Out,
            MarshalAs(UnmanagedType.LPArray, SizeConst = 8),
            ComAliasName("GalviVia.Freq08")] out Int32[] gains1,
            [Out,
            MarshalAs(UnmanagedType.LPArray, SizeConst = 8),
            ComAliasName("GalviVia.Freq08")] out Int32[] gains2,
            [Out,
            MarshalAs(UnmanagedType.LPArray, SizeConst = 8),
            ComAliasName("GalviVia.Freq08")] out Int32[] gains3,
            [Out,
            MarshalAs(UnmanagedType.LPArray, SizeConst = 8),
            ComAliasName("GalviVia.Freq08")] out Int32[] gains4,
            [Out,
            MarshalAs(UnmanagedType.LPArray, SizeConst = 8),
            ComAliasName("GalviVia.Freq08")] out Int32[] gains5,
            [Out,
            MarshalAs(UnmanagedType.LPArray, SizeConst = 8),
            ComAliasName("GalviVia.Freq08")] out Int32[] gains6,
            [Out,
            MarshalAs(UnmanagedType.LPArray, SizeConst = 8),
            ComAliasName("GalviVia.Freq08")] out Int32[] gains7);

        void SetRegulatorTuning(
            [In, MarshalAs(UnmanagedType.LPArray, SizeConst = 20)] UInt32[] bandCenters,
            [In, MarshalAs(UnmanagedType.LPArray, SizeConst = 20)] Int32[] lowThresholds,
	        [In, MarshalAs(UnmanagedType.LPArray, SizeConst = 20)] Int32[] highThresholds,
	        [In, MarshalAs(UnmanagedType.LPArray, SizeConst = 20)] Int32[] isolatedBands);

        void GetRegulatorTuning(
            [Out, MarshalAs(UnmanagedType.LPArray, SizeConst = 20)] out UInt32[] bandCenters,
            [Out, MarshalAs(UnmanagedType.LPArray, SizeConst = 20)] out Int32[] lowThresholds,
            [Out, MarshalAs(UnmanagedType.LPArray, SizeConst = 20)] out Int32[] highThresholds,
            [Out, MarshalAs(UnmanagedType.LPArray, SizeConst = 20)] out Int32[] isolatedBands);
        #endregion
    }

    [ComVisible(true)]
    [Guid("82EAF38D-3293-412F-B977-1220F4912940")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IGalviViaLowLevel2 : IGalviViaLowLevel
    {
        void SetAudioOptimizerBands2(
            [In,MarshalAs(UnmanagedType.LPArray, SizeConst = 10)]
            UInt32[] freq,
            [In,MarshalAs(UnmanagedType.LPArray, SizeConst = 10)]
            Int32[] gains0,
            [In,MarshalAs(UnmanagedType.LPArray, SizeConst = 10)]
            Int32[] gains1,
            [In,MarshalAs(UnmanagedType.LPArray, SizeConst = 10)]
            Int32[] gains2,
            [In,MarshalAs(UnmanagedType.LPArray, SizeConst = 10)]
            Int32[] gains3,
            [In,MarshalAs(UnmanagedType.LPArray, SizeConst = 10)]
            Int32[] gains4,
            [In,MarshalAs(UnmanagedType.LPArray, SizeConst = 10)]
            Int32[] gains5,
            [In,MarshalAs(UnmanagedType.LPArray, SizeConst = 10)]
            Int32[] gains6,
            [In,MarshalAs(UnmanagedType.LPArray, SizeConst = 10)]
            Int32[] gains7,
            [In,MarshalAs(UnmanagedType.LPArray, SizeConst = 10)]
            Int32[] gains8,
            [In,MarshalAs(UnmanagedType.LPArray, SizeConst = 10)]
            Int32[] gains9
            );

        void GetAudioOptimizerBands2(
            [Out, MarshalAs(UnmanagedType.LPArray, SizeConst = 10)]
            out UInt32[] freq,
            [Out, MarshalAs(UnmanagedType.LPArray, SizeConst = 10)]
            out Int32[] gains0,
            [Out, MarshalAs(UnmanagedType.LPArray, SizeConst = 10)]
            out Int32[] gains1,
            [Out, MarshalAs(UnmanagedType.LPArray, SizeConst = 10)]
            out Int32[] gains2,
            [Out, MarshalAs(UnmanagedType.LPArray, SizeConst = 10)]
            out Int32[] gains3,
            [Out, MarshalAs(UnmanagedType.LPArray, SizeConst = 10)]
            out Int32[] gains4,
            [Out, MarshalAs(UnmanagedType.LPArray, SizeConst = 10)]
            out Int32[] gains5,
            [Out, MarshalAs(UnmanagedType.LPArray, SizeConst = 10)]
            out Int32[] gains6,
            [Out, MarshalAs(UnmanagedType.LPArray, SizeConst = 10)]
            out Int32[] gains7,
            [Out, MarshalAs(UnmanagedType.LPArray, SizeConst = 10)]
            out Int32[] gains8,
            [Out, MarshalAs(UnmanagedType.LPArray, SizeConst = 10)]
            out Int32[] gains9
            );
        #region Bass Extraction

        /// <summary>
        /// Bass Extraction enable (0 = off, 1 = on)
        /// </summary>
        int BassExtractionEnable { set; get; }

        /// <summary>
        /// Bass Extraction Cutoff Frequency in Hz (>40)
        /// </summary>
        UInt32 BassExtractionCutoffFrequency { set; get; }

        #endregion

        #region Height Filter Mode for UMP / UMS mode
        /// <summary>
        /// Sets the Height Filter Mode
        /// </summary>
        int HeightFilterMode { set; get; }
        #endregion

        #region New Process Optimizer
        
        /// <summary>
        /// New Process Optimizer Enable (0 = Off, 1 = on)
        /// </summary>
        int ProcessOptimizerEnable { set; get; }

        /// <summary>
        /// Set the New Process Optimizer Bands
        /// </summary>
        /// <param name="freq">Center frequency for the band</param>
        /// <param name="gains">Gain value for the band</param>
        void SetProcessOptimizerBands(
            [In,
                MarshalAs(UnmanagedType.LPArray, SizeConst = 10)]
                UInt32[] freq,
            [In,
                MarshalAs(UnmanagedType.LPArray, SizeConst = 10)]
                Int32[] gains
                );

        /// <summary>
        /// Get the New Process Optimizer Bands
        /// </summary>
        /// <param name="freq">Center frwquency for the band</param>
        /// <param name="gains">Gain value for the band</param>
        void GetProcessOptimizerBands(
            [Out,
                MarshalAs(UnmanagedType.LPArray, SizeConst = 10)]
                out UInt32[] freq,
            [Out,
                MarshalAs(UnmanagedType.LPArray, SizeConst = 10)]
                out Int32[] gains
            );
        #endregion

        #region Multi-zone 4762 de-ducking

        void SetTuningPartialOutputMode(UInt32 channels, Int32[] matrix);

        void GetTuningPartialOutputMode(out UInt32 channels, out Int32[] matrix);

        #endregion

        #region Speaker Angle for Virtualizer
        /// <summary>
        /// Virtualizer front speaker angle 
        /// </summary>
        UInt32 VirtualizerFrontSpeakerAngle { set; get; }
        UInt32 VirtualizerHeightSpeakerAngle { set; get; }
        /// <summary>
        /// Virtualizer surround speaker angle 
        /// </summary>
        UInt32 VirtualizerSurroundSpeakerAngle { set; get; }
        #endregion
    }
}
