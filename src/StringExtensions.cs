/*
 * Two string helpers: one turns the five predefined XML entities back into characters, and one
 * joins an array's elements with a delimiter.
 */
using System;
using System.Linq;
using System.Text;

public static class StringExtensions
{
    public static string UnescapeXML(this string s)
    {
        if (string.IsNullOrEmpty(s))
            return s;

        var unescaped = s;
        unescaped = unescaped.Replace("&apos;", "'");
        unescaped = unescaped.Replace("&quot;", "\"");
        unescaped = unescaped.Replace("&gt;", ">");
        unescaped = unescaped.Replace("&lt;", "<");
        // &amp; is replaced last, so "&amp;lt;" becomes "&lt;" and not "<".
        unescaped = unescaped.Replace("&amp;", "&");
        return unescaped;
    }

    public static String ToFormattedString<T>(this T[] arr, string delimiter)
    {
        var str = new StringBuilder();

        // Checked before the last element is indexed; e.g. {1, 2, 3} with ", " gives "1, 2, 3".
        if (arr.Length == 0)
            return string.Empty;

        for(int i = 0; i < arr.Length - 1; i++)
        {
            str.Append(arr[i].ToString() + delimiter);
        }
        str.Append(arr[arr.Length - 1]);

        return str.ToString();
    }
}
