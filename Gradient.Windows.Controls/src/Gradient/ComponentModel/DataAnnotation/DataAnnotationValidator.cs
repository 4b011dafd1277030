/*
 * Validates an instance of T against the ValidationAttribute annotations on its public properties.
 * The constructor reflects over T once and keeps, for each property with at least one such
 * attribute, a compiled getter and the attribute array, both keyed by property name. GetError(T)
 * runs every kept attribute and joins the non-empty messages of failing ones with newlines.
 * GetError(T, string) does the same for one named property, and returns an empty string when that
 * name has no annotations.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace Gradient.ComponentModel.DataAnnotation
{
    public class DataAnnotationValidator<T>

    {
        private Dictionary<string, ValidationAttribute[]> validators;
        private Dictionary<string, Func<T, object>> propertyGetters;

        public DataAnnotationValidator()
        {
            // Both dictionaries use the same filter, so they share keys; GetError(T) looks up
            // getters by validator keys and relies on this.
            this.propertyGetters = typeof(T).GetProperties().Where(p => GetValidations(p).Length > 0).ToDictionary(p => p.Name, p => GetValueGetter(p));
            this.validators = typeof(T).GetProperties().Where(p => GetValidations(p).Length > 0).ToDictionary(p => p.Name, p => GetValidations(p));
        }


        private static ValidationAttribute[] GetValidations(PropertyInfo propertyInfo)
        {
            return propertyInfo.GetCustomAttributes(typeof(ValidationAttribute), true) as ValidationAttribute[];
        }
        private static Func<T, object> GetValueGetter(PropertyInfo property)
        {
            var param = Expression.Parameter(typeof(T), "i");
            // TypeAs boxes value-type properties so one Func<T, object> fits every property;
            // compiling once avoids reflection on each validation.
            var cast = Expression.TypeAs(Expression.Property(param, property), typeof(object));
            return Expression.Lambda(cast, param).Compile() as Func<T, object>;
        }

        public string GetError(T value)
        {
            return string.Join(Environment.NewLine, validators
                .SelectMany(entry => entry.Value, (entry, validationAttributes) => new { entry, validationAttributes })
                .Where(a => !a.validationAttributes.IsValid(this.propertyGetters[a.entry.Key](value)))
                .Select(a => a.validationAttributes.ErrorMessage)
                .Where(line => line != null && line.Length > 0)
                .ToArray());
        }

        /// <summary>
        /// Messages here are joined without dropping empty ones.
        /// </summary>
        public string GetError(T item, string columnName)
        {
            if (this.propertyGetters.ContainsKey(columnName))
            {
                var value = this.propertyGetters[columnName](item);
                var errors = this.validators[columnName].Where(validationAttribute => !validationAttribute.IsValid(value)).Select(validationAttribute => validationAttribute.ErrorMessage).ToArray();
                return string.Join(Environment.NewLine, errors);
            }
            return String.Empty;
        }
    }
}
