/*
 * Extension helpers that round values to two decimals, trim the last character from an EditText
 * whose text breaks digit limits, and parse date strings against several formats.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Android.Text;
using Android.Text.Style;
using Android.Widget;

namespace AlraRia
{
    public static class ObjectsExtensions
    {
        public static double ToDouble2(this object value)
        {
            if (string.IsNullOrEmpty(value?.ToString()))
                value = "0.00";

            // Rounds by formatting with "0.##" and parsing back, so 3.456 becomes "3.46" and then
            // 3.46; null or empty input yields 0.
            return Convert.ToDouble(Convert.ToDouble(value).ToString("0.##"));
        }

        public static  EditText ToLimitEditText(this EditText value, int preDecimal,int afterDecimal)
        {
            string afterEdittext = $"{value.Text}";

            // For afterDecimal 2 this builds "\.\d\d\d", which matches any text with three digits
            // after a dot, such as "1.234".
            String excessDecimalsPattern = @"\." + String.Join("", Enumerable.Repeat(@"\d", afterDecimal + 1));
            if (Regex.IsMatch(value.Text, excessDecimalsPattern))
            {
                // Only the final character is removed, then the cursor moves to the end.
                var newText = afterEdittext.Substring(0,afterEdittext.Length-1);
                value.SetText(newText, TextView.BufferType.Editable);
                value.SetSelection(newText.Length);
                return value;
            }
            else if (afterEdittext.Length > preDecimal && !afterEdittext.Contains("."))
            {
                var newText = afterEdittext.Substring(0, afterEdittext.Length - 1);
                value.SetText(newText, TextView.BufferType.Editable);
                value.SetSelection(newText.Length);
                return value;
            }
            return value;


        }


        public static DateTime ToDate(this string date,string format= "dd/MM/yyyy")
        {
            // On a failed parse, result stays DateTime.MinValue, which is returned.
            DateTime.TryParseExact(date, new[] { "dd-MM-yyyy hh:mm:ss", "dd-MM-yyyy HH:mm:ss",format }, CultureInfo.InvariantCulture,DateTimeStyles.None,out DateTime result);

            return result;
        }
    }
}
