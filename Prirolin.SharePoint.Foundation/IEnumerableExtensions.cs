/*
 * Joins the items of any sequence into one string with a separator between them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Prirolin.SharePoint
{
    public static class IEnumerableExtensions
    {
        public static string CreateSeperatedString(this System.Collections.IEnumerable enumerable, string seperator)
        {
            if (enumerable == null)
            {
                throw new ArgumentNullException("enumerable");
            }

            if (string.IsNullOrEmpty(seperator))
            {
                // An empty separator is also rejected with ArgumentNullException.
                throw new ArgumentNullException("seperator");
            }

            bool isFirst = true;
            StringBuilder builder = new StringBuilder();

            // Items are added in their text form, so 1, 2, 3 with ", " gives "1, 2, 3", and an
            // empty sequence gives an empty string.
            foreach (object obj in enumerable)
            {
                if (isFirst)
                {
                    builder.Append(obj);
                    isFirst = false;
                }
                else
                {
                    builder.AppendFormat("{0}{1}", seperator, obj);
                }
            }

            return builder.ToString();
        }
    }
}
