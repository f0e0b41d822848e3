using System;
using System.Collections.Generic;

namespace Prirolin.SharePoint
{
    /// <summary>
    /// Defines extensions methods over string type
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>
        /// Converts a string seperated by a specific character to a list
        /// </summary>
        /// <param name="seperator">seperator definition</param>
        /// <param name="text">valid string</param>
        /// <returns>an instance of <see cref="List{T}"/> of elements in the string</returns>
        public static List<string> CreateList(this string text, string seperator)
        {
            // Every character of seperator splits on its own, so ";," splits on both ';' and ','.
            if (string.IsNullOrEmpty(seperator))
            {
                throw new ArgumentNullException("seperator");
            }

            if (string.IsNullOrEmpty(text))
            {
                // Null or empty text gives an empty list rather than an exception.
                return new List<string>();
            }

            // Empty pieces are dropped: "a;b,,c" with ";," gives ["a", "b", "c"].
            return new List<string>(text.Split(seperator.ToCharArray(), StringSplitOptions.RemoveEmptyEntries));
        }

        /// <summary>
        /// Returns a new string that guarantees the specified one ends in the specified trail
        /// </summary>
        /// <param name="trail">mandatory trail</param>
        /// <param name="text"><see cref="string"/> to check</param>
        /// <returns> 
        /// returns a new string containg source and trail if the trail is not ended; else the source string
        /// </returns>
        public static string EnsureTrail(this string text, string trail)
        {
            // Unlike CreateList, null or empty text throws instead of returning the trail alone.
            if (string.IsNullOrEmpty(text))
            {
                throw new ArgumentNullException("text");
            }

            if (string.IsNullOrEmpty(trail))
            {
                throw new ArgumentNullException("trail");
            }

            // "abc" with "/" gives "abc/"; "abc/" is returned as is, so the trail is never
            // doubled.
            if (!text.EndsWith(trail))
            {
                return text + trail;
            }

            return text;
        }
    }
}
