/*
 * Describes one grid column by its name, type and read-only flag, plus Expression and Format texts
 * that raise property change notifications when set.
 */
using System;
using System.Windows.Controls;
using System.Reflection;

namespace Gradient.Windows.Controls
{
    public class Column : SchemaItem
    {
        private string expression;
        private string format;

        public Column()
        {
        }

        public string Expression
        {
            get { return expression; }
            set
            {
                expression = value;
                OnPropertyChanged("Expression");
            }
        }

        public string Format
        {
            get { return format; }
            set
            {
                format = value;
                OnPropertyChanged("Format");
            }
        }

        /// <summary>
        /// A property without a setter gives a read-only column, which ColumnGenerator binds one
        /// way.
        /// </summary>
        public Column (PropertyInfo propertyInfo)
        {
            Name = propertyInfo.Name;
            Type = propertyInfo.PropertyType;
            ReadOnly = !propertyInfo.CanWrite;
        }
    }
}
