/*
 * Provides the value converters that XAML bindings use to show graph styles and export choices: a
 * dash style becomes a stroke dash array, a point style with or without a color becomes a small
 * image, and an enum value drives a radio button. Inputs of the wrong type give null. ConvertBack
 * throws NotSupportedException in every converter except the enum one, so those bindings work one
 * way only.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;

namespace IXRIRIO.LanroDor
{
    [ValueConversion( typeof( TDashStyle ), typeof( DoubleCollection ) )]
    public class CDashStyleToStrokeDashArrayConverter : IValueConverter
    {
        #region IValueConverter Implementation

        public object Convert( object value, Type targetType, object parameter, System.Globalization.CultureInfo culture )
        {
            if( value is TDashStyle )
            {
                // The parameter divides each dash length, and an absent parameter leaves the
                // lengths unchanged.
                double width = 1;
                // TryParse sets width to 0 when it fails, so width is reset to 1 to avoid dividing
                // by zero. With parameter "2", a dash of 4 becomes 2.
                if( parameter != null && !double.TryParse( parameter.ToString( ), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out width ) )
                    width = 1;

                var result = new DoubleCollection( );

                // Dash lengths come from the same mapping CLineGraph uses for the pen that draws
                // graphs.
                foreach( var entry in CLineGraph.getDashStyleForTDashStyle( (TDashStyle)value ).Dashes )
                    result.Add( entry / width );

                return result;
            }
            else
                return null;
        }

        public object ConvertBack( object value, Type targetType, object parameter, System.Globalization.CultureInfo culture )
        {
            throw new NotSupportedException( );
        }

        #endregion
    }

    public class CDrawPointAndColorToImageMultiConverter : IMultiValueConverter
    {
        #region IMultiValueConverter Implementation

        public object Convert( Object[ ] values, Type targetType, object parameter, System.Globalization.CultureInfo culture )
        {
            // Expects the point style as the first value and the color as the second; any other
            // input, such as an unset value, gives null.
            if( values[ 0 ] is TDrawPointStyles && values[ 1 ] is Color )
            {
                var drawPointStyle = (TDrawPointStyles)values[ 0 ];
                var color = (Color)values[ 1 ];

                return CPointLineGraph.makeDrawPointImage( drawPointStyle, color );
            }
            else
                return null;
        }

        public object[ ] ConvertBack( object value, Type[ ] targetTypes, object parameter, System.Globalization.CultureInfo culture )
        {
            throw new NotSupportedException( );
        }

        #endregion
    }

    public class CDrawPointToImageConverter : IValueConverter
    {
        #region IValueConverter Implementation

        public object Convert( object value, Type targetType, object parameter, System.Globalization.CultureInfo culture )
        {
            if( value is TDrawPointStyles )
            {
                var drawPointStyle = (TDrawPointStyles)value;

                // With no color bound, the image is drawn in black.
                return CPointLineGraph.makeDrawPointImage( drawPointStyle, Colors.Black );
            }
            else
                return null;
        }

        public object ConvertBack( object value, Type targetType, object parameter, System.Globalization.CultureInfo culture )
        {
            throw new NotSupportedException( );
        }

        #endregion
    }

    /// <summary>
    /// Checks a radio button when an enum value is the member named by the parameter, for
    /// example "CSV_TAB", and sets that member when the button is checked.
    /// </summary>
    public class CEnumToBooleanConverter : IValueConverter
    {
        #region IValueConverter Implementation

        public object Convert( object value, Type targetType, object parameter, System.Globalization.CultureInfo culture )
        {
            // Compares the enum member's name with the parameter text, so the parameter must match
            // the name exactly, including case; a null value gives false.
            return value != null && value.ToString( ) == (string)parameter;
        }

        public object ConvertBack( object value, Type targetType, object parameter, System.Globalization.CultureInfo culture )
        {
            // An unchecked button leaves the value to the button that is checked now.
            if( (bool)value )
                return Enum.Parse( targetType, (string)parameter );
            return Binding.DoNothing;
        }

        #endregion
    }
}
