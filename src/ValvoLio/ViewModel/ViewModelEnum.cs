namespace ValvoLio.ViewModel
{
    public enum SpearkerMode
    {
        Laptop = 0, Stand, Tablet, Tent
    }

    public enum EndpointFormFactor : uint
    {
        RemoteNetworkDevice = 0, //(Given by OS audio engine if not specified by driver/extension)
        Speakers,
        LineLevel,
        Headphones,
        Microphone,
        Headset,
        Handset,
        UnknownDigitalPassthrough,
        SPDIF,
        DigitalAudioDisplayDevice,
        UnknownFormFactor,
        EndpointFormFactor_enum_count
    }

    /// <summary>
    /// The index of an effect in SetProfileConfig's features, and its column, left to right, in
    /// the equalizer picture.
    /// </summary>
    public enum FeatureFX
    {
        SurroundVirtualizer = 0, DialogEnhancer = 1, VolumeLeveler = 2
    }
}
