using System;
using System.Linq;
using System.Text;

namespace WELROFEN.MapsDXNet
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public static class Extensions
    {
        private const string AplGlyphs = "\u2395\u2190\u2374\u236A\u2191\u2193\u2373\u235D\u2282\u2283\u236C\u2355\u2192\u22C4";
        private const string AplPlusWin = "\u0152\u201E\u00BD\u00AE\u2020\u2021\u00BC\u00A9\u203A\u0153\u00D0\u2022\u2026\u00AA";

        /// <summary>
        /// Turns the Unicode APL glyphs into the Windows-1252 characters that stand for them in
        /// APL+Win's character set; every other character stays.
        /// </summary>
        public static string ConvertAPLChars(this string text)
        {
            var result = new StringBuilder(text.Length);
            foreach (char c in text)
            {
                int i = AplGlyphs.IndexOf(c);
                result.Append(i < 0 ? c : AplPlusWin[i]);
            }
            return result.ToString();
        }

        /// <summary>The message of the exception followed by those of its inner exceptions.</summary>
        public static string MessageEx(this Exception ex)
        {
            var message = new StringBuilder(ex.Message);
            for (Exception inner = ex.InnerException; inner != null; inner = inner.InnerException)
                message.Append(Environment.NewLine).Append(inner.Message);
            return message.ToString();
        }

        /// <summary>A transposed copy when transpose is true, else the same array.</summary>
        public static T[,] Transpose<T>(this T[,] array, bool transpose)
        {
            if (!transpose)
                return array;
            var result = new T[array.GetLength(1), array.GetLength(0)];
            for (int i = 0; i < array.GetLength(0); i++)
                for (int j = 0; j < array.GetLength(1); j++)
                    result[j, i] = array[i, j];
            return result;
        }

        /// <summary>Each element of an array through Convert.ToDouble.</summary>
        public static double[] ToDoubleArray(this object array) => ((Array)array).Cast<object>().Select(Convert.ToDouble).ToArray();
    }
}
