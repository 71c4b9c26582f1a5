/*
 * The callback object handed to the audio service: each service callback that the program listens
 * to is raised again as a C# event on the service's thread.
 */
using System;
using System.Runtime.InteropServices;
using GalviVia;

namespace ValvoLio.APIManager
{
    /// <summary>
    /// Marked COM-visible because FentetiaGateway.Connect hands this object to both
    /// RegisterCallback and RegisterSpatialCallback. Each On method forwards its arguments
    /// unchanged, and the null-conditional call skips any event that has no handler.
    /// </summary>
    [ComVisible(true)]
    public class FentetiaEvents : IGalviViaEvent, IGalviViaEvent_Spatial
    {
        /// <summary>
        /// FentetiaGateway creates a new instance on every connect, so handlers attached to an
        /// earlier instance receive nothing after a reconnect; MainViewModel attaches its handlers
        /// again through APIServiceExited.
        /// </summary>
        public event Action<bool> FentetiaEnableChanged;
        public event Action<int> ActiveProfileChanged;
        public event Action<int> SurroundVirtualizerEnableChanged;
        public event Action<int> DialogEnhancerEnableChanged;
        public event Action<int> VolumeLevelerEnableChanged;
        public event Action<int> BassEnhancerEnableChanged;
        public event Action<int[]> GEQLevelsChanged;
        public event Action<int, bool> ActiveEndpointChanged;
        public event Action<int> DefaultEndpointChanged;
        public event Action<int> SpatialAudioStatusChanged;

        public void OnFentetiaEnableChanged(bool newValue)
        {
            FentetiaEnableChanged?.Invoke(newValue);
        }

        public void OnActiveProfileChanged(int newValue)
        {
            ActiveProfileChanged?.Invoke(newValue);
        }

        public void OnSurroundVirtualizerEnableChanged(int newValue)
        {
            SurroundVirtualizerEnableChanged?.Invoke(newValue);
        }

        public void OnDialogEnhancerEnableChanged(int newValue)
        {
            DialogEnhancerEnableChanged?.Invoke(newValue);
        }

        public void OnVolumeLevelerEnableChanged(int newValue)
        {
            VolumeLevelerEnableChanged?.Invoke(newValue);
        }

        public void OnBassEnhancerEnableChanged(int newValue)
        {
            BassEnhancerEnableChanged?.Invoke(newValue);
        }

        /// <summary>
        /// Handlers receive the same array object that this method received, so a handler that
        /// changes it changes what later handlers see.
        /// </summary>
        public void OnGEQLevelsChanged(int[] newValue)
        {
            GEQLevelsChanged?.Invoke(newValue);
        }

        public void OnActiveEndpointChanged(int endpointIndex, bool add)
        {
            ActiveEndpointChanged?.Invoke(endpointIndex, add);
        }

        public void OnDefaultEndpointChanged(int endpointIndex)
        {
            DefaultEndpointChanged?.Invoke(endpointIndex);
        }

        /// <summary>
        /// The device-mode callback is accepted to satisfy the interface, but no event is raised
        /// for it.
        /// </summary>
        public void OnDeviceModeChanged(int newValue)
        {
        }

        public void OnSpatialAudioStatusChanged(int newValue)
        {
            SpatialAudioStatusChanged?.Invoke(newValue);
        }
    }
}
