/*
 * Checks a bound value against data-annotation validation attributes, taken either from a
 * property's attributes or from a given list, and reports the first failure as a WPF validation
 * result.
 */
namespace Gradient.Windows.Controls
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.Globalization;
    using System.Linq;
    using System.Windows.Controls;
    using System.Reflection;

    public class AttributeValidationRule : ValidationRule
    {
        private IEnumerable<ValidationAttribute> validationAttributes;

        public AttributeValidationRule(PropertyInfo sourceProperty)
        {
            // Inherited attributes are included, and only those deriving from ValidationAttribute
            // are kept.
            this.validationAttributes = sourceProperty.GetCustomAttributes(true).OfType<ValidationAttribute>();
        }

        public AttributeValidationRule(IEnumerable<ValidationAttribute> validationAttributes)
        {
            this.validationAttributes = validationAttributes;
        }

        public override System.Windows.Controls.ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            object actualValue = value;
            // Each failing attribute formats its own message, and only the first one is returned;
            // if none fails, the result is valid.
            IEnumerable<string> validationErrors = this.validationAttributes.Where(a => !a.IsValid(actualValue)).Select(a => a.FormatErrorMessage(String.Empty));

            return validationErrors.Count() > 0 ? new System.Windows.Controls.ValidationResult(false, validationErrors.FirstOrDefault()) : new System.Windows.Controls.ValidationResult(true, null);
        }
    }
}
