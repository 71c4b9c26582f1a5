/*
 * Maps each element with selector and folds the mapped values left to right with operate, using
 * the first mapped value as the seed; empty input throws.
 */
using System;
using System.Collections.Generic;
namespace ValvoLio.Helpers
{
    public static class ApplyOperationhelp
    {
        /// <summary>
        /// 根据委托对集合中的每个成员进行相同的操作
        /// </summary>
        /// <param name="source">集合</param>
        /// <param name="selector">对每个成员的操作</param>
        /// <param name="operate">将每个操作后得到的结果进行计算</param>
        public static TResult ApplyAccumulateOperate<TSource, TResult>(this IEnumerable<TSource> source, Func<TSource, TResult> selector, Func<TResult, TResult, TResult> operate)
        {
            using (IEnumerator<TSource> enumerator = source.GetEnumerator())
            {
                if (!enumerator.MoveNext())
                {
                    throw new InvalidOperationException("Empty sequence");
                }
                TResult local = selector(enumerator.Current);
                while (enumerator.MoveNext())
                {
                    // Example: {1,2,3} with x*x and addition gives 1, then 5, then 14; a single
                    // element skips operate.
                    local = operate(local, selector(enumerator.Current));
                }
                return local;
            }
        }
    }
}
