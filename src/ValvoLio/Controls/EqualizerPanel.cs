using System.Windows.Controls;

namespace ValvoLio.Controls
{
    /// <summary>
    /// The focusable container of the equalizer's sliders; Enter moves from it into the sliders.
    /// </summary>
    public class EqualizerPanel : ContentControl
    {
    }
}
