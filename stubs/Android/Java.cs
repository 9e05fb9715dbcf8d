// Stand-in for the Java classes that Mono.Android binds (java.lang, java.util, java.text, java.io):
// only the members the app calls, computed with the .NET library.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Android.Runtime
{
    public interface IJavaObject : IDisposable { }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute { }
}

namespace Java.Lang
{
    /// <summary>Root of every platform class. Holds a boxed .NET value when made from one.</summary>
    public class Object : Android.Runtime.IJavaObject
    {
        internal object Boxed;

        public Object() { }

        /// <summary>
        /// Empty here, whereas in Mono.Android Dispose releases the object's Java reference.
        /// </summary>
        public void Dispose() { }

        public override string ToString() => Boxed != null ? Boxed.ToString() : base.ToString();

        public override bool Equals(object obj) =>
            Boxed != null && obj is Object other ? Equals(Boxed, other.Boxed) : base.Equals(obj);

        public override int GetHashCode() => Boxed != null ? Boxed.GetHashCode() : base.GetHashCode();

        /// <summary>The .NET value inside a boxed object (an int, a string, an array...), or the object itself.</summary>
        public static object Unbox(Object value) => value?.Boxed ?? value;

        public static implicit operator Object(int value) => new Object { Boxed = value };
        public static implicit operator Object(long value) => new Object { Boxed = value };
        public static implicit operator Object(bool value) => new Object { Boxed = value };
        public static implicit operator Object(double value) => new Object { Boxed = value };
        public static implicit operator Object(string value) => value == null ? null : new String(value);
        public static implicit operator Object(Object[] value) => value == null ? null : new Object { Boxed = value };

        internal static Object Box(object value) => value == null ? null : value as Object ?? new Object { Boxed = value };
    }

    public interface ICharSequence : Android.Runtime.IJavaObject
    {
        int Length();
    }

    public sealed class String : Object, ICharSequence
    {
        public String(string value) { Boxed = value ?? ""; }

        public String(byte[] bytes, int offset, int byteCount)
        {
            if (offset < 0 || byteCount < 0 || offset + byteCount > bytes.Length)
                throw new ArgumentOutOfRangeException(nameof(byteCount));
            Boxed = Encoding.UTF8.GetString(bytes, offset, byteCount);
        }

        public int Length() => ((string)Boxed).Length;

        public bool Contains(string text) => ((string)Boxed).Contains(text);
    }

    public sealed class Void : Object
    {
        private Void() { }
    }

    public sealed class Class : Object
    {
        private readonly Type type;

        private Class(Type type) { this.type = type; }

        public static Class FromType(Type type) => new Class(type);

        /// <summary>The name Fragment.Instantiate takes back.</summary>
        public string Name => type.AssemblyQualifiedName;
    }

    public class RuntimeException : System.Exception
    {
        public RuntimeException(string message) : base(message) { }
    }
}

namespace Java.IO
{
    public class IOException : System.Exception
    {
        public IOException(string message) : base(message) { }
    }
}

namespace Java.Util
{
    public enum CalendarField
    {
        Year = 1,
        Month = 2,
        DayOfMonth = 5,
        HourOfDay = 11,
        Minute = 12,
        Second = 13,
    }

    public sealed class Locale : Java.Lang.Object
    {
        internal readonly CultureInfo Culture;

        private Locale(string name) { Culture = CultureInfo.GetCultureInfo(name); }

        public static Locale Us { get; } = new Locale("en-US");
        public static Locale English { get; } = new Locale("en");
    }

    public sealed class Date : Java.Lang.Object
    {
        internal readonly DateTime Value;

        internal Date(DateTime value) { Value = value; }

        public Date() : this(DateTime.Now) { }

        /// <summary>
        /// Leaves out the time zone that java.util.Date.toString prints between the time and the
        /// year.
        /// </summary>
        public override string ToString() => Value.ToString("ddd MMM dd HH:mm:ss yyyy", CultureInfo.InvariantCulture);
    }

    public abstract class Calendar : Java.Lang.Object
    {
        internal DateTime Now;

        public static Calendar GetInstance(Locale locale) => new CalendarImpl { Now = DateTime.Now };

