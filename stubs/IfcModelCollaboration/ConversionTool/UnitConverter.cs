// Stand-in for the ConversionTool unit converter: millimetres to and from the current units. Imperial units are
// feet and inches to the nearest 1/16" (1000 mm is 3'-3 3/8"); metric units are millimetres. Parsing gives the
// size without its sign: callers put a leading "-" back themselves.
using System;
using System.Globalization;

namespace ConversionTool
{
    public class UnitConverter
    {
        private const double MmPerInch = 25.4;
        private readonly bool imperial;

        public UnitConverter(bool imperial) { this.imperial = imperial; }

        public string ConvertFromMmToCurrentUnits(double mm)
        {
            if (!imperial) return Math.Round(mm, 2).ToString("0.##", CultureInfo.InvariantCulture);
            var sixteenths = (long)Math.Round(Math.Abs(mm) / MmPerInch * 16, MidpointRounding.AwayFromZero);
            long feet = sixteenths / 192, inches = sixteenths % 192 / 16, fraction = sixteenths % 16, denominator = 16;
            while (fraction > 0 && fraction % 2 == 0)
            {
                fraction /= 2;
                denominator /= 2;
            }
            return (mm < 0 && sixteenths > 0 ? "-" : string.Empty) + (feet > 0 ? feet + "'-" : string.Empty) + inches
                + (fraction > 0 ? " " + fraction + "/" + denominator : string.Empty) + "\"";
        }

        public bool TryConvertFromMmToCurrentUnits(double mm, out string text)
        {
            text = ConvertFromMmToCurrentUnits(mm);
            return !double.IsNaN(mm) && !double.IsInfinity(mm);
        }

        /// <summary>Imperial text is feet with ' and/or inches with an optional fraction, e.g. 3'-3 3/8", 3', 39.37
        /// or 3/8"; a bare number is inches. False, and 0, when the text does not read.</summary>
        public bool TryConvertFromCurrentUnitsToMm(string text, out double mm)
        {
            mm = 0;
            var rest = (text ?? string.Empty).Trim().TrimStart('-').Trim();
            if (rest.Length == 0) return false;
            if (!imperial)
            {
                if (!double.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out var value)) return false;
                mm = Math.Abs(value);
                return true;
            }
            double feet = 0, inches = 0;
            var footMark = rest.IndexOf('\'');
            if (footMark >= 0)
            {
                if (!TryNumber(rest.Substring(0, footMark), out feet)) return false;
                rest = rest.Substring(footMark + 1).Trim().TrimStart('-').Trim();
            }
            rest = rest.TrimEnd('"').Trim();
            foreach (var part in rest.Split(new[] { ' ', '-' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var slash = part.IndexOf('/');
                if (slash < 0 && TryNumber(part, out var whole))
                {
                    inches += whole;
                }
                else if (slash > 0 && TryNumber(part.Substring(0, slash), out var numerator) && TryNumber(part.Substring(slash + 1), out var denominator) && denominator > 0)
                {
                    inches += numerator / denominator;
                }
                else
                {
                    return false;
                }
            }
            mm = (feet * 12 + inches) * MmPerInch;
            return true;
        }

        private static bool TryNumber(string text, out double value) =>
            double.TryParse(text.Trim(), NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out value);
    }
}
