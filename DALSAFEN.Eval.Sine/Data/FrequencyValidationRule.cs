/*
 * Binding-group rule that never rejects input. A NaN frequency on the group's first item is
 * replaced by 0, and RequestValue is raised.
 */
using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;

namespace DALSAFEN.Eval.Sine.Data
{
	public class FrequencyValidationRule : ValidationRule
	{
		public override ValidationResult Validate(object value, CultureInfo cultureInfo)
		{
			ProfileData profileData = ((BindingGroup)value).Items[0] as ProfileData;
			if (double.IsNaN(profileData.Frequency))
			{
				profileData.Frequency = 0.0;
				// With no subscriber, the frequency is still set to 0.
				if (FrequencyRequest.m_requestValue != null)
				{
					FrequencyRequest.m_requestValue(this, EventArgs.Empty);
				}
			}
			return ValidationResult.ValidResult;
		}
	}
}
