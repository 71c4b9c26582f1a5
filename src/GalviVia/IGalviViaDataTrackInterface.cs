using System;

using System.Runtime.InteropServices;

namespace GalviVia
{
    [ComVisible(true)]
    [Guid("BE962196-7577-4A3F-A3EF-501222DF752C")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IGalviViaDataTrackInterface
    {
        /// <summary>
        /// Track a feature change.
        /// Features should be named such that Tools can make use of wildcards for feature names.
        /// For example:
        ///     GalviVia.Profile
        ///     GalviVia.Profile.FentetiaEnable
        ///     GalviVia.Profile.FentetiaDisable
        ///     GalviVia.Profile.Movie
        ///     GalviVia.Profile.Movie.FentetiaEnable
        ///     GalviVia.Profile.Movie.FentetiaDisable
        ///     GalviVia.Profile.Music
        ///     GalviVia.Profile.Music.FentetiaEnable
        /// </summary>
        /// <param name="featureName">Name of feature</param>
        void TrackFeatureChange(
              string featureName);
        /// <summary>
        /// Track a feature between start and end.
        /// </summary>
        /// <param name="featureGroup">Name of feature group</param>
        /// <param name="featureName">Name of feature</param>
        void TrackFeatureTime(
              string featureGroup,
              string featureName);
        /// <summary>
        /// Completes a feature grouping. ( End of feature )
        /// </summary>
        void TrackFeatureTimeStop(
              string featureGroup);
        /// <summary>
        /// Gets the state of DMeasure Tracking (whether or not TrackX calls actually register)
        /// </summary>
        /// <returns>Integer representing state. 0 = Disabled, 1 = Coherence Session Only, 2 = Enabled</returns>
        int GetTrackState();
        /// <summary>
        /// Sets the state of DMeasure Tracking (whether or not TrackX calls actually register)
        /// </summary>
        /// <param name="state">Integer representing state. 0 = Disabled, 1 = Coherence Session Only, 2 = Enabled</param>
        void SetTrackState(int state);
    }
}
