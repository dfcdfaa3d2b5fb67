/*
 * Converts a bound bool to Visibility in reverse: true collapses the element and false shows it.
 */
using System;
using System.Windows.Data;
using System.Windows;

namespace IXRIRIO.LanroDor
{
public class CInversBooleanToVisibilityConverter : IValueConverter
{
      public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
      {
          // A null or non-bool value makes this unboxing cast throw.
          if ((bool)value)
          {
              return Visibility.Collapsed;
          }
          return Visibility.Visible;
      }

      public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
      {
          throw new NotImplementedException();
      }
}
}
