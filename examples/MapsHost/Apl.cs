// APL arguments and results for MapsHost: numbers (¯ or - for negatives), 'quoted strings',
// (...) for a vector and a vector of vectors for a matrix, handed over as APL+Win hands them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace MapsHost
{
    internal static class Apl
    {
        /// <summary>The items of an argument list: numbers, strings and lists (vectors); hwnd is the form's handle.</summary>
        internal static List<object> Parse(string text, int hwnd)
        {
            // Position is shared by reference through the recursive ParseItems. The top-level call
            // stops at the end of the text or at a ')' that closes nothing, so stopping early
            // means a stray ')'. For "1 2) 3" it stops at 3 and throws "unbalanced ) at 3".
            int position = 0;
            List<object> items = ParseItems(text, ref position, hwnd);
            if (position < text.Length)
                throw new FormatException("unbalanced ) at " + position);
            return items;
        }

        /// <summary>
        /// Reads items until the end of the text or a ')', which it leaves unconsumed. The caller
        /// that opened the matching '(' skips it, and each parenthesised group becomes a nested
        /// List&lt;object&gt;.
        /// </summary>
        private static List<object> ParseItems(string text, ref int i, int hwnd)
        {
            var items = new List<object>();
            while (true)
            {
                while (i < text.Length && char.IsWhiteSpace(text[i])) i++;
                if (i >= text.Length || text[i] == ')')
                    return items;
                char c = text[i];
                if (c == '(')
                {
                    i++;
                    items.Add(ParseItems(text, ref i, hwnd));
                    // After the inner call, i is either past the end, meaning no ')' was found, or
                    // on the ')' that the next line steps over.
                    if (i >= text.Length) throw new FormatException("missing )");
                    i++;
                }
                else if (c == '\'')
                {
                    var s = new StringBuilder();
                    // As in APL, a doubled quote inside a string gives one quote, so 'it''s'
                    // yields it's. A single quote ends the string and leaves i just past it.
                    for (i++; ; i++)
                    {
                        if (i >= text.Length) throw new FormatException("missing '");
                        if (text[i] == '\'')
                        {
                            if (i + 1 < text.Length && text[i + 1] == '\'') { s.Append('\''); i++; }
                            else { i++; break; }
                        }
                        else s.Append(text[i]);
                    }
                    items.Add(s.ToString());
                }
                else if (c == '⍬')
                {
                    i++;
                    items.Add(new List<object>());
                }
                else
                {
                    int start = i;
                    while (i < text.Length && !char.IsWhiteSpace(text[i]) && text[i] != '(' && text[i] != ')' && text[i] != '\'') i++;
                    string word = text.Substring(start, i - start);
                    // The bare word hwnd stands for the handle passed to Parse.
                    if (word == "hwnd")
                        items.Add(hwnd);
                    else
                    {
                        // APL's high minus becomes '-', so "¯3" reads as -3; "-3" works as well.
                        // Whole numbers stay int, while "2.5" or "1e3" (which int rejects) become
                        // double.
                        string number = word.Replace('¯', '-');
                        if (int.TryParse(number, NumberStyles.Integer, CultureInfo.InvariantCulture, out int n))
                            items.Add(n);
                        else if (double.TryParse(number, NumberStyles.Float, CultureInfo.InvariantCulture, out double d))
                            items.Add(d);
                        else
                            throw new FormatException("not a number: " + word);
                    }
                }
            }
        }

        /// <summary>An item turned into what a parameter of that type takes.</summary>
        internal static object To(object item, Type type)
        {
            var list = item as List<object>;
            // For an object parameter, the shape decides: a scalar passes unchanged, a list of
            // lists becomes an object matrix, an all-string list a string[], and anything else an
            // object[]. An empty list passes every All test and so becomes a 0-by-0 object[,].
            if (type == typeof(object))
            {
                if (list == null) return item;
                if (list.All(e => e is List<object>)) return To(item, typeof(object[,]));
                return list.All(e => e is string) ? list.Cast<string>().ToArray() : (object)list.ToArray();
            }
            if (type.IsArray && type.GetArrayRank() == 2)
            {
                // A vector of rows, as APL+Win hands a matrix over: [columns, rows].
                var rows = (list ?? new List<object>()).Select(r => r as List<object> ?? new List<object> { r }).ToList();
                // The width is the longest row, and shorter rows keep default values at their end.
                // ((1 2)(3)) as int[,] gives a [2,2] array whose [1,1] stays 0.
                int columns = rows.Count == 0 ? 0 : rows.Max(r => r.Count);
                Type element = type.GetElementType();
                // Dimension 0 counts columns and dimension 1 counts rows, so the item at row r,
                // column c is stored at [c, r]. Format reads it back the same way.
                Array matrix = Array.CreateInstance(element, columns, rows.Count);
                for (int r = 0; r < rows.Count; r++)
                    for (int c = 0; c < rows[r].Count; c++)
                        matrix.SetValue(To(rows[r][c], element), c, r);
                return matrix;
            }
            if (type.IsArray)
            {
                // A scalar given for an array parameter becomes a one-item vector. Each element is
                // converted recursively, so nested lists can fill arrays of arrays.
                var items = list ?? new List<object> { item };
                Array vector = Array.CreateInstance(type.GetElementType(), items.Count);
                for (int k = 0; k < items.Count; k++)
                    vector.SetValue(To(items[k], type.GetElementType()), k);
                return vector;
            }
            if (list != null)
                throw new FormatException("a vector where a scalar is wanted");
            // Going through double makes 0 false and every other number true, 0.5 included.
            if (type == typeof(bool))
                return Convert.ToDouble(item, CultureInfo.InvariantCulture) != 0;
            // Converting a double to int rounds half to even: 2.5 gives 2 and 3.5 gives 4.
            return Convert.ChangeType(item, type, CultureInfo.InvariantCulture);
        }

        /// <summary>A result as APL shows it: a scalar, a vector space-separated, a matrix one APL row a line.</summary>
        internal static string Format(object value)
        {
            if (value is Array array && array.Rank == 2)
            {
                // [columns, rows] as APL+Win receives a matrix: one APL row per second index.
                var lines = new List<string>();
                // Each APL row takes the second index fixed and runs the first across columns. A
                // [3,2] array prints as 2 lines of 3 values, the inverse of To.
                for (int r = 0; r < array.GetLength(1); r++)
                    lines.Add(string.Join(" ", Enumerable.Range(0, array.GetLength(0)).Select(c => Scalar(array.GetValue(c, r)))));
                return string.Join("\n", lines);
            }
            // A vector's elements are joined by single spaces; nested arrays get parentheses
            // through Scalar.
            if (value is Array vector)
                return string.Join(" ", vector.Cast<object>().Select(Scalar));
            return Scalar(value);
        }

        private static string Scalar(object value)
        {
            switch (value)
            {
                // Null prints as nothing, so a null element leaves an extra space in a vector.
                case null: return "";
                // Booleans print as APL's 1 and 0.
                case bool b: return b ? "1" : "0";
                case string s: return s;
                // Nested arrays are formatted recursively inside parentheses, so a vector of
                // vectors prints as "(1 2) (3 4)".
                case Array a: return "(" + Format(a) + ")";
                // Numbers print through double with at most ten decimals and no trailing zeros,
                // with '-' turned back into high minus: -2.5 gives "¯2.5" and 1/3 gives
                // "0.3333333333". A char goes to the default branch and prints as itself.
                case IConvertible c when !(value is char):
                    try { return Convert.ToDouble(c, CultureInfo.InvariantCulture).ToString("0.##########", CultureInfo.InvariantCulture).Replace('-', '¯'); }
                    catch (FormatException) { return value.ToString(); }
                default: return value.ToString();
            }
        }
    }
}
