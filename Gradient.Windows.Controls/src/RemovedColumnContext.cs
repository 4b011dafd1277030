/*
 * Groups a DataGridColumn with its header context, filter header and an index in one settable
 * record that has no behavior of its own.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Gradient.Windows.Controls
{
    internal class RemovedColumnContext
    {
        public DataGridColumn Column { get; set; }
        public ColumnHeaderContext HeaderContext { get; set; }
        public DataGridFilterHeader FilterHeader { get; set; }
        public int ColumnIndex { get; set; }
        #region Constructor
        
        
        public RemovedColumnContext()
        {
        }
        
        #endregion
    }
}
