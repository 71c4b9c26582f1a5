/*
 * Iterator extensions that pick a tail or a slice of a sequence. Each counts the sequence first,
 * then walks it once more and yields only the positions inside the wanted window.
 */
using System.Collections.Generic;
using System;
using System.Linq;

namespace ValvoLio.Helpers
{
    public static class Takehelp
    {
        /// <summary>
        /// 获取集合中的后几个成员
        /// </summary>
        public static IEnumerable<TSource> TakeLast<TSource>(this IEnumerable<TSource> source, int count)
        {
            // Count() enumerates the source once before the second pass below. Because this is an
            // iterator, these checks and their exceptions only run when the result is first
            // enumerated.
            int iCount = source.Count();
            if (iCount <= 0)
            {
                throw new InvalidOperationException("Empty sequence");
            }
            if (count <= 0 || count > iCount)
            {
                throw new InvalidOperationException("Invalid parameters value");
            }
            using (IEnumerator<TSource> enumerator = source.GetEnumerator())
            {
                for (int i = 0; i < iCount; i++)
                {
                    enumerator.MoveNext();
                    // Example: with 5 items and count 2, positions 0 to 2 are skipped and
                    // positions 3 and 4 are yielded.
                    if (i >= (iCount - count))
                    {
                        yield return enumerator.Current;
                    }
                }
            }
        }
        /// <summary>
        /// 获取集合中的一段成员
        /// </summary>
        public static IEnumerable<TSource> TakeRange<TSource>(this IEnumerable<TSource> source, int start, int count)
        {
            int iCount = source.Count();
            if (iCount <= 0)
            {
                throw new InvalidOperationException("Empty sequence");
            }
            // count may reach past the end: with 5 items, start 3 and count 10, only positions 3
            // and 4 are yielded.
            if (start < 0 || start >= iCount || count <= 0)
            {
                throw new InvalidOperationException("Invalid parameters value");
            }
            using (IEnumerator<TSource> enumerator = source.GetEnumerator())
            {
                for (int i = 0; i < iCount; i++)
                {
                    enumerator.MoveNext();
                    if (i >= start && i < (start + count))
                    {
                        yield return enumerator.Current;
                    }
                }
            }
        }
    }
}
