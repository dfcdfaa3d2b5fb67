/*
 * Formats a bound double through a CAxeCore as a one-way converter. The parameter must be an
 * object array holding the axe and then a format string. NaN yields an empty string and infinity
 * "---". ConvertBack throws.
 */
using System;
using System.Windows.Data;


namespace IXRIRIO.LanroDor
{
	/// <summary>
	/// Description of CAxeCoreToFixedFormatConverter.
	/// </summary>
	public class CAxeCoreToFixedFormatConverter:IValueConverter
	{
		#region IValueConverter implementation
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			object[] parameters = (object[])parameter;
			CAxeCore axe = (CAxeCore)parameters[0];
			string strFixedFormat = (string)parameters[1];
			double val = (double)value;
			// Infinite values become "---" instead of being passed to the number formatter.
			if (double.IsNaN(val)) return "";
			else if (double.IsInfinity(val)) return "---";
			else return axe.getFixedFormatNumber(val,strFixedFormat);
		}
		
		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotSupportedException();
		}
		#endregion
	}
}
