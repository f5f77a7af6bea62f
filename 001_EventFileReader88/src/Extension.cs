using System;
using System.Collections.Generic;

namespace Event_File_Reader_8_8
{
    internal static class Extension
    {
        internal static T[] SubArray<T>(this T[] data, int index, int length)
        {
            T[] result = new T[length];
            // Throws if index + length runs past the end of data.
            Array.Copy(data, index, result, 0, length);
            return result;
        }

        public static List<int> FindSubarray(this byte[] x, byte[] y)
        {
            int y_len = y.Length;
            int x_len = x.Length;

            List<int> indices = new List<int>(x_len);

            // The loop runs to x_len - y_len, so a match ending on the last byte of x is found.
            for (int i = 0; i <= x_len - y_len; i++)
            {
                int j = 0;
                while (j < y_len)
                {
                    // After a partial match, i goes back to where it started, so a match that
                    // overlaps the partial one is still found.
                    if (x[i] != y[j]) { i -= j; break; }
                    // i moves forward together with j while bytes match, so after a full match the
                    // scan continues after the compared bytes.
                    j++; i++;
                }
                // On a full match i has moved y_len places, so subtracting y_len gives the start
                // of the match.
                if (j == y_len) { indices.Add(i - y_len); }
            }
            return indices;
        }

        internal static List<int> AllIndexesOf(this string str, string value)
        {
            // An empty value would match at every index and the loop would never end.
            if (string.IsNullOrEmpty(value))
            {
                throw new ArgumentException("the string to find may not be empty", "value");
            }

            List<int> indices = new List<int>();

            // Each search starts after the previous match, so matches never overlap: "aaaa" with
            // "aa" gives 0 and 2.
            for (int index = 0; ; index += value.Length)
            {
                index = str.IndexOf(value, index);
                if (index == -1) { return indices; }
                indices.Add(index);
            }
        }

        internal static object GetPropertyValue(object src, string propName)
        {
            // Throws if src is null or has no public property with that name.
            return src.GetType().GetProperty(propName).GetValue(src, null);
        }
    }
}
