/*
 * Reads an image file as 32-bit BGRA pixels and measures its layout to produce a list of slider
 * levels and three feature states. GetProfileConfig drives the whole run: it loads the file,
 * copies the pixels, then calls Process, which finds a background region, a reference mark, knobs,
 * knob marks and slider thumbs and stores them in instance fields. Each search pairs a color
 * threshold (GetTargetColorImageToBin) with a flood-fill split into connected areas
 * (SplitAreaFromBinImage). GetGEQLevels and GetFeatureStatus then read those fields, and both flip
 * their output order when the reference mark lies right of the first quarter of the image width.
 * AreaInfo wraps one connected pixel set with lazily cached boxes, and ImgUtil, RDHelp and MaxBy
 * are small helpers.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Color = System.Windows.Media.Color;
using Point = System.Drawing.Point;

namespace ValvoLio.Helpers {
    /// <summary>
    /// Holds the state of one analysis run; the private constructor means instances come only from
    /// GetProfileConfig, which fills the fields in the order GetImageParams, Process, then the two
    /// readers.
    /// </summary>
    public class ImageProcess {

        /// <summary>
        /// Target colors are 24-bit values with no alpha byte; GetPixelCDiff compares only the
        /// three low bytes, so the alpha of source pixels never affects a match.
        /// </summary>
        private int _thumbColor = 0xffffff;
        private int _knobColor = 0xF2CB98;
        private int _bkgColor = 0xE27C00;
        private int _markColor = 0xB25900;
        
        private BitmapImage _bmp;
        private int[] _srcImg;
        private int _size;
        private int _width;
        private int _height;
        private int _stride;
        private int _blackColor;
        /// <summary>
        /// The two values of every binary image; flood fill later replaces WHITE cells with random
        /// labels, whose channels stay within 10..239 and so can never equal BLACK, WHITE or an
        /// untouched 0 cell.
        /// </summary>
        private int BLACK = unchecked((int) 0xff000000);
        private int WHITE = unchecked((int) 0xffffffff);

        private List<AreaInfo> _knobAreas;
        private List<AreaInfo> _knobMark;
        private List<AreaInfo> _thumbAreas;
        private Rect _geqArea;
        private Rect _DDMarkRect;
        private Rect _bkgRect;
        /// <summary>
        /// Set in Process when the reference mark's left edge is past a quarter of the width, for
        /// example beyond x 200 in an 800-pixel-wide image.
        /// </summary>
        private bool _isRight2Left;
        private ImageProcess() {
            
        }

        /// <summary>
        /// Returns false when the file is missing or cannot be decoded, or when any step throws,
        /// such as MaxBy on an empty area list or a null largest knob; the outputs are complete
        /// only on true, when features always holds three entries and geqLevels holds one per
        /// thumb.
        /// </summary>
        public static bool GetProfileConfig(string imgFile, out int[] geqLevels, out int[] features) {
            geqLevels = null;
            features = null;
            ImageProcess ip = new ImageProcess();

            ip._bmp = ip.LoadImageFile(imgFile);
            if (ip._bmp == null){
                return false;
            }

            try{
                ip.GetImageParams();
                ip.Process();
                geqLevels = ip.GetGEQLevels(ip._geqArea, ip._thumbAreas);
                features = ip.GetFeatureStatus(ip._knobAreas, ip._knobMark, ip._bkgRect);
            }
            catch (Exception ex){
                return false;
            }

            return true;
        }

        /// <summary>
        /// OnLoad makes EndInit read the whole file at once, so the bitmap keeps no stream open; a
        /// relative path makes the Uri constructor throw, which lands in the catch and gives null.
        /// </summary>
        private BitmapImage LoadImageFile(string imgFile) {
            if(!File.Exists(imgFile)) return null;
            BitmapImage bmp = null;
            try{
                bmp = new BitmapImage();
                bmp.BeginInit();
                bmp.CacheOption = BitmapCacheOption.OnLoad;
                bmp.UriSource = new Uri(imgFile);
                bmp.EndInit();
            }
            catch (Exception ex){
                return null;
            }
            return bmp;
        }

        /// <summary>
        /// Stride is the byte length of one row, four bytes per pixel; an 800x600 image gives a
        /// stride of 3200.
        /// </summary>
        private void GetImageParams() {
            _width = _bmp.PixelWidth;
            _height = _bmp.PixelHeight;
            // Every format is read as Bgra32, so each int of _srcImg holds exactly one pixel.
            var bgra = new FormatConvertedBitmap(_bmp, PixelFormats.Bgra32, null, 0);
            // _size counts bytes, four per pixel, and also sizes the int arrays built later; pixel
            // (x, y) is always read at index x + y * _width.
            _size = _width * _height * bgra.Format.BitsPerPixel / 8;
            _stride = _width * bgra.Format.BitsPerPixel / 8;
            _srcImg = new int[_size];
            bgra.CopyPixels(_srcImg, _stride, 0);
        }

        private void Process() {

            // Find Background area
            int[] bdrImage = GetTargetColorImageToBin(_srcImg, _bkgColor, 6);
            // Takes the background-colored component with the most pixels, and its bounding box
            // bounds every later search.
            AreaInfo maxBkgArea = SplitAreaFromBinImage(bdrImage).MaxBy(t => t.Points.Count);
            _bkgRect = maxBkgArea.Region;

            // Find DD sybol position
            Rect targetRect = new Rect(new System.Windows.Size(_bkgRect.Width, _height - _bkgRect.Top));
            // The rectangle from the line above starts at the image origin and is as wide as the
            // background, reaching from the background's top down to the image bottom.
            int[] thumbImage = GetTargetColorImageToBin(_srcImg, _thumbColor, 5, targetRect);
            var thumbAreas = SplitAreaFromBinImage(thumbImage);
            // Picks the component with the largest bounding-box area rather than the most pixels.
            _DDMarkRect = thumbAreas.MaxBy(t => t.Region.Width * t.Region.Height).Region;
            
            _isRight2Left = _DDMarkRect.Left > _width / 4d;

            // Find Geq buttons
            int[] boxImage = GetTargetColorImageToBin(_srcImg, _blackColor, 5, _bkgRect);
            var boxAreas = SplitAreaFromBinImage(boxImage);
            // Folds the box regions with Rect.Union; the knob search area then starts at the
            // bottom of that combined box.
            Rect accRect = boxAreas.ApplyAccumulateOperate(t => t.Region, (result, r2) => Rect.Union(result, r2));
            // For example, a background at Y 100 with height 400 and a combined box at Y 130 to
            // 250 give a search rectangle from Y 250 with height 280.
            targetRect = new Rect(_bkgRect.X, accRect.Bottom, _bkgRect.Width, _bkgRect.Height - accRect.Height);
            int[] markImage = GetTargetColorImageToBin(_srcImg, _markColor, 3, targetRect);
            var knobMarks = SplitAreaFromBinImage(markImage);
            // Keeps mark-like blobs under 30 px on each side with a width-to-height ratio between
            // 0.4 and 2, then the 15 with the largest boxes; a zero height gives an infinite or
            // NaN ratio, which fails both ratio tests.
            knobMarks = knobMarks.Where(t => {
                                            return t.Region.Width < 30 &&
                                                   t.Region.Height < 30 &&
                                                   t.Region.Width/t.Region.Height > 0.4 &&
                                                   t.Region.Width/t.Region.Height < 2;
                                        }).OrderByDescending(t => t.Region.Width*t.Region.Height)
                             .Take(15).ToList();
            
            int[] knobImage = GetTargetColorImageToBin(_srcImg, _knobColor, 10, targetRect);
            _knobAreas = SplitAreaFromBinImage(knobImage);
            AreaInfo maxKnob = null;
            // Knobs are sorted by pixel count and kept only while each reaches 70% of the largest;
            // counts 500, 420, 360, 300 give ratios 0.84 and 0.72 and then stop at 0.6, so three
            // knobs remain.
            _knobAreas = _knobAreas.OrderByDescending(t => t.Points.Count).TakeWhile((t,i) => {
                                                                             if(i==0){
                                                                                 maxKnob = t;
                                                                             }
                                                                             if (t.Points.Count/(double)maxKnob.Points.Count < 0.7){
                                                                                 return false;
                                                                             }
                                                                             return true;
                                                                         }).ToList();



            // Marks whose bottom lies in the upper 65% of the search rectangle, at most four in
            // size order, define the slider area.
            var fsFigureAreas = knobMarks.Where(t => t.Region.Bottom < targetRect.Top + targetRect.Height * 0.65).Take(4).ToList();
            // Marks starting below the largest knob's vertical midline count as knob marks, capped
            // at one per kept knob; with no knobs, maxKnob is still null here and the access
            // throws.
            _knobMark = knobMarks.Where(t => t.Region.Top > (maxKnob.Region.Top + maxKnob.Region.Bottom)/2).Take(_knobAreas.Count).ToList();

            _geqArea = fsFigureAreas.ApplyAccumulateOperate(t => t.Region, (result, r2) => Rect.Union(result, r2));

            // Match geq thumbs;
            int[] geqImage = GetTargetColorImageToBin(_srcImg, _thumbColor, 10, _geqArea);
            // The slider thumbs are searched only inside the slider area, using the wider
            // tolerance of 10.
            _thumbAreas = SplitAreaFromBinImage(geqImage, _geqArea);
        }

        /// <summary>
        /// Each thumb's level is its center's offset above the slider-area center, scaled so that
        /// 90% of the area height spans 384 units and clamped to plus or minus 192. With height 200
        /// and a thumb 45 px above center, 45 / 181 * 384 is about 95.5, and the int cast truncates
        /// it to 95.
        /// </summary>
        private int[] GetGEQLevels(Rect geqArea, List<AreaInfo> thumbAreas) {
            Rect newGeqArea = Rect.Inflate(geqArea, 0, -geqArea.Height * 0.05);

            List<int> lv = new List<int>();
            foreach (var area in thumbAreas.OrderBy(t => t.Region.Left)) {
                // Y grows downward, so a thumb above the center gives a positive bias.
                double bias = (geqArea.Top + geqArea.Bottom) / 2 - (area.Region.Top + area.Region.Bottom) / 2;
                double result = bias / (newGeqArea.Height + 1) * 384;
                lv.Add((int)Math.Max(-192, Math.Min(result, 192)));
            }
            
            if (!_isRight2Left) {
                return lv.ToArray();
            }
            return lv.ToArray().Reverse().ToArray();
        }
        
        /// <summary>
        /// Splits the background into three equal columns and rates the first knob whose box lies
        /// wholly inside each one: -1 means no knob, 0 means no mark or a mark on the left half,
        /// and 1 means the mark's left edge is right of the knob center. Right-to-left layouts swap
        /// 0 and 1 (leaving -1 alone) and reverse the column order.
        /// </summary>
        private int[] GetFeatureStatus(List<AreaInfo> knobAreas,List<AreaInfo> knobMarks, Rect bkgRect) {

            int[] status = new[]{-1, -1, -1};
            

            // Rect is a struct, so the array holds three separate copies and moving one column
            // leaves the others unchanged.
            Rect[] colRects = {bkgRect,bkgRect,bkgRect};
            // A background 900 wide at X 0 gives columns starting at 0, 300 and 600, each 300
            // wide.
            double w = bkgRect.Width/3;
            for (int i = 0; i < 3; i++) {
                colRects[i].X += i*w;
                colRects[i].Width = w;
                AreaInfo knob = knobAreas.FirstOrDefault(t => colRects[i].Contains(t.Region));
                if (knob != null) {
                    var mark = knobMarks.FirstOrDefault(t => colRects[i].Contains(t.Region));
                    if (mark == null) {
                        status[i] = 0;
                    }
                    else {
                        status[i] = mark.Region.Left > (knob.Region.Left + knob.Region.Right)/2 ? 1 : 0;
                    }
                    
                    if (_isRight2Left) {
                        status[i] = (status[i] == 0) ? 1 : 0;
                    }
                }
            }
            if (!_isRight2Left)
                return status;
            return status.Reverse().ToArray();
        }
        
        /// <summary>
        /// Builds a binary image the same length as the source: cells in range become WHITE on a
        /// color match and BLACK otherwise, while cells outside the range stay 0. With a rectangle
        /// the bounds are truncated to int and include Right and Bottom; without one, the image
        /// border is forced BLACK.
        /// </summary>
        private int[] GetTargetColorImageToBin(int[] srcPixels, int targetClr, float delta = 3, Rect? targetRect = null) {
            int[] pixels = new int[srcPixels.Length];

            int minX = 0, maxX = _width - 1, minY = 0, maxY = _height - 1;
            if (targetRect != null && targetRect != Rect.Empty) {
                var rect = targetRect.Value;
                minX = (int)rect.Left; maxX = (int)rect.Right;
                minY = (int)rect.Top; maxY = (int)rect.Bottom;
            }
            for (int i = minX; i <= maxX; i++) {
                for (int j = minY; j <= maxY; j++) {
                    if (targetRect == null) {
                        if (i == 0 || j == 0 || i == _width - 1 || j == _height - 1) {
                            pixels[i + j * _width] = (BLACK);
                            continue;
                        }
                    }
                    
                    int p = srcPixels[i + j * _width];
                    if (ImgUtil.IsClrEqual(p, targetClr, delta)) {
                        pixels[i + j * _width] = (WHITE);
                    }
                    else {
                        pixels[i + j * _width] = (BLACK);
                    }
                }
            }
            return pixels;
        }

        /// <summary>
        /// Every WHITE cell in the range seeds a 4-connected flood fill that uses an explicit stack
        /// instead of recursion and relabels each cell it reaches in the given array, so no area is
        /// collected twice. The fill is not limited to the rectangle; it stops at any cell that is
        /// not WHITE, including the 0 cells outside a thresholded range.
        /// </summary>
        private List<AreaInfo> SplitAreaFromBinImage(int[] pixels, Rect? targetRect = null) {
            List<AreaInfo> areas = new List<AreaInfo>();
            Dictionary<int, List<PointF>> dic = new Dictionary<int, List<PointF>>();
            int minX = 1, maxX = _width - 1, minY = 1, maxY = _height - 1;
            if (targetRect != null && targetRect != Rect.Empty) {
                var rect = targetRect.Value;
                minX = (int)rect.Left; maxX = (int)rect.Right;
                minY = (int)rect.Top; maxY = (int)rect.Bottom;
            }

            for (int i = minX; i <= maxX; i++) {
                for (int j = minY; j <= maxY; j++) {
                    int p = pixels[i + j * _width];
                    if (p == WHITE) {
                        List<PointF> points = new List<PointF>();
                        int rdColor;
                        do {
                            // Redraws until the label is not yet a key, so every area gets a
                            // distinct label and dic.Add cannot fail.
                            rdColor = ImgUtil.GetRandomColor();
                        } while (dic.ContainsKey(rdColor));

                        Stack<PointF> stack = new Stack<PointF>();
                        stack.Push(new PointF(i, j));
                        while (stack.Count > 0) {
                            PointF pf = stack.Pop();
                            int x = (int) pf.X, y = (int) pf.Y;
                            
                            // A cell can be pushed twice before it is popped; this check skips one
                            // already labelled.
                            if (pixels[x + y * _width] == WHITE) {
                                pixels[x + y * _width] = rdColor;
                                points.Add(pf);

                                // Cells past the image edge count as BLACK; the checks for x - 1
                                // and y - 1 also exclude column 0 and row 0, so the fill never
                                // steps onto them.
                                int px = x + 1 < _width ? pixels[x + 1 + y * _width] : BLACK;
                                int py = y + 1 < _height ? pixels[x + (y + 1) * _width] : BLACK;
                                int nx = x - 1 > 0 ? pixels[x - 1 + y * _width] : BLACK;
                                int ny = y - 1 > 0 ? pixels[x + (y - 1) * _width] : BLACK;
                            
                                
                                if (px == WHITE) {
                                    stack.Push(new PointF(x + 1, y));
                                }
                                if (nx == WHITE) {
                                    stack.Push(new PointF(x - 1, y));
                                }
                                if (py == WHITE) {
                                    stack.Push(new PointF(x, y + 1));
                                }
                                if (ny == WHITE) {
                                    stack.Push(new PointF(x, y - 1));
                                }
                            }
                        }
                        dic.Add(rdColor, points);
                    }
                }
            }

            return dic.Values.Select(t => new AreaInfo(t)).ToList();
        }

        /// <summary>
        /// Paints each area with one random label, or copies the source pixel when srcImg is given
        /// and that pixel is not WHITE; cells no area covers end up BLACK.
        /// </summary>
        private int[] AreasToBinImage(List<AreaInfo> areas, int[] srcImg = null) {
            int[] pixels = new int[_size];
            foreach (var area in areas) {
                int rdColor = ImgUtil.GetRandomColor();
                foreach (var point in area.Points) {
                    int p = srcImg == null ? WHITE : srcImg[(int) point.X + (int) point.Y * _width];
                    pixels[(int) point.X + (int) point.Y * _width] = p == WHITE ? rdColor : p;
                }
            }
            for (int i = 0; i < pixels.Length; i++) {
                if (pixels[i] == 0) {
                    pixels[i] = BLACK;
                }
            }
            return pixels;
        }

        /// <summary>
        /// Writes the pixel array over a writable copy of the loaded bitmap, using the same stride,
        /// and saves it as a PNG.
        /// </summary>
        private void ShowAndSaveImg(int[] pixels) {
            Int32Rect rect = new Int32Rect(0, 0, _width, _height);
            var src = new WriteableBitmap(_bmp);
            src.WritePixels(rect, pixels, _stride, 0);
            ImgUtil.SaveToPng(@"D:/Test_res.png", src);
        }

    }

    class ImgUtil {
        public static void SaveToPng(string file, BitmapSource image) {

            // FileMode.Create overwrites any existing file.
            using (FileStream stream = new FileStream(file, FileMode.Create)) {
                var encoder = new PngBitmapEncoder {Frames = {BitmapFrame.Create(image)}};
                encoder.Save(stream);
                stream.Close();
            }
        }

        /// <summary>
        /// On little-endian machines bytes 0 to 2 of a BGRA int are blue, green and red. The
        /// squared distance is divided by 725 and truncated, so a gap of 30 in every channel gives
        /// 2700 / 725, which is 3.
        /// </summary>
        public static int GetPixelCDiff(int p1, int p2) {
            var bytes1 = BitConverter.GetBytes(p1);
            var bytes2 = BitConverter.GetBytes(p2);

            double sum = Math.Pow(bytes1[0] - bytes2[0], 2) + Math.Pow(bytes1[1] - bytes2[1], 2) + Math.Pow(bytes1[2] - bytes2[2], 2);
            return (int)(sum / 725);
        }

        /// <summary>
        /// Returns the second pixel's channel average minus the first's, each average truncated;
        /// averages 100 and 130 give 30.
        /// </summary>
        public static int GetPixelHDiff(int p1, int p2) {
            var bytes1 = BitConverter.GetBytes(p1);
            var bytes2 = BitConverter.GetBytes(p2);

            int v1 = (bytes1[0] + bytes1[1] + bytes1[2]) / 3;
            int v2 = (bytes2[0] + bytes2[1] + bytes2[2]) / 3;

            return v2 - v1;
        }

        /// <summary>
        /// A match needs the truncated value below delta, so the squared distance must be under
        /// delta * 725: about 46.6 per unit of distance for delta 3, 60.2 for 5 and 85.1 for 10.
        /// </summary>
        public static bool IsClrEqual(int p1, int p2, float delta = 3) {
            return GetPixelCDiff(p1, p2) < delta;
        }

        public static int GetRandomColor() {
            // Next excludes its upper bound, so each channel is 10..239, and FromArgb with three
            // arguments sets alpha to 255.
            return System.Drawing.Color.FromArgb(RDHelp.GetRD(10, 240), RDHelp.GetRD(10, 240), RDHelp.GetRD(10, 240)).ToArgb();
        }
    }

    class AreaInfo {

        private List<System.Drawing.PointF> _bdrPoints;
        private List<System.Drawing.PointF> _points;
        /// <summary>
        /// Rect.Empty marks a value not yet computed; a zero-size Rect is not IsEmpty, so even
        /// single-pixel areas stay cached.
        /// </summary>
        private Rect _region = Rect.Empty;
        private Rect _avgRegion = Rect.Empty;

        public AreaInfo() {
        }

        public AreaInfo(List<System.Drawing.PointF> points) {
            _points = points;
        }

        /// <summary>
        /// The box spans pixel coordinates, so a single pixel has width 0 and a ten-pixel run has
        /// width 9; starting right and bottom at 0 works because all coordinates are nonnegative.
        /// </summary>
        public Rect Region {
            get {
                if (_region.IsEmpty && _points != null && _points.Count > 0) {
                    float left = _points[0].X;
                    float right = 0;
                    float top = _points[0].Y;
                    float bottom = 0;
                    foreach (var point in _points) {
                        if (point.X < left) {
                            left = point.X;
                        }
                        if (point.X > right) {
                            right = point.X;
                        }
                        if (point.Y < top) {
                            top = point.Y;
                        }
                        if (point.Y > bottom) {
                            bottom = point.Y;
                        }
                    }
                    _region = new Rect(left,top,right-left,bottom-top);
                }
                
                return _region;
            }
        }

        /// <summary>
        /// Averages, over each column of the box, the topmost and bottommost border Y, and over
        /// each row the leftmost and rightmost border X, giving a box that is less affected by thin
        /// outliers; a zero-width or zero-height region is returned unchanged.
        /// </summary>
        public Rect AvgRegion {
            get {
                if (_avgRegion.IsEmpty && BdrPoints != null && BdrPoints.Count > 0) {

                    if (Region.Width == 0 || Region.Height == 0) {
                        _avgRegion = Region;
                        return _avgRegion;
                    }
                    List<float> mxy = new List<float>();
                    List<float> Mxy = new List<float>();
                    List<float> myx = new List<float>();
                    List<float> Myx = new List<float>();

                    for (int i = 0; i < Region.Width + 1; i++) {
                        var pts = _bdrPoints.Where(t => t.X == Region.X + i);
                        if (pts.Count() == 0)
                            continue;
                        mxy.Add(pts.Min(t => t.Y));
                        Mxy.Add(pts.Max(t => t.Y));
                    }
                    for (int i = 0; i < Region.Height + 1; i++) {
                        var pts = _bdrPoints.Where(t => t.Y == Region.Y + i);
                        if (pts.Count() == 0)
                            continue;
                        myx.Add(pts.Min(t => t.X));
                        Myx.Add(pts.Max(t => t.X));
                    }
                    
                    float sx = myx.Average();
                    float xe = Myx.Average();
                    float sy = mxy.Average();
                    float ye = Mxy.Average();
                    float width = xe - sx;
                    float height = ye - sy;
                    _avgRegion = new Rect(sx, sy, width < 0 ? 0 : width, height < 0 ? 0 : height);
                }
                return _avgRegion;
            }
        }

        /// <summary>
        /// A border point lacks at least one of its four neighbours in the set; each Contains scans
        /// the whole list, so the cost grows with the square of the point count.
        /// </summary>
        public List<PointF> BdrPoints {
            get {
                if (_bdrPoints == null && _points != null && _points.Count > 0) {
                    _bdrPoints = new List<PointF>();
                    foreach (var p  in _points) {
                        if (!_points.Contains(new PointF(p.X+1,p.Y))||
                            !_points.Contains(new PointF(p.X-1,p.Y))||
                            !_points.Contains(new PointF(p.X,p.Y+1))||
                            !_points.Contains(new PointF(p.X,p.Y-1))) {
                            _bdrPoints.Add(p);
                        }
                    }
                        
                }
                return _bdrPoints;
            }
        }

        public List<PointF> Points {
            get { return _points; }
            // Clearing _region makes Region recompute from the new points on its next read.
            set { _points = value;
                _region = Rect.Empty;
            }
        }
    }


    public class RDHelp {
        /// <summary>
        /// One shared generator seeded from the current millisecond, which is 0 to 999.
        /// </summary>
        private static Random _R = new Random(DateTime.Now.Millisecond);
        /// <summary>
        /// Throws when sets is empty, because Next(0) returns 0 and ElementAt(0) then has no
        /// element; the sequence is enumerated twice.
        /// </summary>
        public static T GetRDItem<T>(IEnumerable<T> sets) where T : class {
            int rd = _R.Next(sets.Count());
            return sets.ElementAt(rd);
        }

        public static int GetRD(int range) {
            return _R.Next(range);
        }

        public static int GetRD(int min, int max) {
            return _R.Next(min,max);
        }
    }
 

    public static class MaxByhelp {
        /// <summary>
        /// Only a strictly greater key replaces the current best, so ties keep the earliest
        /// element; an empty source throws, and GetProfileConfig turns that into a false return.
        /// </summary>
        public static TSource MaxBy<TSource, TValue>(this IEnumerable<TSource> source, Func<TSource, TValue> selector) {
            using (IEnumerator<TSource> iterator = source.GetEnumerator()) {
                if (!iterator.MoveNext()) throw new InvalidOperationException("Empty sequence");
                TValue maxValue = selector(iterator.Current);
                TSource maxElm = iterator.Current;
                Comparer<TValue> comparaer = Comparer<TValue>.Default;
                while (iterator.MoveNext()) {
                    TValue current = selector(iterator.Current);
                    if (comparaer.Compare(maxValue, current) < 0) {
                        maxElm = iterator.Current;
                        maxValue = current;
                    }
                }
                return maxElm;
            }
        }
    }

}