        public int Get(CalendarField field)
        {
            switch (field)
            {
                case CalendarField.Year: return Now.Year;
                case CalendarField.Month: return Now.Month - 1;
                case CalendarField.DayOfMonth: return Now.Day;
                case CalendarField.HourOfDay: return Now.Hour;
                case CalendarField.Minute: return Now.Minute;
                case CalendarField.Second: return Now.Second;
            }
            // Fields other than these six throw here, whereas java.util.Calendar.get answers for
            // every field.
            throw new ArgumentException("field " + field);
        }

        public Date Time => new Date(Now);
    }

    internal sealed class CalendarImpl : Calendar { }

    public sealed class UUID : Java.Lang.Object
    {
        private readonly Guid value;

        private UUID(Guid value) { this.value = value; }

        /// <summary>
        /// Guid.Parse throws FormatException and also accepts forms such as braced or unhyphenated
        /// text, whereas Java's UUID.fromString throws IllegalArgumentException.
        /// </summary>
        public static UUID FromString(string text) => new UUID(Guid.Parse(text));

        public override string ToString() => value.ToString();

        public override bool Equals(object obj) => obj is UUID other && other.value == value;

        public override int GetHashCode() => value.GetHashCode();
    }
}

namespace Java.Util.Regex
{
    public sealed class Pattern : Java.Lang.Object
    {
        private readonly System.Text.RegularExpressions.Regex regex;

        private Pattern(string pattern)
        {
            // In .NET, $ also matches before a final newline, so "abc\n" fits the pattern "abc"
            // here, whereas Java's matches() needs the whole input.
            regex = new System.Text.RegularExpressions.Regex("^(?:" + pattern + ")$");
        }

        public static Pattern Compile(string pattern) => new Pattern(pattern);

        public Matcher Matcher(string input) => new Matcher(regex, input ?? "");
    }

    public sealed class Matcher : Java.Lang.Object
    {
        private readonly System.Text.RegularExpressions.Regex regex;
        private readonly string input;

        internal Matcher(System.Text.RegularExpressions.Regex regex, string input)
        {
            this.regex = regex;
            this.input = input;
        }

        /// <summary>Whether the whole input matches, as java.util.regex.Matcher.matches().</summary>
        public bool Matches() => regex.IsMatch(input);
    }
}

namespace Java.Text
{
    using Java.Util;

    public class ParseException : System.Exception
    {
        /// <summary>
        /// The offset goes into the message here, whereas Java keeps the message as given and
        /// reports the offset through getErrorOffset.
        /// </summary>
        public ParseException(string message, int errorOffset) : base(message + " at " + errorOffset) { }
    }

    public abstract class DateFormat : Java.Lang.Object
    {
        public abstract string Format(Date date);

        public abstract Date Parse(string source);
    }

    /// <summary>
    /// Java date patterns: y M d H h m s S a E and quoted text. Parsing is lenient as Java's is:
    /// numbers may have fewer digits than the pattern letters and out-of-range hours roll over.
    /// </summary>
    public class SimpleDateFormat : DateFormat
    {
        private readonly List<(char letter, int count, string literal)> tokens = new List<(char, int, string)>();
        private readonly CultureInfo culture;

        public SimpleDateFormat(string pattern, Locale locale)
        {
            culture = locale.Culture;
            for (int i = 0; i < pattern.Length;)
            {
                char c = pattern[i];
                if (c == '\'')
                {
                    int end = pattern.IndexOf('\'', i + 1);
                    if (end < 0) end = pattern.Length;
                    // Two quotes inside quoted text end it and start a new literal, so 'it''s'
                    // yields "it" then "s" with no apostrophe, whereas Java reads '' there as one
                    // quote.
                    tokens.Add(('\0', 0, end == i + 1 ? "'" : pattern.Substring(i + 1, end - i - 1)));
                    i = end + 1;
                }
                else if (char.IsLetter(c))
                {
                    int j = i;
                    while (j < pattern.Length && pattern[j] == c) j++;
                    // Unknown letters are accepted here and throw only in Format or Parse, whereas
                    // Java's constructor throws IllegalArgumentException at once.
                    tokens.Add((c, j - i, null));
                    i = j;
                }
                else
                {
                    tokens.Add(('\0', 0, c.ToString()));
                    i++;
                }
            }
        }

