using System.Windows.Controls;

namespace ValvoLio.Controls
{
    /// <summary>
    /// One equalizer band: a vertical Slider with the default template, whose thumb part is named
    /// "Thumb".
    /// </summary>
    public class GEQSlider : Slider
    {
        public GEQSlider()
        {
            Orientation = Orientation.Vertical;
            SmallChange = 16;
            LargeChange = 48;
        }
    }
}
