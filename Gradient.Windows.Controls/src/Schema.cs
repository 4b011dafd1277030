/*
 * Holds a mutable list of tables; the list starts empty and can be replaced through Tables.
 */
using System.Collections.Generic;

namespace Gradient.Windows.Controls
{
    public class Schema
    {
        private List<Table> tables;

        public Schema()
        {
            this.tables = new List<Table>();
        }

        public List<Table> Tables
        {
            get { return this.tables; }
            set { this.tables = value; }
        }
    }
}
