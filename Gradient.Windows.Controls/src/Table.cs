/*
 * A schema item for a table, holding a list of columns.
 */
namespace Gradient.Windows.Controls
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class Table : SchemaItem
    {
        private List<Column> columns;
        public List<Column> Columns
        {
            get { return this.columns; }
            set { this.columns = value; }
        }

        public Table()
        {
            this.columns = new List<Column>();
        }

        public Table(Type type)
        {
            this.Name = type.Name;

            // Takes the name from the type and builds one Column from each of its public
            // properties.
            this.Columns = type.GetProperties().Select(property => new Column(property)).ToList();
        }
    }
}
