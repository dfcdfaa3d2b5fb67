/*
 * Shows an element only when the bound value prints as non-empty text; null, or a value whose
 * ToString gives an empty string, collapses it.
 */
using System;
using System.Windows.Data;
using System.Windows;

namespace IXRIRIO.LanroDor
{
public class CStringSizeToVisibilityConverter : IValueConverter
{
      public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
      {
          if (value == null)
          {
              return Visibility.Collapsed;
          }
          // Whitespace-only text is not empty, so it still shows the element.
          if (String.IsNullOrEmpty(value.ToString()))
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
