// Stand-in for the Fusion framework's Fusion.UI.ConvertBooleanToInverse: a value converter that negates a boolean.
using System;
using System.Globalization;
using System.Windows.Data;

namespace Fusion.UI
{
    public sealed class ConvertBooleanToInverse : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value is bool && (bool)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value is bool && (bool)value);
        }
    }
}
