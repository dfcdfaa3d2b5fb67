using System.Windows;
using System.Windows.Media;
using System.Globalization;

namespace IXRIRIO.LanroDor
{
	/// <summary>
	/// Extended version of FormattedText with dependency object passed in constructor and constructed with textFormattingMode actual for passed in dependency object.
	/// </summary>
	public class CFormattedTextEx : FormattedText
	{

		/// <summary>
		/// Initializes new instance of the CFormattedTextEx class.
		/// </summary>
		/// <param name="a_depObject">the dependency object for which the textFormattingMode should be determined (usually this)</param>
		/// <param name="a_strText">text to be displayed.</param>
		/// <param name="a_culture">the culture in which the text is shown.</param>
		/// <param name="a_flowDirection">the direction in which the text flows.</param>
		/// <param name="a_typeFace">the typeface to be used for displaying text.</param>
		/// <param name="a_fFontSize">the font size.</param>
		/// <param name="a_brush">the brush used to draw the text.</param>
		public CFormattedTextEx(DependencyObject a_depObject, string a_strText, CultureInfo a_culture, FlowDirection a_flowDirection, Typeface a_typeFace, double a_fFontSize, Brush a_brush)
			: base(a_strText, a_culture, a_flowDirection, a_typeFace, a_fFontSize, a_brush, null, TextOptions.GetTextFormattingMode(a_depObject))
		{ }

	}

}
