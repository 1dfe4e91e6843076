using System;
using System.Globalization;
using Xamarin.Forms;

namespace Galnoro.Mobile.Core.Converters
{
    /// <summary>
    /// Turns false into 0 and true into the size given as the converter parameter, e.g. to hide a
    /// grid column. Gives a GridLength when the target is one.
    /// </summary>
    public class BooleanToZeroConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var size = value is bool flag && flag
                ? System.Convert.ToDouble(parameter, CultureInfo.InvariantCulture)
                : 0;

            if (targetType == typeof(GridLength))
                return new GridLength(size);

            return size;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
