using System;
using System.Windows.Controls;
using System.Globalization;

namespace IXRIRIO.LanroDor
{
	/// <summary>
	/// Validation rule deciding whether a given string can be translated into double floating point number.
	/// </summary>
	public class CFloatValidationRule : ValidationRule
	{

		/// <summary>
		/// Method performing validation.
		/// </summary>
		/// <param name="value">the object containing input value.</param>
		/// <param name="cultureInfo">information about actual culture.</param>
		/// <returns>result of the validation</returns>
		public override ValidationResult Validate(object value, CultureInfo cultureInfo)
		{
			double fResult;
			// Commas become dots and the invariant culture is used, so "1,5" and "1.5" both pass;
			// this means a comma can never act as a thousands separator.
			if (!Double.TryParse(value.ToString().Replace(",", "."), System.Globalization.NumberStyles.Float, CultureInfo.InvariantCulture, out fResult))
			{
				return new ValidationResult(false, null);
			}
			return ValidationResult.ValidResult;
		}

	}

}
