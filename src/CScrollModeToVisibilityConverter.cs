/*
 * Maps a bound TAxeScrollMode to Visibility: only the Scrollbar mode shows the element, and every
 * other mode collapses it.
 */
using System;
using System.Windows.Data;
using System.Windows;

namespace IXRIRIO.LanroDor
{
public class CScrollModeToVisibilityConverter : IValueConverter
{
      public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
      {
          // The value must be a boxed TAxeScrollMode; a null value makes the cast throw.
          if ((TAxeScrollMode)value == TAxeScrollMode.Scrollbar)
          {
              return Visibility.Visible;
          }
          return Visibility.Collapsed;
      }

      public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
      {
          throw new NotImplementedException();
      }
}
}
