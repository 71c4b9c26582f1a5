/*
 * Draws a smooth curve through a list of points as a chain of cubic Bezier segments, one figure
 * for each pair of neighbouring points. Any change to the points, the tension or the control-point
 * limit rebuilds the stream geometry, which is then returned as the shape's defining geometry. Two
 * points give a straight line, and fewer leave the geometry unchanged.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace ValvoLio.Controls {
    public class SimpleSpline: Shape
    {
        #region   << Static Values >>

        public static readonly DependencyProperty PointsProperty =
            DependencyProperty.Register("Points", typeof(PointCollection), typeof(SimpleSpline),
                new FrameworkPropertyMetadata(new PointCollection(), OnMeasurementChanged));

        /// <summary>
        /// Scales how far each control point reaches along the line between a point's neighbours; 0
        /// gives straight segments.
        /// </summary>
        public static readonly DependencyProperty TensionProperty =
                DependencyProperty.Register("Tension", typeof(double), typeof(SimpleSpline),
                    new FrameworkPropertyMetadata(0.3, OnMeasurementChanged));

        /// <summary>
        /// Upper limit for control-point Y values; control Y is also kept at 0 or above.
        /// </summary>
        public static readonly DependencyProperty MaxCtrlValueProperty =
            DependencyProperty.Register("MaxCtrlValue", typeof(double), typeof(SimpleSpline),
                new FrameworkPropertyMetadata(100.0, OnMeasurementChanged));

        #endregion << Static Values >>

        private StreamGeometry _geometry;

        #region   << Behaviors >> 

        public PointCollection Points
        {
            get { return (PointCollection) GetValue(PointsProperty); }
            set { SetValue(PointsProperty, value);                   }
        }

        public double Tension {
            get { return (double) GetValue(TensionProperty); }
            set { SetValue(TensionProperty, value); }
        }

        public double MaxCtrlValue {
            get { return (double)GetValue(MaxCtrlValueProperty); }
            set { SetValue(MaxCtrlValueProperty, value); }
        }

        #endregion << Behaviors >>

        #region   << Event Handlers >>

        /// <summary>
        /// Sends changes of all three properties to the instance rebuild.
        /// </summary>
        private static void OnMeasurementChanged(DependencyObject obj,
                            DependencyPropertyChangedEventArgs args) {
            (obj as SimpleSpline).OnMeasurementChanged(args);
        }
        #endregion << Event Handlers >>

        protected override Geometry DefiningGeometry
        {
            get
            {
                // Stays empty until the first property change creates the geometry.
                return _geometry ?? Geometry.Empty;
            }
        }

        private void OnMeasurementChanged(DependencyPropertyChangedEventArgs args)
        {
            if (_geometry == null) {
                _geometry = new StreamGeometry();
            }

            if (Points.Count <= 1) return;

            using (StreamGeometryContext ctxt = _geometry.Open()) {
                if (Points.Count == 2)
                {
                    ctxt.BeginFigure(Points[0], true, false);
                    ctxt.LineTo(Points[1], true, false);
                    InvalidateMeasure();
                    InvalidateVisual();
                    return;
                }

                // The first control point is offset from the segment start by Tension times the
                // chord from the previous point to the next one; the second is offset back from
                // the segment end by the chord from the start to the point after the end. At the
                // ends the missing neighbour is the point itself. Example with Tension 0.3 and
                // points (0,10), (10,20), (20,10): segment 0 gets control points (3,13) and
                // (4,20).
                Point[] points = new Point[4];

                for (int index = 0; index < Points.Count - 1; index ++) {
                    points[0] = Points[index];

                    int     k = Math.Max(0, index-1);
                    double x1 = Points[index].X + (Points[index + 1].X - Points[k].X) * Tension;
                    double y1 = Points[index].Y + (Points[index + 1].Y - Points[k].Y) * Tension;

                    // The clamp keeps control points, and so the curve's bulge, between 0 and
                    // MaxCtrlValue vertically.
                    y1        = Math.Min(Math.Max(0, y1), MaxCtrlValue); //Not Far than Max Value
                    points[1] = new Point(x1, y1);

                    int k2    = Math.Min(index + 2, Points.Count - 1);
                    double x2 = Points[index + 1].X - (Points[k2].X - Points[index].X) * Tension;
                    double y2 = Points[index + 1].Y - (Points[k2].Y - Points[index].Y) * Tension;

                    y2        = Math.Min(Math.Max(0, y2), MaxCtrlValue); //Not Far than Max Value
                    points[2] = new Point(x2, y2);

                    points[3] = Points[index+1];

                    // Each segment starts its own open figure at its start point.
                    ctxt.BeginFigure(points[0], true, false);
                    ctxt.BezierTo(points[1], points[2], points[3], true, false);
                }
            }        

            // Makes the shape measure and draw again with the new geometry.
            InvalidateMeasure();
            InvalidateVisual();
        }
    }

}
