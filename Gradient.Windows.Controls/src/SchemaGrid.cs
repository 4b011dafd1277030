/*
 * Extends the WPF DataGrid so that its columns are generated from an item Type. When a Schema
 * table matches that Type, the table supplies the column order, the display names and any computed
 * expression columns. Header filters report their edits through a routed event, and the grid
 * records each header under its property name. A 500 ms DispatcherTimer then installs a predicate
 * on the default collection view that checks every active filter. Column commands (close, pin,
 * group, clear grouping, transfer value) receive the ColumnHeaderContext that each column header
 * holds. Two lock flags keep SelectedItems and a bound CurrentSelectedItems list in step without
 * echoing changes back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Reflection;
using Gradient.Windows.Input;
using System.Windows.Threading;
using System.Collections.Specialized;
using System.ComponentModel.DataAnnotations;
using Gradient.Windows.Controls;

namespace Gradient.Windows.Controls
{
    /// <summary>
    /// A DataGrid whose columns are rebuilt whenever Type is set to a non-null value. Its
    /// per-column state (filter headers, cached PropertyInfos, removed column names per type) is
    /// keyed by property or column name and is reset in BuildColumns.
    /// </summary>
    public class SchemaGrid : DataGrid
    {
        /// <summary>
        /// Click and filter-changed events are handled here as they bubble up from cells and
        /// headers, so cell and header templates need no code of their own. The timer is only
        /// started by later property changes and filter edits. Each tick applies the filter once
        /// and then stops the timer, so edits that arrive before the tick share one filter pass.
        /// </summary>
        public SchemaGrid()
        {
            AddHandler(Button.ClickEvent, new RoutedEventHandler(OnClick));
            AddHandler(DataGridFilterHeader.FilterChangedEvent, new DataGridFilterHeader.FilterChangedEventHandler(OnHeaderFilterChanged));
            filterTimer.Interval = TimeSpan.FromMilliseconds(500);
            filterTimer.Tick += OnFilterItems;

            // Each command receives the column's ColumnHeaderContext as its parameter. Only
            // clearing the grouping and transferring a value have a CanExecute check.
            CloseColumnCommand = new RelayCommand(DoRemoveColumn);
            PinColumnCommand = new RelayCommand(DoPinColumn);
            GroupColumnCommand = new RelayCommand(DoGroupColumn);
            ClearGroupingCommand = new RelayCommand(DoClearGrouping, CanClearGrouping);
            TransferValueCommand = new RelayCommand(DoTransferValue, CanTransferValue);

            // The copy handler records which rows were copied, and the Ctrl+V handler in OnKeyDown
            // recreates those rows.
            this.CopyingRowClipboardContent += this.OnCopyRow;
            this.KeyDown += this.OnKeyDown;

            // Selection synchronization
            this.SelectionChanged += OnInternalSelectionChanged;
        }

        #region Type settings

        /// <summary>
        /// Raised by OnClick when a button inside a cell belongs to a column whose property type
        /// implements IEnumerable. Note that string implements IEnumerable, so a string property
        /// also takes this route.
        /// </summary>
        public static readonly RoutedEvent ExpandListEvent =
            EventManager.RegisterRoutedEvent("ExpandList", RoutingStrategy.Bubble, typeof(ExpandListEventHandler), typeof(SchemaGrid));

        public event RoutedEventHandler ExpandList
        {
            add { AddHandler(ExpandListEvent, value); }
            remove { RemoveHandler(ExpandListEvent, value); }
        }

        /// <summary>
        /// Raised by OnClick for cell buttons whose property type is not IEnumerable.
        /// </summary>
        public static readonly RoutedEvent ExpandObjectEvent =
            EventManager.RegisterRoutedEvent("ExpandObject", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(SchemaGrid));

        public event RoutedEventHandler ExpandObject
        {
            add { AddHandler(ExpandObjectEvent, value); }
            remove { RemoveHandler(ExpandObjectEvent, value); }
        }

        /// <summary>
        /// An external list mirrored against the grid's SelectedItems. Changes made to it flow into
        /// the grid only if the list implements INotifyCollectionChanged; grid changes always flow
        /// into it while it is non-null.
        /// </summary>
        public static readonly DependencyProperty CurrentSelectedItemsProperty =
            DependencyProperty.Register("CurrentSelectedItems", typeof(IList), typeof(SchemaGrid),
            new UIPropertyMetadata(null, new PropertyChangedCallback(OnCurrentSelectedItemsChanged)));

        public IList CurrentSelectedItems
        {
            get { return (IList)GetValue(CurrentSelectedItemsProperty); }
            set { SetValue(CurrentSelectedItemsProperty, value); }
        }

        /// <summary>
        /// Moves the CollectionChanged subscription from the old list to the new one, then forces a
        /// full sync. The handler ignores its arguments, so passing null as the event args is
        /// enough.
        /// </summary>
        protected virtual void OnCurrentSelectedItemsChanged(IList newValue, IList oldValue)
        {
            // Listen for changes when we can.
            INotifyCollectionChanged newObservable = newValue as INotifyCollectionChanged;
            INotifyCollectionChanged oldObservable = oldValue as INotifyCollectionChanged;
            if (newObservable != null)
                newObservable.CollectionChanged += OnExternalSelectionChanged;
            if (oldObservable != null)
                oldObservable.CollectionChanged -= OnExternalSelectionChanged;

            // Do initial synchronization:
            OnExternalSelectionChanged(this, null);
        }

        /// <summary>
        /// Static property-changed callback that forwards to the virtual instance method. The other
        /// dependency properties below use the same pattern.
        /// </summary>
        private static void OnCurrentSelectedItemsChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            SchemaGrid sgrid = sender as SchemaGrid;
            if (sgrid != null)
                sgrid.OnCurrentSelectedItemsChanged((IList)e.NewValue, (IList)e.OldValue);
        }

        // Stuff to synchronize selection
        bool lockExternalSelection, lockInternalSelection;

        /// <summary>
        /// Makes SelectedItems match CurrentSelectedItems by adding missing items and removing
        /// extra ones. The removal loop works on a snapshot because SelectedItems changes inside
        /// the loop. Example: the grid holds {A,B} and the external list holds {B,C}; C is added
        /// and A is removed, leaving {B,C}.
        /// </summary>
        private void OnExternalSelectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Set while OnInternalSelectionChanged writes to the external list, whose
            // CollectionChanged would otherwise re-enter this method and fight the write.
            if (lockExternalSelection)
                return;
            // A null external list clears the grid's selection. The SelectionChanged this raises
            // returns early in OnInternalSelectionChanged, because CurrentSelectedItems is null.
            if (CurrentSelectedItems == null)
            {
                SelectedItems.Clear();
                return;
            }

            // Suppresses OnInternalSelectionChanged, so the additions and removals below are not
            // copied straight back into CurrentSelectedItems.
            lockInternalSelection = true;
            var temp = SelectedItems.OfType<object>().ToList();
            foreach (var item in CurrentSelectedItems)
                if (!SelectedItems.Contains(item))
                    SelectedItems.Add(item);
            foreach (var item in temp)
                if (!CurrentSelectedItems.Contains(item))
                    SelectedItems.Remove(item);
            lockInternalSelection = false;
        }

        /// <summary>
        /// Reverse direction: makes CurrentSelectedItems match SelectedItems. It compares against a
        /// snapshot of the external list, so adding and removing items inside the loops does not
        /// disturb the comparison. It does nothing while no external list is bound.
        /// </summary>
        private void OnInternalSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (lockInternalSelection || CurrentSelectedItems == null)
                return;

            lockExternalSelection = true;
            var temp = CurrentSelectedItems.OfType<object>().ToList();
            foreach (var item in SelectedItems)
                if (!temp.Contains(item))
                    CurrentSelectedItems.Add(item);
            foreach (var item in temp)
                if (!SelectedItems.Contains(item))
                    CurrentSelectedItems.Remove(item);
            lockExternalSelection = false;
        }


        /// <summary>
        /// Written by UpdateGrouping. No change callback is registered, so setting it directly does
        /// not regroup the view until the ItemsSource changes.
        /// </summary>
        public static readonly DependencyProperty GroupPropertyNameProperty =
            DependencyProperty.Register("GroupPropertyName", typeof(string), typeof(SchemaGrid),
            new UIPropertyMetadata(null));

        public string GroupPropertyName
        {
            get { return (string)GetValue(GroupPropertyNameProperty); }
            set { SetValue(GroupPropertyNameProperty, value); }
        }


        /// <summary>
        /// Setting a non-null Type rebuilds every column; setting null leaves the current columns
        /// in place.
        /// </summary>
        public static readonly DependencyProperty TypeProperty =
            DependencyProperty.Register("Type", typeof(Type), typeof(SchemaGrid),
            new UIPropertyMetadata(null, new PropertyChangedCallback(OnTypeChanged)));

        public Type Type
        {
            get { return (Type)GetValue(TypeProperty); }
            set { SetValue(TypeProperty, value); }
        }

        /// <summary>
        /// Schema is only read while the columns are built, so Schema must be set before Type for
        /// its tables to shape the columns.
        /// </summary>
        protected virtual void OnTypeChanged(Type newValue, Type oldValue)
        {
            if (newValue != null)
                this.BuildColumns(newValue);
        }

        private static void OnTypeChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            SchemaGrid sgrid = sender as SchemaGrid;
            if (sgrid != null)
                sgrid.OnTypeChanged((Type)e.NewValue, (Type)e.OldValue);
        }


        /// <summary>
        /// Text entered by the user for DoTransferValue. It is parsed according to the target
        /// property's type and reset to an empty string after every transfer attempt.
        /// </summary>
        public static readonly DependencyProperty TransferValueProperty =
            DependencyProperty.Register("TransferValue", typeof(string), typeof(SchemaGrid),
            new UIPropertyMetadata(null));

        public string TransferValue
        {
            get { return (string)GetValue(TransferValueProperty); }
            set { SetValue(TransferValueProperty, value); }
        }


        /// <summary>
        /// Has no effect of its own when changed. BuildColumns and FinalizeDataGridColumn read it
        /// the next time the columns are generated.
        /// </summary>
        public static readonly DependencyProperty SchemaProperty =
            DependencyProperty.Register("Schema", typeof(Schema), typeof(SchemaGrid),
            new UIPropertyMetadata(null, new PropertyChangedCallback(OnSchemaChanged)));

        public Schema Schema
        {
            get { return (Schema)GetValue(SchemaProperty); }
            set { SetValue(SchemaProperty, value); }
        }

        protected virtual void OnSchemaChanged(Schema newValue, Schema oldValue)
        {
        }

        private static void OnSchemaChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            SchemaGrid sgrid = sender as SchemaGrid;
            if (sgrid != null)
                sgrid.OnSchemaChanged((Schema)e.NewValue, (Schema)e.OldValue);
        }


        /// <summary>
        /// Passed to ColumnGenerator only when columns are generated from a schema table.
        /// </summary>
        public static readonly DependencyProperty TargetNullValueProperty =
            DependencyProperty.Register("TargetNullValue", typeof(object), typeof(SchemaGrid),
            new UIPropertyMetadata(null, new PropertyChangedCallback(OnTargetNullValueChanged)));

        public object TargetNullValue
        {
            get { return GetValue(TargetNullValueProperty); }
            set { SetValue(TargetNullValueProperty, value); }
        }

        private static void OnTargetNullValueChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            SchemaGrid sgrid = sender as SchemaGrid;
            if (sgrid != null)
                sgrid.TargetNullValue = e.NewValue;
        }


        /// <summary>
        /// Cell style for columns whose type is a collection with an element type that has its own
        /// schema table.
        /// </summary>
        public static readonly DependencyProperty ListNavigationCellStyleProperty =
            DependencyProperty.Register("ListNavigationCellStyle", typeof(Style), typeof(SchemaGrid),
                new UIPropertyMetadata(null));

        public Style ListNavigationCellStyle
        {
            get { return (Style)GetValue(ListNavigationCellStyleProperty); }
            set { SetValue(ListNavigationCellStyleProperty, value); }
        }


        /// <summary>
        /// Cell style for columns whose type itself has a schema table.
        /// </summary>
        public static readonly DependencyProperty SingleNavigationCellStyleProperty =
            DependencyProperty.Register("SingleNavigationCellStyle", typeof(Style), typeof(SchemaGrid),
                new UIPropertyMetadata(null));

        public Style SingleNavigationCellStyle
        {
            get { return (Style)GetValue(SingleNavigationCellStyleProperty); }
            set { SetValue(SingleNavigationCellStyleProperty, value); }
        }


        /// <summary>
        /// Fallback header style for any column that matches none of the more specific cases in
        /// FinalizeDataGridColumn.
        /// </summary>
        public static readonly DependencyProperty TextFilterHeaderStyleProperty =
            DependencyProperty.Register("TextFilterHeaderStyle", typeof(Style), typeof(SchemaGrid),
                new UIPropertyMetadata(null));

        public Style TextFilterHeaderStyle
        {
            get { return (Style)GetValue(TextFilterHeaderStyleProperty); }
            set { SetValue(TextFilterHeaderStyleProperty, value); }
        }


        /// <summary>
        /// Header style used for both kinds of navigation column in place of a filter header.
        /// </summary>
        public static readonly DependencyProperty NormalHeaderStyleProperty =
            DependencyProperty.Register("NormalHeaderStyle", typeof(Style), typeof(SchemaGrid),
                new UIPropertyMetadata(null));

        public Style NormalHeaderStyle
        {
            get { return (Style)GetValue(NormalHeaderStyleProperty); }
            set { SetValue(NormalHeaderStyleProperty, value); }
        }

        /// <summary>
        /// Chosen for bool and bool? columns.
        /// </summary>
        public static readonly DependencyProperty BoolFilterHeaderStyleProperty =
            DependencyProperty.Register("BoolFilterHeaderStyle", typeof(Style), typeof(SchemaGrid),
                new UIPropertyMetadata(null));

        public Style BoolFilterHeaderStyle
        {
            get { return (Style)GetValue(BoolFilterHeaderStyleProperty); }
            set { SetValue(BoolFilterHeaderStyleProperty, value); }
        }


        /// <summary>
        /// Chosen for columns that IsTypeNumeric accepts.
        /// </summary>
        public static readonly DependencyProperty NumberFilterHeaderStyleProperty =
            DependencyProperty.Register("NumberFilterHeaderStyle", typeof(Style), typeof(SchemaGrid),
                new UIPropertyMetadata(null));

        public Style NumberFilterHeaderStyle
        {
            get { return (Style)GetValue(NumberFilterHeaderStyleProperty); }
            set { SetValue(NumberFilterHeaderStyleProperty, value); }
        }


        /// <summary>
        /// Chosen for DateTime and DateTime? columns.
        /// </summary>
        public static readonly DependencyProperty DateFilterHeaderStyleProperty =
            DependencyProperty.Register("DateFilterHeaderStyle", typeof(Style), typeof(SchemaGrid),
                new UIPropertyMetadata(null));

        public Style DateFilterHeaderStyle
        {
            get { return (Style)GetValue(DateFilterHeaderStyleProperty); }
            set { SetValue(DateFilterHeaderStyleProperty, value); }
        }


        /// <summary>
        /// Chosen for enum columns, in FinalizeDataGridColumn only after the numeric check.
        /// </summary>
        public static readonly DependencyProperty EnumFilterHeaderStyleProperty =
            DependencyProperty.Register("EnumFilterHeaderStyle", typeof(Style), typeof(SchemaGrid),
                new UIPropertyMetadata(null));

        public Style EnumFilterHeaderStyle
        {
            get { return (Style)GetValue(EnumFilterHeaderStyleProperty); }
            set { SetValue(EnumFilterHeaderStyleProperty, value); }
        }


        /// <summary>
        /// False by default. While it is false, FilterCallback lets every row through, but the
        /// headers keep their filter state.
        /// </summary>
        public static readonly DependencyProperty ShowFilterHeaderProperty =
            DependencyProperty.Register("ShowFilterHeader", typeof(bool), typeof(SchemaGrid),
            new UIPropertyMetadata(false, new PropertyChangedCallback(OnShowFilterHeaderChanged)));

        public bool ShowFilterHeader
        {
            get { return (bool)GetValue(ShowFilterHeaderProperty); }
            set { SetValue(ShowFilterHeaderProperty, value); }
        }

        /// <summary>
        /// Hidden, unlike Collapsed, keeps the space the headers take in layout. The timer is
        /// restarted so that the predicate is re-evaluated with the new setting.
        /// </summary>
        protected virtual void OnShowFilterHeaderChanged(bool newValue, bool oldValue)
        {
            FilterHeaderVisibility = newValue ? Visibility.Visible : Visibility.Hidden;
            filterTimer.Start();
        }

        private static void OnShowFilterHeaderChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            SchemaGrid sgrid = sender as SchemaGrid;
            if (sgrid != null)
                sgrid.OnShowFilterHeaderChanged((bool)e.NewValue, (bool)e.OldValue);
        }


        /// <summary>
        /// Only written by OnShowFilterHeaderChanged.
        /// </summary>
        public static readonly DependencyProperty FilterHeaderVisibilityProperty =
            DependencyProperty.Register("FilterHeaderVisibility", typeof(Visibility), typeof(SchemaGrid),
            new UIPropertyMetadata(Visibility.Visible));

        public Visibility FilterHeaderVisibility
        {
            get { return (Visibility)GetValue(FilterHeaderVisibilityProperty); }
            set { SetValue(FilterHeaderVisibilityProperty, value); }
        }

        /// <summary>
        /// The command properties are dependency properties so that header templates can bind to
        /// them. The constructor fills them with RelayCommands.
        /// </summary>
        public static readonly DependencyProperty TransferValueCommandProperty =
            DependencyProperty.Register("TransferValueCommand", typeof(ICommand), typeof(SchemaGrid),
                new UIPropertyMetadata(null));

        public ICommand TransferValueCommand
        {
            get { return (ICommand)GetValue(TransferValueCommandProperty); }
            set { SetValue(TransferValueCommandProperty, value); }
        }

        public static readonly DependencyProperty CloseColumnCommandProperty =
            DependencyProperty.Register("CloseColumnCommand", typeof(ICommand), typeof(SchemaGrid),
                new UIPropertyMetadata(null));

        public ICommand CloseColumnCommand
        {
            get { return (ICommand)GetValue(CloseColumnCommandProperty); }
            set { SetValue(CloseColumnCommandProperty, value); }
        }

        public static readonly DependencyProperty GroupColumnCommandProperty =
            DependencyProperty.Register("GroupColumnCommand", typeof(ICommand), typeof(SchemaGrid),
                new UIPropertyMetadata(null));

        public ICommand GroupColumnCommand
        {
            get { return (ICommand)GetValue(GroupColumnCommandProperty); }
            set { SetValue(GroupColumnCommandProperty, value); }
        }


        public static readonly DependencyProperty ClearGroupingCommandProperty =
            DependencyProperty.Register("ClearGroupingCommand", typeof(ICommand), typeof(SchemaGrid),
                new UIPropertyMetadata(null));

        public ICommand ClearGroupingCommand
        {
            get { return (ICommand)GetValue(ClearGroupingCommandProperty); }
            set { SetValue(ClearGroupingCommandProperty, value); }
        }

        public static readonly DependencyProperty PinColumnCommandProperty =
            DependencyProperty.Register("PinColumnCommand", typeof(ICommand), typeof(SchemaGrid),
                new UIPropertyMetadata(null));

        public ICommand PinColumnCommand
        {
            get { return (ICommand)GetValue(PinColumnCommandProperty); }
            set { SetValue(PinColumnCommandProperty, value); }
        }

        /// <summary>
        /// Used for schema columns that have an Expression. The converter receives the row item,
        /// with the expression as its parameter. If no converter is set, expression columns are
        /// generated as ordinary columns instead.
        /// </summary>
        public static readonly DependencyProperty ColumnExpressionConverterProperty =
            DependencyProperty.Register("ColumnExpressionConverter", typeof(IValueConverter), typeof(SchemaGrid),
                new UIPropertyMetadata(null));

        public IValueConverter ColumnExpressionConverter
        {
            get { return (IValueConverter)GetValue(ColumnExpressionConverterProperty); }
            set { SetValue(ColumnExpressionConverterProperty, value); }
        }

        #region IsPinned Property

        /// <summary>
        /// Attached to columns by DoPinColumn to mark whether they are pinned. The grid itself
        /// reads FrozenColumnCount, not this flag.
        /// </summary>
        public static readonly DependencyProperty IsPinnedProperty =
            DependencyProperty.RegisterAttached("IsPinned", typeof(bool), typeof(SchemaGrid),
            new FrameworkPropertyMetadata(false));

        public static bool GetIsPinned(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsPinnedProperty);
        }

        public static void SetIsPinned(DependencyObject obj, bool value)
        {
            obj.SetValue(IsPinnedProperty, value);
        }

        #endregion

        #region CurrentItems Property

        /// <summary>
        /// Reassigned on every Items change. The value is a deferred LINQ query over Items, so
        /// enumerating it reflects the Items collection at that moment.
        /// </summary>
        public static readonly DependencyProperty CurrentItemsProperty =
            DependencyProperty.Register("CurrentItems", typeof(IEnumerable<object>), typeof(SchemaGrid),
                new UIPropertyMetadata(null));

        public IEnumerable<object> CurrentItems
        {
            get { return (IEnumerable<object>)GetValue(CurrentItemsProperty); }
            set { SetValue(CurrentItemsProperty, value); }
        }

        #endregion

        #region IsPropertyValidationEnabled Property

        public static readonly DependencyProperty IsPropertyValidationEnabledProperty =
            DependencyProperty.Register("IsPropertyValidationEnabled", typeof(bool), typeof(SchemaGrid),
                new UIPropertyMetadata(true, new PropertyChangedCallback(OnIsPropertyValidationEnabledChanged)));

        public bool IsPropertyValidationEnabled
        {
            get { return (bool)GetValue(IsPropertyValidationEnabledProperty); }
            set { SetValue(IsPropertyValidationEnabledProperty, value); }
        }

        /// <summary>
        /// For every bound column with a Binding and a ColumnHeaderContext header, this either
        /// installs the attribute-based validation rule for the matching property of Type or clears
        /// all of that binding's rules. Enabling relies on Type being set, which holds whenever
        /// BuildColumns created the columns.
        /// </summary>
        protected virtual void OnIsPropertyValidationEnabledChanged(bool newValue, bool oldValue)
        {
            // foreach column with a binding, either clear the validation rules
            // or get the validation rules from the property
            foreach (DataGridColumn column in Columns)
            {
                var boundColumn = column as DataGridBoundColumn;
                if (boundColumn != null)
                {
                    var binding = boundColumn.Binding as Binding;
                    if (binding != null)
                    {
                        var headerContext = column.Header as ColumnHeaderContext;
                        if (headerContext != null)
                        {
                            if (newValue == true)
                            {
                                PropertyInfo property = Type.GetProperties().Where(p => p.Name == headerContext.PropertyName).FirstOrDefault();
                                if (property != null)
                                {
                                    EnablePropertyValidation(binding, property);
                                }
                            }
                            else
                                DisablePropertyValidation(binding);
                        }
                    }
                }
            }
        }

        private static void OnIsPropertyValidationEnabledChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            SchemaGrid sgrid = sender as SchemaGrid;
            if (sgrid != null)
                sgrid.OnIsPropertyValidationEnabledChanged((bool)e.NewValue, (bool)e.OldValue);
        }

        #endregion

        #endregion

        #region Overrides

        /// <summary>
        /// Runs after the base class updates Items, so CurrentItems always refers to the updated
        /// collection.
        /// </summary>
        protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);
            CurrentItems = Items.OfType<object>();
        }

        /// <summary>
        /// References to the rows selected at the last copy. Pasting recreates these objects and
        /// does not read the clipboard text.
        /// </summary>
        List<object> clipboardRows;

        /// <summary>
        /// CopyingRowClipboardContent fires for each copied row, and every call captures the whole
        /// selection. An empty selection keeps the previous snapshot.
        /// </summary>
        private void OnCopyRow(object sender, DataGridRowClipboardEventArgs e)
        {
            if (SelectedItems == null || SelectedItems.Count == 0)
                return;

            clipboardRows = SelectedItems.OfType<object>().ToList();
        }

        /// <summary>
        /// Pastes by cloning each copied row into a new instance of Type and appending it to
        /// ItemsSource. The copy is shallow: property values are assigned as they are, so
        /// reference-typed values end up shared between the old and new rows.
        /// </summary>
        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            // Requires Ctrl alone; Ctrl+Shift+V or Ctrl+Alt+V are ignored.
            if (Keyboard.Modifiers != ModifierKeys.Control || e.Key != Key.V)
                return;

            if (Schema == null || Type == null || IsReadOnly || clipboardRows == null || clipboardRows.Count == 0)
                return;

            // New rows go into the source collection, so sources that are not an IList cannot
            // receive pasted rows.
            IList itemsSource = ItemsSource as IList;
            if (itemsSource == null)
                return;

            try
            {
                foreach (object oldItem in clipboardRows)
                {
                    // Needs a public parameterless constructor. If Type has none, the call fails
                    // and the outer catch shows its message, leaving earlier pasted rows in place.
                    object newItem = Type.GetConstructor(new Type[] { }).Invoke(new object[] { });
                    foreach (PropertyInfo property in Type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
                    {
                        // Each property is copied on its own, so read-only properties, indexers or
                        // rows of another type only skip that property and leave its default
                        // value.
                        try
                        {
                            object value = property.GetValue(oldItem, null);
                            property.SetValue(newItem, value, null);
                        }
                        catch (Exception ex)
                        { }
                    }
                    itemsSource.Add(newItem);
                }
            }
            catch (Exception ex)
            {
                // Shows a message box with the exception message. Rows added before the failure
                // stay in the source.
                MessageBox.Show("Konnte die Zeilen nicht einfügen:\n" + ex.Message);
            }
        }

        #endregion

        /// <summary>
        /// Registers the header that raised the event under its column's property name, replacing
        /// the null placeholder that BuildColumns stored. It then notifies the header context and
        /// restarts the filter timer.
        /// </summary>
        private void OnHeaderFilterChanged(object sender, FilterChangedEventArgs e)
        {
            DataGridFilterHeader header = e.OriginalSource as DataGridFilterHeader;
            if (header == null || header.DataContext == null)
                return;

            ColumnHeaderContext context = header.DataContext as ColumnHeaderContext;
            string columnBinding = context.PropertyName;
            if (string.IsNullOrEmpty(columnBinding))
                return;

            // Overwriting rather than adding lets the same column report any number of filter
            // changes.
            columnFilters[columnBinding] = header;
            context.ColumnUpdated();

            filterTimer.Start();
        }

        /// <summary>
        /// Assigning Filter makes the default view re-evaluate every item. Views that cannot filter
        /// throw when Filter is set, and the catch reports that in a message box.
        /// </summary>
        private void OnFilterItems(object sender, EventArgs e)
        {
            ICollectionView view = CollectionViewSource.GetDefaultView(ItemsSource);
            if (view != null)
            {
                try
                {
                    view.Filter = new Predicate<object>(FilterCallback);
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Konnte die Zeilen nicht filtern:\n" + ex.Message);
                }
            }

            // Stopped whether or not the filter succeeded, so every Start yields at most one
            // filter pass.
            filterTimer.Stop();
        }

        /// <summary>
        /// When the source changes, the old view's grouping is removed, the headers are refreshed,
        /// the current grouping is reapplied to the new view, and the timer reattaches the filter
        /// predicate to the new view.
        /// </summary>
        protected override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            base.OnItemsSourceChanged(oldValue, newValue);

            // Default views are shared per collection, so grouping left on the old source would
            // still show wherever that collection is displayed again.
            if (oldValue != null)
            {
                // Clear out grouping for the old item source.
                CollectionViewSource.GetDefaultView(oldValue).GroupDescriptions.Clear();
            }

            if (columnFilters != null)
            {
                foreach (DataGridColumn column in Columns)
                {
                    var dh = column.Header as ColumnHeaderContext;
                    if (dh != null)
                        dh.ColumnUpdated();
                }
            }
            // A null source also clears GroupPropertyName, so grouping is not carried over to a
            // source assigned later.
            if (newValue == null)
                UpdateGrouping(null);
            else
                UpdateGrouping(GroupPropertyName);

            filterTimer.Start();
        }

        /// <summary>
        /// Combines all active filters with AND: a row is rejected at the first filter it fails.
        /// Headers without a filter, null placeholders and headers whose DataContext is not a
        /// ColumnHeaderContext never reject a row.
        /// </summary>
        private bool FilterCallback(object item)
        {
            if (!ShowFilterHeader)
                return true;

            foreach (KeyValuePair<string, DataGridFilterHeader> columnPair in columnFilters.Where(f => f.Value != null && f.Value.HasFilter))
            {
                object cellValue = null;

                ColumnHeaderContext context = columnPair.Value.DataContext as ColumnHeaderContext;

                if (context != null)
                {
                    // Picks the value to test. A cached PropertyInfo is read by reflection. A name
                    // with no cached property is resolved through BindingHelper. A column with a
                    // CellValueDelegate (expression columns) always uses the delegate.
                    if (context.CellValueDelegate == null && propertyCache.ContainsKey(columnPair.Key))
                        cellValue = propertyCache[columnPair.Key].GetValue(item, null);
                    else if (context.CellValueDelegate == null && propertyCache.ContainsKey(columnPair.Key) == false)
                        cellValue = BindingHelper<object>.GetValue(item, columnPair.Key);
                    else
                        cellValue = context.CellValueDelegate(item);


                    if (!columnPair.Value.PassesFilter(cellValue))
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Keys are the generated column names. Values stay null until that column's header first
        /// reports a filter change.
        /// </summary>
        private Dictionary<string, DataGridFilterHeader> columnFilters = new Dictionary<string, DataGridFilterHeader>();
        /// <summary>
        /// Holds only the column names that match a real property of the item type. FilterCallback
        /// uses it for fast reflection reads.
        /// </summary>
        private Dictionary<string, PropertyInfo> propertyCache = new Dictionary<string, PropertyInfo>();
        private DispatcherTimer filterTimer = new DispatcherTimer();

        /// <summary>
        /// Handles every Button click that bubbles up inside the grid. The property is taken from
        /// the clicked cell's column header and looked up on the runtime type of the button's
        /// DataContext, which is the row item. The event chosen depends on whether that property is
        /// a collection.
        /// </summary>
        private void OnClick(object sender, RoutedEventArgs e)
        {
            var button = e.OriginalSource as Button;
            if (button == null || button.DataContext == null)
                return;

            var cell = FindParent<DataGridCell>(button);
            if (cell == null || cell.Column.Header == null)
                return;

            var propertyName = ((cell.Column.Header as ColumnHeaderContext).PropertyName).ToString();
            var dataContext = button.DataContext;
            var property = dataContext.GetType().GetProperty(propertyName);

            if (property == null)
                return;

            if (typeof(IEnumerable).IsAssignableFrom(property.PropertyType))
            {
                var evt = new ExpandListEventArgs(dataContext, property, ExpandListEvent);
                RaiseEvent(evt);
            }
            else
            {
                var evt = new ExpandObjectEventArgs(dataContext, property, ExpandObjectEvent);
                RaiseEvent(evt);
            }
        }

        /// <summary>
        /// Groups by the property of the column whose header invoked the command.
        /// </summary>
        private void DoGroupColumn(object o)
        {
            ColumnHeaderContext context = o as ColumnHeaderContext;
            if (context == null)
                return;

            UpdateGrouping(context.PropertyName);
        }

        /// <summary>
        /// Fetched once from application resources on the first grouping and reused afterwards.
        /// FindResource throws if the key is not defined.
        /// </summary>
        private GroupStyle groupStyle;

        /// <summary>
        /// Applies grouping by the given property, or removes it when the name is null or empty.
        /// Example: grouping by City adds a PropertyGroupDescription for City and collapses the
        /// City column. Clearing shows City again. Every column with a header context is set back
        /// to Visible.
        /// </summary>
        private void UpdateGrouping(string propertyName)
        {
            GroupPropertyName = propertyName;
            bool groupingEnabled = !string.IsNullOrEmpty(this.GroupPropertyName);

            // The group style is only added while the GroupStyle collection is empty, so grouping
            // repeatedly does not stack duplicates. It stays after grouping is cleared, which has
            // no visible effect without group descriptions.
            if ((this.GroupStyle.Count == 0 & groupingEnabled))
            {
                if (groupStyle == null)
                    groupStyle = Application.Current.FindResource("GroupStyle/SchemaGrid") as GroupStyle;
                this.GroupStyle.Add(groupStyle);
            }

            if (this.ItemsSource != null)
            {
                var view = CollectionViewSource.GetDefaultView(this.ItemsSource);

                view.GroupDescriptions.Clear();

                if (groupingEnabled)
                    view.GroupDescriptions.Add(new PropertyGroupDescription(this.GroupPropertyName));
            }

            foreach (DataGridColumn column in this.Columns)
            {
                var headerContext = column.Header as ColumnHeaderContext;
                if (headerContext != null)
                {
                    if (groupingEnabled && headerContext.PropertyName == this.GroupPropertyName)
                    {
                        column.Visibility = System.Windows.Visibility.Collapsed;
                    }
                    else
                    {
                        column.Visibility = System.Windows.Visibility.Visible;
                    }
                }
            }
        }

        /// <summary>
        /// Clearing is only offered while a grouping is active.
        /// </summary>
        private bool CanClearGrouping(object o)
        {
            return !(string.IsNullOrEmpty(GroupPropertyName));
        }

        private void DoClearGrouping(object o)
        {
            UpdateGrouping(null);
        }

        /// <summary>
        /// Allows a transfer only to a writable property of Type. An empty TransferValue is
        /// accepted only for Nullable&lt;T&gt; and string. Examples: an int Age with empty text
        /// returns false; an int? Age with empty text returns true (the cells become null); a
        /// string Name with empty text returns true.
        /// </summary>
        private bool CanTransferValue(object o)
        {
            var headerContext = o as ColumnHeaderContext;
            if (headerContext == null || Type == null)
                return false;

            // could cache this if it is too slow:
            PropertyInfo property = Type.GetProperties().Where(p => p.Name == headerContext.PropertyName).FirstOrDefault();

            // Check that the property is writable:
            if (property == null || !property.CanWrite)
                return false;

            // Check that the property type can take the value we have;
            Type propType = Nullable.GetUnderlyingType(property.PropertyType);
            bool nullable = propType != null;
            if (propType == null)
                propType = property.PropertyType;

            if (!nullable && propType != typeof(string) && string.IsNullOrEmpty(TransferValue))
                return false;

            return true;
        }

        /// <summary>
        /// Parses TransferValue once for the column's property and writes the result into every
        /// item in Items. Items follows the filtered view, so rows hidden by a filter are not
        /// changed.
        /// </summary>
        private void DoTransferValue(object o)
        {
            if (!CanTransferValue(o))
                return;

            // Should be safe, already checked in the CanTransferValue method:
            var headerContext = o as ColumnHeaderContext;
            PropertyInfo property = Type.GetProperties().Where(p => p.Name == headerContext.PropertyName).FirstOrDefault();

            Type propType = Nullable.GetUnderlyingType(property.PropertyType);
            if (propType == null)
                propType = property.PropertyType;

            object convertedValue = null;
            try
            {
                // Parsing uses the current culture; a value that cannot be converted is reported
                // in a message box and no cells are changed. An empty value clears nullable cells.
                if (propType != property.PropertyType && string.IsNullOrEmpty(TransferValue))
                    convertedValue = null;
                else if (propType == typeof(int))
                    convertedValue = int.Parse(TransferValue);
                else if (propType == typeof(bool))
                    convertedValue = bool.Parse(TransferValue);
                else if (propType == typeof(double))
                    convertedValue = double.Parse(TransferValue);
                else if (propType == typeof(long))
                    convertedValue = long.Parse(TransferValue);
                else if (propType.IsEnum)
                    convertedValue = Enum.Parse(propType, TransferValue);
                else if (propType == typeof(DateTime))
                    convertedValue = DateTime.Parse(TransferValue);
                else
                    convertedValue = TransferValue;

                // Parsing finishes before this loop, so bad input changes no cells. A failure
                // inside the loop leaves the items already set changed.
                foreach (var item in Items)
                    property.SetValue(item, convertedValue, null);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Konnte " + TransferValue + " nicht in Zellen übertragen:\n" + ex.Message);
            }

            // Runs after both success and failure.
            TransferValue = string.Empty;
        }

        /// <summary>
        /// Column names the user removed, per item type. The entry survives rebuilds, so reloading
        /// the same Type hides those columns again unless the user agrees to show them in
        /// AddAllColumns.
        /// </summary>
        private Dictionary<Type, List<string>> removedColumns = new Dictionary<Type, List<string>>();

        /// <summary>
        /// Removes the column whose header is this context. If the column has a filter key, the key
        /// is dropped and recorded in removedColumns for the current Type. FrozenColumnCount
        /// shrinks if the column lay inside the frozen range. Example: FrozenColumnCount 2 and the
        /// column at index 1 gives 1+1 &lt;= 2, so the count becomes 1.
        /// </summary>
        private void DoRemoveColumn(object o)
        {
            var headerContext = o as ColumnHeaderContext;

            if (headerContext == null)
                return;

            var column = Columns.Where(c => c.Header == headerContext).FirstOrDefault();

            // The filter key is looked up through the header object; columns whose filter was
            // never used hold a null entry under their property name.
            string columnName = columnFilters.Keys.Where(key => columnFilters[key] != null && columnFilters[key].DataContext == headerContext).FirstOrDefault() ?? headerContext.PropertyName;
            if (!string.IsNullOrEmpty(columnName) && columnFilters.ContainsKey(columnName))
            {
                columnFilters.Remove(columnName);

                // Add it to the list of removed columns for this type
                removedColumns[Type].Add(columnName);
            }

            if (column != null)
            {
                if (Columns.IndexOf(column) + 1 <= FrozenColumnCount)
                    FrozenColumnCount--;

                Columns.Remove(column);
            }

            // Reapplies the filter, because the removed column's filter no longer takes part.
            filterTimer.Start();
        }

        /// <summary>
        /// Toggles pinning. An unfrozen column moves to index 0 and widens the frozen range. A
        /// frozen column is reinserted at the last frozen slot and the range shrinks, so it becomes
        /// the first unfrozen column. Example: frozen 3 as [A,B,C,…]; unpinning A gives [B,C,A,…]
        /// with count 2.
        /// </summary>
        private void DoPinColumn(object o)
        {
            var headerContext = o as ColumnHeaderContext;

            if (headerContext == null)
                return;

            var column = Columns.Where(c => c.Header == headerContext).FirstOrDefault();
            if (column != null)
            {
                int index = Columns.IndexOf(column);
                Columns.Remove(column);

                if (index + 1 > FrozenColumnCount)
                {
                    SetIsPinned(column, true);
                    Columns.Insert(0, column);
                    FrozenColumnCount++;
                }
                else
                {
                    SetIsPinned(column, false);
                    Columns.Insert(FrozenColumnCount - 1, column);
                    FrozenColumnCount--;
                }

            }


        }

        // Retrieves the values of a column within List<Object>
        public double[] GetColumnValues(String propertyName)
        {
            // Returns null when the grid has no rows.
            if (Items.Count == 0)
            {
                return null;
            }

            // The property is looked up on the first row's runtime type, and rows not assignable
            // to that type are skipped.
            var type = Items[0].GetType();
            var prop = type.GetProperty(propertyName);

            // Non-numeric columns, including enums, return null.
            if (!IsTypeNumeric(prop.PropertyType))
            {
                return null;
            }

            var values = new List<double>();
            foreach (var item in Items)
            {
                if (type.IsAssignableFrom(item.GetType()))
                {
                    // Each value goes through its string form and double.Parse, so decimal and
                    // 64-bit integer values become the nearest double.
                    var value = double.Parse(prop.GetValue(item, null).ToString());
                    values.Add(value);
                }
            }

            return values.ToArray();
        }

        private bool IsTypeNumeric(Type type)
        {
            // Enums don't provide the correct TypeCode, so ignore them
            if (type.IsEnum)
            {
                return false;
            }

            // For Nullable<T> the type code of T is used instead. Examples: int? gives Int32 and
            // returns true; decimal returns true; byte, sbyte and char return false.
            var typeCode = Type.GetTypeCode(type);
            var underlyingType = Nullable.GetUnderlyingType(type);

            // Nullable
            if (underlyingType != null)
            {
                typeCode = Type.GetTypeCode(Nullable.GetUnderlyingType(type));
            }

            if (typeCode == TypeCode.Double
                    || typeCode == TypeCode.Decimal
                    || typeCode == TypeCode.Single
                    || typeCode == TypeCode.Int16
                    || typeCode == TypeCode.Int32
                    || typeCode == TypeCode.Int64
                    || typeCode == TypeCode.UInt16
                    || typeCode == TypeCode.UInt32
                    || typeCode == TypeCode.UInt64)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// When exactly one row is added to the selection and its row is already generated,
        /// scrolling is deferred to ApplicationIdle so that layout has finished first. The base
        /// call raises SelectionChanged, so the external-list sync runs before this.
        /// </summary>
        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);

            if (e.AddedItems.Count != 1)
                return;

            var selectedItem = e.AddedItems[0];
            var container = ItemContainerGenerator.ContainerFromItem(selectedItem) as FrameworkElement;
            if (container != null)
            {
                // Bring into view
                Application.Current.Dispatcher.BeginInvoke(
                        new Action(() => { ScrollIntoView(selectedItem); }),
                        DispatcherPriority.ApplicationIdle,
                        null
                    );
            }
        }

        /// <summary>
        /// Regenerates all columns for the type and resets the filter and property caches. With a
        /// matching schema table, only its columns appear, in Order, and they may include
        /// expression columns. Otherwise every public property becomes a column. Removed names stay
        /// hidden unless the user chooses to restore them.
        /// </summary>
        private void BuildColumns(Type type)
        {
            Type itemType = type;

            // Make sure we've got an object to keep track of the deleted columns
            if (!removedColumns.ContainsKey(type))
                removedColumns.Add(type, new List<string>());

            List<string> removedColumnsForType = removedColumns[type];

            // Indexes the type's properties by name. Both branches use it to find the PropertyInfo
            // for validation and caching.
            Dictionary<string, PropertyInfo> additionalColumns = itemType.GetProperties().ToDictionary(propertyInfo => propertyInfo.Name);

            Columns.Clear();
            columnFilters.Clear();
            propertyCache.Clear();

            Table schemaTable = null;

            // The table is matched by exact Type, so a table for a base class does not apply to a
            // derived type.
            if (Schema != null)
                schemaTable = Schema.Tables.Where(t => t.Type == type).FirstOrDefault();

            if (schemaTable != null)
            {
                // The user is asked at most once per build. Yes clears the removed list, so every
                // column comes back.
                if (AddAllColumns(removedColumnsForType, schemaTable.Columns.Select(c => c.Name).ToList()))
                    removedColumnsForType.Clear();

                foreach (var column in schemaTable.Columns.OrderBy(c => c.Order))
                {
                    if (!removedColumnsForType.Contains(column.Name))
                    {
                        Binding binding = null;

                        // An expression column needs both an Expression and a converter. If either
                        // is missing, the column is generated normally from the schema column.
                        if (string.IsNullOrEmpty(column.Expression) || ColumnExpressionConverter == null)
                        {
                            var dataGridColumn = ColumnGenerator.GenerateColumn(column, TargetNullValue);
                            // Keeps the binding for validation. Columns that are not
                            // DataGridBoundColumn give null and get no validation.
                            binding = dataGridColumn is DataGridBoundColumn ? ((dataGridColumn as DataGridBoundColumn).Binding as Binding) : null;
                            Columns.Add(dataGridColumn);
                            FinalizeDataGridColumn(dataGridColumn, column.Type).Caption = column.DisplayName;
                        }
                        else
                        {
                            var dataGridColumn = new DataGridTextColumn();
                            Columns.Add(dataGridColumn);
                            dataGridColumn.Header = column.Name; //the header will be set to a HeaderContext in FinalizeDataGridColumn.
                            dataGridColumn.IsReadOnly = true;

                            var expressionBinding = new Binding();
                            expressionBinding.Mode = BindingMode.OneWay;
                            expressionBinding.Converter = ColumnExpressionConverter;
                            expressionBinding.ConverterParameter = column.Expression;
                            dataGridColumn.Binding = expressionBinding;
                            binding = expressionBinding;

                            var headerContext = FinalizeDataGridColumn(dataGridColumn, typeof(string));
                            // Lets FilterCallback filter on the computed value, which no property
                            // would supply.
                            headerContext.CellValueDelegate = item => ColumnExpressionConverter.Convert(item, null, column.Expression, null);
                            headerContext.Caption = column.DisplayName;
                        }

                        // The null placeholder registers the column name as a filter key before
                        // any header reports a filter.
                        columnFilters.Add(column.Name, null);

                        // Schema columns whose name matches no property of the type get no
                        // validation and no cached property, so FilterCallback resolves them
                        // through BindingHelper.
                        if (additionalColumns.ContainsKey(column.Name))
                        {
                            if (binding != null && IsPropertyValidationEnabled)
                            {
                                EnablePropertyValidation(binding, additionalColumns[column.Name]);
                            }

                            propertyCache.Add(column.Name, additionalColumns[column.Name]);
                        }
                    }
                }
            }
            else
            {
                // Columns follow the order in which GetProperties returns them.
                if (AddAllColumns(removedColumnsForType, additionalColumns.Values.Select(c => c.Name).ToList()))
                    removedColumnsForType.Clear();

                // No schema, use all public properties of the type
                foreach (PropertyInfo propertyInfo in additionalColumns.Values)
                {
                    if (!removedColumnsForType.Contains(propertyInfo.Name))
                    {
                        var dataGridColumn = ColumnGenerator.GenerateColumn(propertyInfo.Name, propertyInfo.PropertyType, propertyInfo);
                        Columns.Add(dataGridColumn);

                        columnFilters.Add(propertyInfo.Name, null);
                        propertyCache.Add(propertyInfo.Name, propertyInfo);

                        // Called after the column is added. It turns the header text into the
                        // ColumnHeaderContext that the commands, the filter and OnClick match on.
                        FinalizeDataGridColumn(dataGridColumn, propertyInfo.PropertyType);
                    }
                }
            }
        }

        /// <summary>
        /// Wraps the header in a ColumnHeaderContext, forces read-only mode where the value cannot
        /// be written back, and chooses cell and header styles from the column type. Examples:
        /// List&lt;Order&gt;, with Order in the schema, gets the list navigation style. Order gets
        /// the single navigation style. bool? gets the bool filter header. string has no generic
        /// argument, so it is not nested and falls through to the text header.
        /// </summary>
        private ColumnHeaderContext FinalizeDataGridColumn(DataGridColumn dataGridColumn, Type type)
        {
            bool isCollection = typeof(IEnumerable).IsAssignableFrom(type);
            // The element type is taken as the first generic argument. Arrays and non-generic
            // collections give null and are never treated as nested.
            Type listItemType = isCollection ? type.GetGenericArguments().FirstOrDefault() : type;
            bool isNested = listItemType != null && Schema != null && Schema.Tables.Where(t => t.Type == listItemType).Count() > 0;

            ColumnHeaderContext context = new ColumnHeaderContext(this, dataGridColumn.Header.ToString());
            dataGridColumn.Header = context;

            // Read-only handling needs Type to find the property; without it, bindings keep their
            // mode.
            if (Type != null)
            {
                // Make column readonly if not writable
                Binding binding = null;
                var boundColumn = dataGridColumn as DataGridBoundColumn;
                var comboBoxColumn = dataGridColumn as DataGridComboBoxColumn;
                if (boundColumn != null)
                    binding = boundColumn.Binding as Binding;
                else
                    binding = comboBoxColumn.SelectedItemBinding as Binding;

                if (binding != null)
                {
                    PropertyInfo property = Type.GetProperties().Where(p => p.Name == context.PropertyName).FirstOrDefault();
                    // A property without a setter, or a converter that reports it cannot convert
                    // back, makes the binding OneWay and the column read-only. Editing would
                    // otherwise try to write a value that cannot be stored.
                    if (property != null && !property.CanWrite && binding.Mode != BindingMode.OneWay)
                    {
                        binding.Mode = BindingMode.OneWay;
                        dataGridColumn.IsReadOnly = true;
                    }
                    else if (binding.Converter != null)
                    {
                        IGridCellConverter converter = binding.Converter as IGridCellConverter;
                        if (converter != null && !converter.CanConvertBack)
                        {
                            binding.Mode = BindingMode.OneWay;
                            dataGridColumn.IsReadOnly = true;
                        }
                    }
                }
            }

            if (isCollection && isNested)
            {
                dataGridColumn.CellStyle = ListNavigationCellStyle;
                dataGridColumn.HeaderStyle = NormalHeaderStyle;
            }
            else if (isNested)
            {
                dataGridColumn.CellStyle = SingleNavigationCellStyle;
                dataGridColumn.HeaderStyle = NormalHeaderStyle;
            }
            else if (type == typeof(bool) || Nullable.GetUnderlyingType(type) == typeof(bool))
            {
                dataGridColumn.HeaderStyle = BoolFilterHeaderStyle;
            }
            else if (type == typeof(DateTime) || Nullable.GetUnderlyingType(type) == typeof(DateTime))
            {
                dataGridColumn.HeaderStyle = DateFilterHeaderStyle;
            }
            else if (IsTypeNumeric(type))
            {
                dataGridColumn.HeaderStyle = NumberFilterHeaderStyle;
            }
            else if (type.IsEnum)
            {
                dataGridColumn.HeaderStyle = EnumFilterHeaderStyle;
            }
            else
            {
                dataGridColumn.HeaderStyle = TextFilterHeaderStyle;
            }

            return context;
        }

        /// <summary>
        /// Returns true without asking when none of the removed names occur among the available
        /// columns. Otherwise the || evaluates the dialog and returns true only on Yes. Example:
        /// removed ["Age"] and available ["Name","Age"] shows the dialog.
        /// </summary>
        private bool AddAllColumns(List<string> removedColumns, List<string> allColumns)
        {
            return (from c1 in removedColumns
                    from c2 in allColumns
                    where c1 == c2
                    select c1).Count() <= 0
                    ||
                    MessageBox.Show("In dieser Tabelle wurden einige Spalten entfernt. Möchten Sie sie wieder anzeigen?",
                                    "Entfernte Spalten anzeigen", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes;
        }

        /// <summary>
        /// Existing rules are replaced only when the property carries ValidationAttributes,
        /// searched with inherit set to true. Otherwise the binding's rules stay as they are.
        /// </summary>
        private void EnablePropertyValidation(Binding binding, PropertyInfo property)
        {
            var validationAttributes = property.GetCustomAttributes(true).OfType<ValidationAttribute>();
            if (validationAttributes.Count() > 0)
            {
                binding.ValidationRules.Clear();
                binding.ValidationRules.Add(new AttributeValidationRule(validationAttributes));
            }
        }

        private void DisablePropertyValidation(Binding binding)
        {
            binding.ValidationRules.Clear();
        }

        /// <summary>
        /// Returns what the cell shows rather than the property value: the text of a TextBlock or
        /// TextBox, or else the raw content. It returns null when the row has no container, no
        /// column matches the property, or the cell cannot be generated.
        /// </summary>
        internal object GetCurrentCellValue(object item, PropertyInfo property)
        {
            var itemContainer = ItemContainerGenerator.ContainerFromItem(item) as DataGridRow;
            if (itemContainer == null)
                return null;

            var presenter = GetVisualChild<DataGridCellsPresenter>(itemContainer);
            var targetColumn = Columns.Where(c => c.Header is ColumnHeaderContext && (c.Header as ColumnHeaderContext).PropertyName == property.Name).FirstOrDefault();

            if (targetColumn == null)
                return null;

            // The index in Columns matches the cell's index in the row's presenter, which
            // generates one cell per column in collection order.
            int columnPosition = Columns.IndexOf(targetColumn);

            // If the row's cells are not realized yet, it scrolls the row and column into view and
            // searches again.
            if (presenter == null)
            {
                ScrollIntoView(item, targetColumn);
                presenter = GetVisualChild<DataGridCellsPresenter>(itemContainer);
            }

            if (presenter == null)
                return null;

            var cell = (DataGridCell)presenter.ItemContainerGenerator.ContainerFromIndex(columnPosition);

            if (cell == null)
                return null;

            TextBlock cellContent = cell.Content as TextBlock;
            if (cellContent != null)
                return cellContent.Text;

            TextBox cellContent2 = cell.Content as TextBox;
            if (cellContent2 != null)
                return cellContent2.Text;

            return cell.Content;
        }

        #region Helper

        /// <summary>
        /// Walks up the visual tree, starting at the parent, so the child itself is never returned.
        /// It returns null at the root.
        /// </summary>
        private T FindParent<T>(DependencyObject child) where T : DependencyObject
        {
            //get parent item
            DependencyObject parentObject = VisualTreeHelper.GetParent(child);

            //we've reached the end of the tree
            if (parentObject == null)
                return null;

            //check if the parent matches the type we're looking for
            T parent = parentObject as T;
            if (parent != null)
                return parent;
            else
                //use recursion to proceed with next level
                return FindParent<T>(parentObject);
        }

        /// <summary>
        /// Finds the first visual descendant of the given type.
        /// </summary>
        private static T GetVisualChild<T>(Visual parent) where T : Visual
        {
            // Depth-first search: each child is checked and then searched before its later
            // siblings, so the first match in that order is returned.
            T child = default(T);
            int numVisuals = VisualTreeHelper.GetChildrenCount(parent);

            for (int i = 0; i < numVisuals; i++)
            {
                Visual v = (Visual)VisualTreeHelper.GetChild(parent, i);
                child = v as T;

                if (child == null)
                    child = GetVisualChild<T>(v);

                if (child != null)
                    break;
            }

            return child;
        }

        #endregion

        /// <summary>
        /// Handler signature for ExpandListEvent.
        /// </summary>
        public delegate void ExpandListEventHandler(object sender, ExpandListEventArgs e);

        /// <summary>
        /// Handler signature matching ExpandObjectEventArgs.
        /// </summary>
        public delegate void ExpandObjectEventHandler(object sender, ExpandObjectEventArgs e);
    }
}
