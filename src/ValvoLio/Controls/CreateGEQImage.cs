/*
 * Draws the service's current equalizer as a 400 x 300 picture that ImageProcess.GetProfileConfig
 * reads back: an orange background, the profile name in a black box, four corner marks that bound
 * the equalizer area, one white thumb per band at the height of its level, three knobs whose mark
 * sits right of centre when the effect is on and left when off, and a white block whose place tells
 * the reading direction. Edges are aliased so every shape keeps its exact colour.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using ValvoLio.APIManager;
using ValvoLio.Helpers;
using ValvoLio.ViewModel;

namespace ValvoLio.Controls
{
    public class CreateGEQImage : FrameworkElement
    {
        private const int ImageWidth = 400;
        private const int ImageHeight = 300;

        private static readonly Brush BackgroundBrush = Frozen(Color.FromRgb(0xE2, 0x7C, 0x00));
        private static readonly Brush ThumbBrush = Frozen(Color.FromRgb(0xFF, 0xFF, 0xFF));
        private static readonly Brush KnobBrush = Frozen(Color.FromRgb(0xF2, 0xCB, 0x98));
        private static readonly Brush MarkBrush = Frozen(Color.FromRgb(0xB2, 0x59, 0x00));
        private static readonly Brush BoxBrush = Frozen(Color.FromRgb(0x00, 0x00, 0x00));
        private static readonly Brush TextBrush = Frozen(Color.FromRgb(0xA0, 0xA0, 0xA0));

        private string _profileName;

        public CreateGEQImage()
        {
            Width = ImageWidth;
            Height = ImageHeight;
            RenderOptions.SetEdgeMode(this, EdgeMode.Aliased);
        }

        public string ProfileName
        {
            get { return _profileName; }
            set
            {
                _profileName = value;
                InvalidateVisual();
            }
        }

        /// <summary>
        /// Renders the picture at 96 dpi and saves it as a PNG file.
        /// </summary>
        public void CreateImage(string path)
        {
            InvalidateVisual();
            Measure(new Size(ImageWidth, ImageHeight));
            Arrange(new Rect(0, 0, ImageWidth, ImageHeight));

            var bitmap = new RenderTargetBitmap(ImageWidth, ImageHeight, 96, 96, PixelFormats.Pbgra32);
            bitmap.Render(this);
            ImgUtil.SaveToPng(path, bitmap);
        }

        protected override void OnRender(DrawingContext dc)
        {
            var api = FentetiaGateway.Instance.DAXMgr;

            dc.DrawRectangle(BackgroundBrush, null, new Rect(0, 0, ImageWidth, ImageHeight));

            Rect box = new Rect(20, 12, 360, 32);
            dc.DrawRectangle(BoxBrush, null, box);
            if (!string.IsNullOrEmpty(ProfileName))
            {
                var text = new FormattedText(ProfileName, CultureInfo.CurrentUICulture, FlowDirection.LeftToRight,
                    new Typeface("Segoe UI"), 18, TextBrush, VisualTreeHelper.GetDpi(this).PixelsPerDip);
                dc.PushClip(new RectangleGeometry(box));
                dc.DrawText(text, new Point(box.Left + 8, box.Top + (box.Height - text.Height) / 2));
                dc.Pop();
            }

            // The union of these four marks is the equalizer area.
            foreach (Point mark in new[] { new Point(20, 56), new Point(374, 56), new Point(20, 196), new Point(374, 196) })
            {
                dc.DrawRectangle(MarkBrush, null, new Rect(mark, new Size(6, 6)));
            }

            int[] levels = api.GEQLevels;
            for (int i = 0; i < levels.Length; i++)
            {
                int level = Math.Max(-192, Math.Min(192, levels[i]));
                double center = 128.5 - level * 131.5 / 384;
                dc.DrawRectangle(ThumbBrush, null, new Rect(31 + 17 * i, Math.Round(center - 2.5), 9, 6));
            }

            DrawKnob(dc, FeatureFX.SurroundVirtualizer, api.SurroundVirtualizerEnable == 1);
            DrawKnob(dc, FeatureFX.DialogEnhancer, api.DialogEnhancerEnable == 1);
            DrawKnob(dc, FeatureFX.VolumeLeveler, api.VolumeLevelerEnable == 1);

            // The largest white area: on the left, it tells a left-to-right picture.
            dc.DrawRectangle(ThumbBrush, null, new Rect(12, 268, 60, 24));
        }

        private static void DrawKnob(DrawingContext dc, FeatureFX feature, bool isOn)
        {
            double centerX = 67 + 132 * (int)feature;
            dc.DrawEllipse(KnobBrush, null, new Point(centerX, 240), 16, 16);
            dc.DrawRectangle(MarkBrush, null, new Rect(isOn ? centerX + 7 : centerX - 12, 244, 6, 6));
        }

        private static Brush Frozen(Color color)
        {
            var brush = new SolidColorBrush(color);
            brush.Freeze();
            return brush;
        }
    }
}