        public override string Format(Date date)
        {
            var d = date.Value;
            var sb = new StringBuilder();
            foreach (var (letter, count, literal) in tokens)
            {
                switch (letter)
                {
                    case '\0': sb.Append(literal); break;
                    case 'y': sb.Append(count == 2 ? (d.Year % 100).ToString("00") : d.Year.ToString(new string('0', count))); break;
                    case 'M':
                        sb.Append(count >= 4 ? culture.DateTimeFormat.GetMonthName(d.Month)
                            : count == 3 ? culture.DateTimeFormat.GetAbbreviatedMonthName(d.Month)
                            : d.Month.ToString(new string('0', count)));
                        break;
                    case 'd': sb.Append(d.Day.ToString(new string('0', count))); break;
                    case 'H': sb.Append(d.Hour.ToString(new string('0', count))); break;
                    case 'h': sb.Append((d.Hour % 12 == 0 ? 12 : d.Hour % 12).ToString(new string('0', count))); break;
                    case 'm': sb.Append(d.Minute.ToString(new string('0', count))); break;
                    case 's': sb.Append(d.Second.ToString(new string('0', count))); break;
                    case 'S': sb.Append(d.Millisecond.ToString(new string('0', count))); break;
                    case 'a': sb.Append(d.Hour < 12 ? "AM" : "PM"); break;
                    case 'E':
                        sb.Append(count >= 4 ? culture.DateTimeFormat.GetDayName(d.DayOfWeek)
                            : culture.DateTimeFormat.GetAbbreviatedDayName(d.DayOfWeek));
                        break;
                    default: throw new ArgumentException("Unknown pattern character '" + letter + "'");
                }
            }
            return sb.ToString();
        }

        public override Date Parse(string source)
        {
            if (source == null) throw new ParseException("Unparseable date: null", 0);
            int pos = 0, year = 1970, month = 1, day = 1, hour = 0, minute = 0, second = 0, milli = 0;
            bool? pm = null;
            bool twelveHour = false;
            foreach (var (letter, count, literal) in tokens)
            {
                if (letter == '\0')
                {
                    foreach (char c in literal)
                    {
                        if (char.IsWhiteSpace(c)) { while (pos < source.Length && char.IsWhiteSpace(source[pos])) pos++; continue; }
                        if (pos >= source.Length || source[pos] != c) throw new ParseException("Unparseable date: \"" + source + "\"", pos);
                        pos++;
                    }
                    continue;
                }
                if (letter == 'a' || letter == 'E' || (letter == 'M' && count >= 3))
                {
                    int start = pos;
                    while (pos < source.Length && char.IsLetter(source[pos])) pos++;
                    string word = source.Substring(start, pos - start);
                    if (letter == 'a')
                    {
                        if (word.Equals("AM", StringComparison.OrdinalIgnoreCase)) pm = false;
                        else if (word.Equals("PM", StringComparison.OrdinalIgnoreCase)) pm = true;
                        else throw new ParseException("Unparseable date: \"" + source + "\"", start);
                    }
                    else if (letter == 'M')
                    {
                        int found = Array.FindIndex(culture.DateTimeFormat.MonthNames, n => n.Length > 0 && word.StartsWith(n.Substring(0, 3), StringComparison.OrdinalIgnoreCase));
                        if (found < 0) throw new ParseException("Unparseable date: \"" + source + "\"", start);
                        month = found + 1;
                    }
                    continue;
                }
                // Digits are read greedily, so with abutting numeric fields such as yyyyMMdd the
                // input "12345678" becomes one year value, whereas Java splits abutting fields by
                // the pattern's widths.
                int numberStart = pos;
                while (pos < source.Length && char.IsDigit(source[pos])) pos++;
                if (pos == numberStart) throw new ParseException("Unparseable date: \"" + source + "\"", pos);
                int value = int.Parse(source.Substring(numberStart, pos - numberStart), CultureInfo.InvariantCulture);
                switch (letter)
                {
                    case 'y': year = value; break;
                    case 'M': month = value; break;
                    case 'd': day = value; break;
                    case 'H': hour = value; break;
                    case 'h': hour = value; twelveHour = true; break;
                    case 'm': minute = value; break;
                    case 's': second = value; break;
                    case 'S': milli = value; break;
                    default: throw new ArgumentException("Unknown pattern character '" + letter + "'");
                }
            }
            if (twelveHour) hour = hour % 12 + (pm == true ? 12 : 0);
            else if (pm == true && hour < 12) hour += 12;
            var result = new DateTime(year, 1, 1).AddMonths(month - 1).AddDays(day - 1)
                .AddHours(hour).AddMinutes(minute).AddSeconds(second).AddMilliseconds(milli);
            return new Date(result);
        }
    }
}
