/*
 * Writes dates as month-day-year text and parses strings back into dates; private helpers match a
 * yyyy-MM-dd string and swap its month and day digits.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;

namespace PelsaNex.Helpers
{
    public class FormatHelper
    {
        public static string FormatDate(DateTime date)
        {
            return date.ToString("MM-dd-yyyy");
        }

        public static DateTime? FormatStringDate(string date)
        {
            if(date == null)
            {
                return null;
            }
            // Parsing follows the current culture and throws on text it cannot read; only null
            // gives null.
            return DateTime.Parse(date);
        }

        private static void ReplaceChar(StringBuilder txt, string date, int position, int current)
        {
            txt[position] = date[current];
        }

        private static void SwapChar(StringBuilder txt, string date, int position, int current)
        {
            ReplaceChar(txt, date, position, current);
            // Both reads use the unchanged source string, so the two characters truly exchange
            // places.
            ReplaceChar(txt, date, current, position);
        }

        private static string CultureNormalize(string normalizedDate)
        {
            StringBuilder builder = new StringBuilder(normalizedDate);
            // Indexes 5-6 hold the month and 8-9 the day, so "1234-56-78" becomes "1234-78-56".
            SwapChar(builder, normalizedDate, 5, 8);
            SwapChar(builder, normalizedDate, 6, 9);
            return builder.ToString();
        }

        private static string NormalizeDate(string date)
        {
            if(date == null)
            {
                return null;
            }
            Regex compiled = new Regex(@"^\d{4}-\d{2}-\d{2}$", RegexOptions.Compiled);
            return compiled.IsMatch(date) ? CultureNormalize(date) : null;
        }
    }
}
