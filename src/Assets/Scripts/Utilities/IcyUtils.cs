using System;
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace IcyUtils
{
    /// <summary>
    /// The game's shared helpers: number text, big-number safety, easing curves, small conversions.
    /// </summary>
    public static class Utilities
    {
        #region Large Numbers

        // Short-scale names, index 0 = 10^6, index i = 10^(3i + 6). The last one (10^306) covers every finite double.
        private static readonly string[] largeNumberNames =
        {
            "Million", "Billion", "Trillion", "Quadrillion", "Quintillion",
            "Sextillion", "Septillion", "Octillion", "Nonillion", "Decillion",
            "Undecillion", "Duodecillion", "Tredecillion", "Quattuordecillion", "Quindecillion",
            "Sexdecillion", "Septendecillion", "Octodecillion", "Novemdecillion", "Vigintillion",
            "Unvigintillion", "Duovigintillion", "Trevigintillion", "Quattuorvigintillion", "Quinvigintillion",
            "Sexvigintillion", "Septenvigintillion", "Octovigintillion", "Novemvigintillion", "Trigintillion",
            "Untrigintillion", "Duotrigintillion", "Tretrigintillion", "Quattuortrigintillion", "Quintrigintillion",
            "Sextrigintillion", "Septentrigintillion", "Octotrigintillion", "Novemtrigintillion", "Quadragintillion",
            "Unquadragintillion", "Duoquadragintillion", "Trequadragintillion", "Quattuorquadragintillion", "Quinquadragintillion",
            "Sexquadragintillion", "Septenquadragintillion", "Octoquadragintillion", "Novemquadragintillion", "Quinquagintillion",
            "Unquinquagintillion", "Duoquinquagintillion", "Trequinquagintillion", "Quattuorquinquagintillion", "Quinquinquagintillion",
            "Sexquinquagintillion", "Septenquinquagintillion", "Octoquinquagintillion", "Novemquinquagintillion", "Sexagintillion",
            "Unsexagintillion", "Duosexagintillion", "Tresexagintillion", "Quattuorsexagintillion", "Quinsexagintillion",
            "Sexsexagintillion", "Septensexagintillion", "Octosexagintillion", "Novemsexagintillion", "Septuagintillion",
            "Unseptuagintillion", "Duoseptuagintillion", "Treseptuagintillion", "Quattuorseptuagintillion", "Quinseptuagintillion",
            "Sexseptuagintillion", "Septenseptuagintillion", "Octoseptuagintillion", "Novemseptuagintillion", "Octogintillion",
            "Unoctogintillion", "Duooctogintillion", "Treoctogintillion", "Quattuoroctogintillion", "Quinoctogintillion",
            "Sexoctogintillion", "Septenoctogintillion", "Octooctogintillion", "Novemoctogintillion", "Nonagintillion",
            "Unnonagintillion", "Duononagintillion", "Trenonagintillion", "Quattuornonagintillion", "Quinnonagintillion",
            "Sexnonagintillion", "Septennonagintillion", "Octononagintillion", "Novemnonagintillion", "Centillion",
            "Uncentillion"
        };

        private const double FirstNamedNumber = 1000000d;

        /// <summary>
        /// Number text with its large-number name folded in: "12,345", "1.50 Million".
        /// </summary>
        public static string LargeNum(double value)
        {
            string define = CostToMoneyDefine(value);
            string number = LargeNumToString(value);
            // Below a million the name is empty and the number comes back with no trailing space.
            return define.Length > 0 ? number + " " + define : number;
        }

        /// <summary>
        /// As LargeNum, with string.Format patterns: format for the part shown before a name ("{0:N2}" -> "1.50 Million"),
        /// formatSmall for a number too small to have a name ("{0:N3}" -> "1.234").
        /// </summary>
        public static string LargeNum(double value, string format, string formatSmall)
        {
            // Fixed first so infinity or NaN prints as double.MaxValue with its name.
            value = FixMassiveDouble(value);
            double mantissa;
            string define;
            if (!SplitLargeNum(value, out mantissa, out define))
            {
                // InvariantCulture keeps commas for thousands and a dot for decimals on every
                // device locale.
                return string.Format(CultureInfo.InvariantCulture, formatSmall, value);
            }
            return string.Format(CultureInfo.InvariantCulture, format, mantissa) + " " + define;
        }

        /// <summary>
        /// The number part of a value as the top bar shows it: 1.5e6 -> "1.50" (its name comes from CostToMoneyDefine),
        /// 12345 -> "12,345", 12.5 -> "12.50".
        /// </summary>
        public static string LargeNumToString(double value)
        {
            value = FixMassiveDouble(value);
            double mantissa;
            string define;
            if (SplitLargeNum(value, out mantissa, out define))
            {
                // Cut, not rounded: 1,999,999 gives "1.99" before "Million".
                return TruncateDecimals(mantissa, 2).ToString("N2", CultureInfo.InvariantCulture);
            }

            double abs = Math.Abs(value);
            // From 1000 up, or for whole values, no decimals: 12345.9 -> "12,345". The 1e-9 lifts
            // a value a hair under a whole, 1999.9999999999, to "2,000".
            if (abs >= 1000 || abs == Math.Floor(abs))
            {
                // Sign times the floored size cuts towards zero: -1234.7 -> "-1,234".
                return (Math.Sign(value) * Math.Floor(abs + 1e-9)).ToString("N0", CultureInfo.InvariantCulture);
            }
            return TruncateDecimals(value, 2).ToString("N2", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The large-number name of a value ("Million", "Billion"...), or "" below a million.
        /// </summary>
        public static string CostToMoneyDefine(double value)
        {
            double mantissa;
            string define;
            SplitLargeNum(FixMassiveDouble(value), out mantissa, out define);
            return define;
        }

        // Splits a value of a million or more into the number shown (1 to 999.99...) and its name.
        // Answers false (and the value itself, no name) below a million.
        private static bool SplitLargeNum(double value, out double mantissa, out string define)
        {
            double abs = Math.Abs(value);
            if (double.IsNaN(abs) || abs < FirstNamedNumber)
            {
                mantissa = value;
                define = string.Empty;
                return false;
            }

            // Example: 4.2e7 -> exponent 7, group 2, scaled 42, index 0 -> "42 Million"; 1.5e9 ->
            // group 3, scaled 1.5 -> "Billion".
            int exponent = (int)Math.Floor(Math.Log10(abs));
            int group = exponent / 3;
            double scaled = abs / Math.Pow(10, group * 3);
            // Log10 can land a hair off at exact powers of ten
            if (scaled >= 1000)
            {
                group++;
                scaled /= 1000;
            }
            else if (scaled < 1 && group > 2)
            {
                // Only above group 2, so a value of a million or more is never moved below the
                // Million name.
                group--;
                scaled *= 1000;
            }

            int index = group - 2;
            mantissa = Math.Sign(value) * scaled;
            if (index < largeNumberNames.Length)
            {
                define = largeNumberNames[index];
            }
            else
            {
                // past the table: scientific style, "1.79" and "e308"
                mantissa = Math.Sign(value) * abs / Math.Pow(10, exponent);
                define = "e" + exponent;
            }
            return true;
        }

        // Cuts (does not round) to the given decimals, so 999.999 Million never reads "1,000.00 Million"
        // and a cost is never shown above the money it needs.
        private static double TruncateDecimals(double value, int decimals)
        {
            double scale = Math.Pow(10, decimals);
            double abs = Math.Abs(value);
            // The 1e-6 nudge absorbs floating point noise: 0.29 * 100 is 28.999999999999996, which
            // would otherwise cut to 0.28.
            return Math.Sign(value) * Math.Floor(abs * scale + 1e-6) / scale;
        }

        #endregion

        #region Doubles

        /// <summary>
        /// Keeps a double usable: infinity, NaN (overflow) and anything above MaxValue become double.MaxValue
        /// (negative infinity becomes -double.MaxValue).
        /// </summary>
        public static double FixMassiveDouble(this double value)
        {
            if (double.IsNaN(value) || double.IsPositiveInfinity(value) || value > double.MaxValue)
            {
                return double.MaxValue;
            }
            if (double.IsNegativeInfinity(value))
            {
                return -double.MaxValue;
            }
            return value;
        }

        /// <summary>
        /// Equality allowing for floating point noise (relative to the larger of the two).
        /// </summary>
        public static bool DoubleEquals(double a, double b)
        {
            // Catches equal infinities before the check below rejects them.
            if (a == b)
            {
                return true;
            }
            if (double.IsNaN(a) || double.IsNaN(b) || double.IsInfinity(a) || double.IsInfinity(b))
            {
                return false;
            }
            double largest = Math.Max(Math.Abs(a), Math.Abs(b));
            // Example: 1e9 and 1e9 + 0.5 count as equal; near zero the 1e-12 floor applies, so
            // 1e-13 equals 0.
            return Math.Abs(a - b) <= Math.Max(largest * 1e-9, 1e-12);
        }

        /// <summary>
        /// Rounds away floating point noise (to 6 significant digits): 2.4999999999 -> 2.5. Never turns a non-zero value into 0.
        /// </summary>
        public static double SimplifyFraction(this double value)
        {
            if (value == 0 || double.IsNaN(value) || double.IsInfinity(value))
            {
                return value;
            }
            // Example: 2.4999999999 has magnitude 0, so 5 decimals give 2.5; 1234.5678 has
            // magnitude 3, so 2 decimals give 1234.57.
            int magnitude = (int)Math.Floor(Math.Log10(Math.Abs(value)));
            int decimals = 5 - magnitude;
            if (decimals >= 0 && decimals <= 15)
            {
                return Math.Round(value, decimals);
            }
            // Math.Round accepts only 0 to 15 decimals, so values of a million or more, or below
            // 1e-10, are scaled by hand: 1.2345678e20 -> 1.23457e20.
            double scale = Math.Pow(10, decimals);
            double rounded = Math.Round(value * scale) / scale;
            // If the scale overflows or the result rounds to zero, the value comes back unchanged.
            return double.IsNaN(rounded) || double.IsInfinity(rounded) || rounded == 0 ? value : rounded;
        }

        // Above 10^this the power is kept finite by moving powers of ten into extraZeroes.
        private const double PowerOfTenLimit = 200;
        private const int MaxExtraZeroes = 1000;

        /// <summary>
        /// baseValue^exponent, kept finite: result * 10^extraZeroes is the power. extraZeroes is 0 while the power
        /// stays below 10^200; past that the powers of ten above it are pulled out (the caller multiplies them back).
        /// </summary>
        public static double PowWithPowersOfTen(double baseValue, long exponent, out int extraZeroes)
        {
            extraZeroes = 0;
            // A zero or negative base or exponent, NaN or infinity takes the plain power with
            // extraZeroes left at 0 (exponent 0 gives 1).
            if (baseValue <= 0 || exponent <= 0 || double.IsNaN(baseValue) || double.IsInfinity(baseValue))
            {
                return FixMassiveDouble(Math.Pow(baseValue, exponent));
            }

            double log = exponent * Math.Log10(baseValue);
            if (log <= PowerOfTenLimit)
            {
                return Math.Pow(baseValue, exponent);
            }

            // Example: 10^250 comes back as 10^200 with extraZeroes 50. The pull is capped at
            // 1000, so past 10^1200 the returned part exceeds 10^200 and is held at
            // double.MaxValue once it would overflow.
            double pulled = Math.Min(Math.Ceiling(log - PowerOfTenLimit), MaxExtraZeroes);
            extraZeroes = (int)pulled;
            return FixMassiveDouble(Math.Pow(10, log - pulled));
        }

        public static double Clamp(double value, double min, double max)
        {
            if (value < min)
            {
                return min;
            }
            if (value > max)
            {
                return max;
            }
            return value;
        }

        #endregion

        #region Easing

        /// <summary>
        /// Perlin's smootherstep of t clamped to 0..1: 6t^5 - 15t^4 + 10t^3.
        /// </summary>
        public static float SmootherStep(float t)
        {
            t = Mathf.Clamp01(t);
            // Horner form of the same polynomial: 0.5 maps to 0.5, and the curve is flat at both
            // ends.
            return t * t * t * (t * (t * 6 - 15) + 10);
        }

        /// <summary>
        /// From "from" to "to" along smootherstep(t).
        /// </summary>
        public static float SmootherStep(float from, float to, float t)
        {
            return from + (to - from) * SmootherStep(t);
        }

        /// <summary>
        /// From "from" to "to" along smootherstep(t) raised to power (a power above 1 starts slower).
        /// </summary>
        public static float SmootherStep(float from, float to, float t, float power)
        {
            return from + (to - from) * Mathf.Pow(SmootherStep(t), power);
        }

        /// <summary>
        /// t clamped to 0..1, raised to power (ease in for power above 1).
        /// </summary>
        public static float PowerClamp(this float t, float power)
        {
            return Mathf.Pow(Mathf.Clamp01(t), power);
        }

        /// <summary>
        /// 1 - t^power with t clamped to 0..1: PowerClamp's way back, from 1 at t = 0 to 0 at t = 1
        /// (the money text shrinking back, the tower's fling slowing down, its drag stiffening towards the hard cap).
        /// </summary>
        public static float PowerClampMinus1(float t, float power)
        {
            return 1 - Mathf.Pow(Mathf.Clamp01(t), power);
        }

        /// <summary>
        /// -1, 0 or 1 (Mathf.Sign answers 1 for 0).
        /// </summary>
        public static float SignZero(float value)
        {
            if (value > 0)
            {
                return 1;
            }
            if (value < 0)
            {
                return -1;
            }
            return 0;
        }

        #endregion

        #region Text

        /// <summary>
        /// A shop's timer text: under a minute the seconds in the given format ("45s", "0.5s" below a second),
        /// else as TimeConfiguration ("1m 05s", "2h 03m", "1d 02h").
        /// </summary>
        public static string SecondsTimeString(double seconds, string format)
        {
            seconds = FixMassiveDouble(seconds);
            if (seconds < 60)
            {
                // Zero and negatives read "0s"; format is used only from 1 to under 60 seconds.
                if (seconds <= 0)
                {
                    return "0s";
                }
                if (seconds < 1)
                {
                    // "0.##" rounds to two decimals and drops trailing zeros: 0.456 -> "0.46s",
                    // 0.5 -> "0.5s".
                    return seconds.ToString("0.##", CultureInfo.InvariantCulture) + "s";
                }
                return seconds.ToString(format, CultureInfo.InvariantCulture) + "s";
            }
            // From a minute up: 65 -> "1m 05s".
            return new TimeConfiguration(seconds).TimeToString();
        }

        /// <summary>
        /// The word as is for 1, else its plural: "Apartment" -> "Apartments", "Factory" -> "Factories", "Bus" -> "Buses".
        /// </summary>
        public static string PluralString(int count, string word)
        {
            // Only exactly 1 keeps the singular; 0 and negatives take the plural.
            if (count == 1 || string.IsNullOrEmpty(word))
            {
                return word;
            }

            string lower = word.ToLowerInvariant();
            string stem = word;
            string suffix;
            // A consonant before the final y swaps it for "ies"; after a vowel it takes a plain
            // "s": "Day" -> "Days".
            if (lower.Length > 1 && lower.EndsWith("y", StringComparison.Ordinal) && "aeiou".IndexOf(lower[lower.Length - 2]) < 0)
            {
                stem = word.Substring(0, word.Length - 1);
                suffix = "ies";
            }
            else if (lower.EndsWith("s", StringComparison.Ordinal) || lower.EndsWith("x", StringComparison.Ordinal) || lower.EndsWith("z", StringComparison.Ordinal) || lower.EndsWith("ch", StringComparison.Ordinal) || lower.EndsWith("sh", StringComparison.Ordinal))
            {
                suffix = "es";
            }
            else
            {
                suffix = "s";
            }

            // an all-caps word stays all caps: "CAFE" -> "CAFES"
            if (char.IsUpper(word[word.Length - 1]))
            {
                suffix = suffix.ToUpperInvariant();
            }
            return stem + suffix;
        }

        /// <summary>
        /// Opens the mail app on a "mailto:" link with the subject and body escaped.
        /// </summary>
        public static void SendEmail(string to, string subject, string body)
        {
            string url = "mailto:" + to + "?subject=" + EscapeMailText(subject) + "&body=" + EscapeMailText(body);
            Application.OpenURL(url);
        }

        // percent-encoding, spaces as %20 (mail apps show a '+' as it is)
        private static string EscapeMailText(string text)
        {
            return string.IsNullOrEmpty(text) ? string.Empty : Uri.EscapeDataString(text);
        }

        #endregion

        #region Json

        /// <summary>
        /// The text of the first node named key in a JSON document ("Items" -> its array as JSON), a string node's value
        /// as is; "" when there is no such node.
        /// </summary>
        public static string GetJSONNode(string key, string json)
        {
            // Text that is not valid JSON throws from JToken.Parse rather than giving "".
            JToken root = JToken.Parse(json);
            JToken node = null;

            JObject rootObject = root as JObject;
            if (rootObject != null)
            {
                // The root's own property wins; otherwise the first match in document order at any
                // depth. Names match case-sensitively.
                node = rootObject[key];
            }
            JContainer container = root as JContainer;
            if (node == null && container != null)
            {
                foreach (JToken descendant in container.Descendants())
                {
                    JProperty property = descendant as JProperty;
                    if (property != null && property.Name == key)
                    {
                        node = property.Value;
                        break;
                    }
                }
            }

            // A property set to JSON null is still found and comes back as the text "null".
            if (node == null)
            {
                return string.Empty;
            }
            if (node.Type == JTokenType.String)
            {
                // Unquoted: {"a":"x"} gives x, not "x" with quotes.
                return node.Value<string>();
            }
            // Compact text with no whitespace: [1,2].
            return node.ToString(Newtonsoft.Json.Formatting.None);
        }

        #endregion

        #region Collections

        /// <summary>
        /// The array's elements as a new List (empty for null).
        /// </summary>
        public static List<T> ArrayToList<T>(T[] array)
        {
            return array == null ? new List<T>() : new List<T>(array);
        }

        /// <summary>
        /// A random element (UnityEngine.Random), default(T) for an empty or null array.
        /// </summary>
        public static T RandomArrayElement<T>(this T[] array)
        {
            if (array == null || array.Length == 0)
            {
                return default(T);
            }
            // The int Random.Range leaves out its maximum, so every index from 0 to Length - 1 can
            // come up.
            return array[UnityEngine.Random.Range(0, array.Length)];
        }

        /// <summary>
        /// A random element (UnityEngine.Random), default(T) for an empty or null list.
        /// </summary>
        public static T RandomArrayElement<T>(this List<T> list)
        {
            if (list == null || list.Count == 0)
            {
                return default(T);
            }
            return list[UnityEngine.Random.Range(0, list.Count)];
        }

        #endregion

        #region Game

        // the gem packs on sale, smallest first
        private static readonly KeyValuePair<IAPKey, int>[] gemPacks =
        {
            new KeyValuePair<IAPKey, int>(IAPKey.Gems10, 10),
            new KeyValuePair<IAPKey, int>(IAPKey.Gems60, 60),
            new KeyValuePair<IAPKey, int>(IAPKey.Gems150, 150),
            new KeyValuePair<IAPKey, int>(IAPKey.Gems400, 400),
            new KeyValuePair<IAPKey, int>(IAPKey.Gems1000, 1000)
        };

        /// <summary>
        /// The smallest gem pack that covers the gems; the biggest pack when none does.
        /// </summary>
        public static IAPKey iapCurrencyNeeded(int gems)
        {
            // Relies on gemPacks being smallest first: 75 gems -> Gems150, 0 or fewer -> Gems10,
            // 5000 -> Gems1000.
            foreach (KeyValuePair<IAPKey, int> pack in gemPacks)
            {
                if (pack.Value >= gems)
                {
                    return pack.Key;
                }
            }
            return gemPacks[gemPacks.Length - 1].Key;
        }

        /// <summary>
        /// The buy multiplier after this one: x1 -> x10 -> x100 -> MAX -> x1.
        /// </summary>
        public static CostMulti Next(this CostMulti costMulti)
        {
            switch (costMulti)
            {
                case CostMulti.OneTimes:
                    return CostMulti.TenTimes;
                case CostMulti.TenTimes:
                    return CostMulti.HundredTimes;
                case CostMulti.HundredTimes:
                    return CostMulti.Max;
                // Max and any other value wrap round to x1.
                default:
                    return CostMulti.OneTimes;
            }
        }

        #endregion
    }

    /// <summary>
    /// A duration in seconds as short readable text: "1d 02h", "3h 05m", "12m 30s", "45s".
    /// </summary>
    public class TimeConfiguration
    {
        private readonly long days;
        private readonly int hours;
        private readonly int minutes;
        private readonly int seconds;

        public TimeConfiguration(double seconds)
        {
            if (double.IsNaN(seconds) || seconds < 0)
            {
                seconds = 0;
            }
            // whole seconds; a huge value is held at about 100 million days
            double total = Math.Floor(Math.Min(seconds, 8.64e12));

            // Example: 93784 s is 1 day, 2 h, 3 m, 4 s, shown as "1d 02h".
            days = (long)(total / 86400);
            double rest = total - days * 86400d;
            hours = (int)(rest / 3600);
            rest -= hours * 3600;
            minutes = (int)(rest / 60);
            rest -= minutes * 60;
            this.seconds = (int)rest;
        }

        public string TimeToString()
        {
            // Only the two largest units show, and the smaller ones are cut, not rounded: 1 d 2 h
            // 59 m reads "1d 02h".
            if (days > 0)
            {
                return days + "d " + hours.ToString("00") + "h";
            }
            if (hours > 0)
            {
                return hours + "h " + minutes.ToString("00") + "m";
            }
            if (minutes > 0)
            {
                return minutes + "m " + seconds.ToString("00") + "s";
            }
            // Under a minute, seconds without padding: "7s".
            return seconds + "s";
        }
    }
}
