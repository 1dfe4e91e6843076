using System;
using System.Globalization;
using Xamarin.Forms;

namespace Galnoro.Mobile.Core.Converters
{
    /// <summary>
    /// Turns a UTC DateTime into local time. An Unspecified kind is taken as UTC.
    /// </summary>
    public class DateTimeToLocalConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is DateTime date)
                return date.ToLocalTime();

            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
