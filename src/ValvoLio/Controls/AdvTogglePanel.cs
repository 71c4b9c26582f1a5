/*
 * Lays out the toggle buttons in one row so the first starts at the left edge, the last ends at
 * the right edge, and the left edges are spaced evenly between. Measuring records the last visible
 * child's width, which arranging needs to work out the step.
 */
using System.Windows;
using System.Windows.Controls.Primitives;

namespace ValvoLio.Controls {
    public class AdvTogglePanel : UniformGrid {
        private double _lastChildWidth;

        protected override Size MeasureOverride(Size availableSize) {
            foreach (UIElement child in InternalChildren) {
                child.Measure(availableSize);
                if (child.Visibility != Visibility.Collapsed) {
                    _lastChildWidth = child.DesiredSize.Width;
                }
            }
            return base.MeasureOverride(availableSize);
        }

        protected override Size ArrangeOverride(Size arrangeSize) {
            int validChildCount = GetValidChildCount();
            // With two or fewer visible children the plain uniform grid layout is used.
            if (validChildCount <= 2) {
                return base.ArrangeOverride(arrangeSize);
            }

            // Example: width 600, a last child 100 wide and three visible children give an
            // interval of 250, placing them at 0, 250 and 500. Collapsed children are arranged at
            // the current position but add no step.
            double interval = (arrangeSize.Width - _lastChildWidth) / (validChildCount - 1);
            double horizontalPos = 0;
            foreach (UIElement child in InternalChildren) {
                Rect childRect = new Rect(horizontalPos, 0, child.DesiredSize.Width, arrangeSize.Height);
                child.Arrange(childRect);
                if (child.Visibility != Visibility.Collapsed) {
                    horizontalPos += interval;
                }
            }

            return arrangeSize;
        }

        private int GetValidChildCount() {
            int count = 0;
            foreach (UIElement child in InternalChildren) {
                if (child.Visibility != Visibility.Collapsed) count++;
            }

            return count;
        }
    }
}
