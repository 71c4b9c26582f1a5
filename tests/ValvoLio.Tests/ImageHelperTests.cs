/*
 * Tests the MaxBy and ApplyAccumulateOperate extensions on a small array and on empty input.
 */
using System;
using ValvoLio.Helpers;
using Xunit;

namespace ValvoLio.Tests
{
    /// <summary>
    /// The folds ImageProcess finds the picture's areas with.
    /// </summary>
    public class ImageHelperTests
    {
        [Fact]
        public void MaxByKeepsTheFirstLargestAndFoldCombinesEveryItemBothRefuseEmpty()
        {
            var areas = new[] { Tuple.Create("a", 3), Tuple.Create("b", 7), Tuple.Create("c", 7), Tuple.Create("d", 1) };

            // b and c tie at 7, and b comes first, so MaxBy must keep the first maximum.
            Assert.Equal("b", areas.MaxBy(t => t.Item2).Item1);
            // 3 + 7 + 7 + 1 = 18.
            Assert.Equal(18, areas.ApplyAccumulateOperate(t => t.Item2, (sum, value) => sum + value));

            Assert.Throws<InvalidOperationException>(() => new int[0].MaxBy(t => t));
            Assert.Throws<InvalidOperationException>(() => new int[0].ApplyAccumulateOperate(t => t, (a, b) => a + b));
        }
    }
}
