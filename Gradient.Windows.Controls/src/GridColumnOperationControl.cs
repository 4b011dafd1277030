/*
 * Shows the result of a selectable column operation, such as a sum or average, for one data grid
 * column whose header context is the control's DataContext. Operations are discovered through MEF
 * exports in this assembly and cached in a static field shared by every instance. The result is
 * recomputed when the current operation changes or the ExecuteOperationCommand runs: the column's
 * numbers are pulled through DataGridExtensions and the operation's output is stored as text in
 * CurrentColumnOperationResult. Nothing is calculated until a ColumnHeaderContext is the
 * DataContext.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Collections.Generic;
using Gradient.Windows.Input;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Reflection;
using System.Linq;

namespace Gradient.Windows.Controls
{
    public class GridColumnOperationControl : Control
    {
        #region ColumnOperation
        public static readonly DependencyProperty ColumnOperationsProperty =
            DependencyProperty.Register("ColumnOperations", 
            typeof(IEnumerable<IGridColumnOperation>), 
            typeof(GridColumnOperationControl), 
            new UIPropertyMetadata(null));

        public IEnumerable<IGridColumnOperation> ColumnOperations
        {
            get { return (IEnumerable<IGridColumnOperation>)GetValue(ColumnOperationsProperty); }
            set { SetValue(ColumnOperationsProperty, value); }
        }
        /// <summary>
        /// Process-wide cache filled by the first instance's GetColumnOperations call and reused by
        /// all later instances.
        /// </summary>
        private static IEnumerable<IGridColumnOperation> columnOperations = null;

        public static readonly DependencyProperty CurrentColumnOperationProperty =
            DependencyProperty.Register("CurrentColumnOperation",
            typeof(IGridColumnOperation),
            typeof(GridColumnOperationControl),
            new UIPropertyMetadata(null, OnCurrentColumnOperationChanged));

        public IGridColumnOperation CurrentColumnOperation
        {
            get { return (IGridColumnOperation)GetValue(CurrentColumnOperationProperty); }
            set { SetValue(CurrentColumnOperationProperty, value); }
        }

        /// <summary>
        /// Selecting another operation recomputes immediately, but only once a DataContext exists.
        /// </summary>
        protected virtual void OnCurrentColumnOperationChanged(IGridColumnOperation newValue, IGridColumnOperation oldValue)
        {
            if (CanExecuteOperation(null))
                DoExecuteOperation(null);
        }

        private static void OnCurrentColumnOperationChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            GridColumnOperationControl control = sender as GridColumnOperationControl;
            if (control != null)
                control.OnCurrentColumnOperationChanged((IGridColumnOperation)e.NewValue, (IGridColumnOperation)e.OldValue);
        }

        public static readonly DependencyProperty CurrentColumnOperationResultProperty =
            DependencyProperty.Register("CurrentColumnOperationResult",
            typeof(string),
            typeof(GridColumnOperationControl),
            new UIPropertyMetadata(null));

        public string CurrentColumnOperationResult
        {
            get { return (string)GetValue(CurrentColumnOperationResultProperty); }
            set { SetValue(CurrentColumnOperationResultProperty, value); }
        }

        #endregion

        #region ExecuteOperationCommand
        public static readonly DependencyProperty ExecuteOperationCommandProperty =
            DependencyProperty.Register("ExecuteOperationCommand",
            typeof(ICommand),
            typeof(GridColumnOperationControl),
            new UIPropertyMetadata(null));

        public ICommand ExecuteOperationCommand
        {
            get { return (ICommand)GetValue(ExecuteOperationCommandProperty); }
            set { SetValue(ExecuteOperationCommandProperty, value); }
        }
        #endregion

        /// <summary>
        /// The order matters: operations must be loaded before the first one is selected. That
        /// selection fires the change callback, which computes nothing because DataContext is still
        /// null.
        /// </summary>
        public GridColumnOperationControl()
        {
            this.ColumnOperations = this.GetColumnOperations();
            // Lower Priority comes first, so Sum (1) is picked ahead of Average (2).
            this.CurrentColumnOperation = this.ColumnOperations.FirstOrDefault();
            this.ExecuteOperationCommand = new RelayCommand(DoExecuteOperation, CanExecuteOperation);
            this.DataContextChanged += OnDataContextChanged;
        }

        /// <summary>
        /// Builds a container over this assembly alone, so only operations exported from it are
        /// offered.
        /// </summary>
        private IEnumerable<IGridColumnOperation> GetColumnOperations()
        {
            if (GridColumnOperationControl.columnOperations == null)
            {
                Assembly currentAssembly = this.GetType().Assembly;
                AggregateCatalog catalog = new AggregateCatalog();
                catalog.Catalogs.Add(new AssemblyCatalog(currentAssembly));
                CompositionContainer container = new CompositionContainer(catalog);

                IEnumerable<IGridColumnOperation> availableOperations = container.GetExportedValues<IGridColumnOperation>();

                // OrderBy is deferred, so the cached value is a query that re-sorts the exported
                // instances each time it is enumerated.
                GridColumnOperationControl.columnOperations = availableOperations.OrderBy(operation => operation.Priority);
            }

            return GridColumnOperationControl.columnOperations;
        }

        /// <summary>
        /// Wires up only the first ColumnHeaderContext received; unsubscribing stops later
        /// DataContext changes from rebinding OnUpdate.
        /// </summary>
        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            ColumnHeaderContext context = this.DataContext as ColumnHeaderContext;
            if (context != null)
            {
                this.DataContextChanged -= OnDataContextChanged;

                context.OnUpdate = UpdateResult;
            }
        }

        /// <summary>
        /// Called through the context's OnUpdate delegate; it resets the displayed result to "None"
        /// rather than recomputing it.
        /// </summary>
        private void UpdateResult()
        {
            this.CurrentColumnOperationResult = "None";
        }

        /// <summary>
        /// Command guard, also used directly by the change handler; it does not check that the
        /// DataContext is a ColumnHeaderContext, which DoExecuteOperation tests itself.
        /// </summary>
        private bool CanExecuteOperation(object o)
        {
            return this.CurrentColumnOperation != null &&
                this.DataContext != null;
        }

        private void DoExecuteOperation(object o)
        {
            ColumnHeaderContext context = this.DataContext as ColumnHeaderContext;
            if (context == null)
            {
                return;
            }

            double[] columnValues;
            // A property pair with a sub-property reads a nested value per row; otherwise the
            // column is read by its plain property name.
            if (context.PropertyPair != null && context.PropertyPair.SubProperty != null)
                columnValues = DataGridExtensions.GetColumnValues(context.DataGrid, context.PropertyPair);
            else
                columnValues = DataGridExtensions.GetColumnValues(context.DataGrid, context.PropertyName);

            // A column whose values cannot be read shows "None" instead of a number.
            if (columnValues == null || this.CurrentColumnOperation == null)
            {
                this.CurrentColumnOperationResult = "None";
                return;
            }

            // ToString uses the current culture, so an average of 2.3 may appear as "2,3".
            this.CurrentColumnOperationResult = this.CurrentColumnOperation.Execute(columnValues).ToString();
        }
    }
}
