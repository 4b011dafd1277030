/*
 * Extends the WPF DataGrid with per-column filtering, grouping, column closing and pinning, bulk
 * value transfer, CSV export and printing. BuildFilterHeaders reflects over the first item's type,
 * wraps each column header in a ColumnHeaderContext, picks a header style by property type and
 * fills columnFilters and propertyCache, which share those contexts as keys. Filter headers report
 * changes through a routed event; the grid stores them and starts a 500 ms timer whose tick
 * installs FilterCallback on the items source's default view. Selection is mirrored both ways
 * between SelectedItems and the bound CurrentSelectedItems list, with two flags guarding against
 * feedback loops.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;

using Gradient.Windows.Input;

namespace Gradient.Windows.Controls {
    /// <summary>
    /// Represents a control that displays data in a tabular format and extends
    /// the standard DataGrid with various features like filter, grouping, csv export, printing and removal of columns.
    /// </summary>
    public class FilterGrid : DataGrid {        
        #region properties

        /// <summary>
        /// Maps each registered column context to the filter header that last reported a change.
        /// BuildFilterHeaders adds every context with a null value, and only OnHeaderFilterChanged
        /// fills it in. Only entries whose header has a filter take part in FilterCallback, so
        /// removing a key from here drops that column's filter.
        /// </summary>
        private Dictionary<ColumnHeaderContext, DataGridFilterHeader> columnFilters = new Dictionary<ColumnHeaderContext, DataGridFilterHeader>();
        /// <summary>
        /// Set once the headers have been built. OnItemsChanged uses it so that the first added
        /// items trigger a build, and nothing in this class sets it back to false.
        /// </summary>
        private bool filterHeadersBuilt = false;
        /// <summary>
        /// The GroupStyle found under the GroupStyle/FilterGrid resource key on the first grouping,
        /// kept so later groupings reuse the same instance.
        /// </summary>
        private GroupStyle groupStyle;
        /// <summary>
        /// Parent property and optional nested property used to read each column's value from an
        /// item. It is filled alongside columnFilters and cleared with it on every rebuild.
        /// </summary>
        private Dictionary<ColumnHeaderContext, PropertyPair> propertyCache = new Dictionary<ColumnHeaderContext, PropertyPair>();
        /// <summary>
        /// Columns closed by DoRemoveColumn, in closing order, together with their filter headers;
        /// DoRestoreColumns empties it.
        /// </summary>
        private List<RemovedColumnContext> removedColumns = new List<RemovedColumnContext>();
        /// <summary>
        /// Coalesces filter triggers: each caller starts it, and the tick applies the filter once
        /// and stops it, so a burst of changes within the interval costs one refresh of the view.
        /// </summary>
        private DispatcherTimer filterTimer = new DispatcherTimer();
        /// <summary>
        /// Set while the grid writes into CurrentSelectedItems, so the CollectionChanged events
        /// this raises are not mirrored back into SelectedItems.
        /// </summary>
        private bool lockExternalSelection = false;
        /// <summary>
        /// Set while the grid changes SelectedItems from the bound list, so the SelectionChanged
        /// events this raises are not written back to that list.
        /// </summary>
        private bool lockInternalSelection = false;
        /// <summary>
        /// Type of the first item at the last successful header build. A new items source whose
        /// first item has another type causes a rebuild.
        /// </summary>
        private Type currentItemType;
        /// <summary>
        /// The bound list receives the grid's selection through Add and Remove, so it must be a
        /// writable IList. If it also implements INotifyCollectionChanged, later changes to it are
        /// pushed into the grid's selection; otherwise they only sync when the property itself is
        /// replaced.
        /// </summary>
        public static readonly DependencyProperty CurrentSelectedItemsProperty = DependencyProperty.Register("CurrentSelectedItems", typeof(IList), typeof(FilterGrid), new UIPropertyMetadata(null, OnCurrentSelectedItemsChanged));
        /// <summary>
        /// Property to get or set the current selected items.
        /// </summary>
        public IList CurrentSelectedItems {
            get { return (IList)GetValue(CurrentSelectedItemsProperty); }
            set { SetValue(CurrentSelectedItemsProperty, value); }
        }
        /// <summary>
        /// Moves the CollectionChanged subscription from the old list to the new one, then runs a
        /// full sync so the grid's selection matches the new list right away. The sync does not
        /// read its event arguments, which is why null is passed.
        /// </summary>
        protected virtual void OnCurrentSelectedItemsChanged(IList newValue, IList oldValue) {
            INotifyCollectionChanged oldNoticed = oldValue as INotifyCollectionChanged;
            INotifyCollectionChanged newNotices = newValue as INotifyCollectionChanged;

            if(newNotices != null) {
                // The subscription keeps this grid reachable from the list until the property is
                // changed again.
                newNotices.CollectionChanged += OnExternalSelectionChanged;
            }

            if(oldNoticed != null) {
                oldNoticed.CollectionChanged -= OnExternalSelectionChanged;
            }

            OnExternalSelectionChanged(this, null);
        }

        private static void OnCurrentSelectedItemsChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e) {
            FilterGrid fg = sender as FilterGrid;

            if(fg != null) {
                fg.OnCurrentSelectedItemsChanged((IList)e.NewValue, (IList)e.OldValue);
            }
        }

        /// <summary>
        /// Makes SelectedItems equal to the bound list: it adds the items the selection lacks, then
        /// removes the ones the list lacks. The removal pass walks a snapshot taken before the
        /// adds, so the live SelectedItems is never changed while it is being enumerated. Example:
        /// a grid selection of {A,B} and a list of {B,C} gives C added, then A removed, leaving
        /// {B,C}.
        /// </summary>
        private void OnExternalSelectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
            if(lockExternalSelection)
                return;

            // With no bound list there is nothing to mirror into, and OnInternalSelectionChanged
            // also returns early in that case, so clearing here causes no write-back.
            if(CurrentSelectedItems == null) {
                SelectedItems.Clear();
                return;
            }

            lockInternalSelection = true;

            List<object> selectedItems = SelectedItems.OfType<object>().ToList();

            foreach(object item in CurrentSelectedItems) {
                if(!SelectedItems.Contains(item)) {
                    SelectedItems.Add(item);
                }
            }

            foreach(object item in selectedItems) {
                if(!CurrentSelectedItems.Contains(item)) {
                    SelectedItems.Remove(item);
                }
            }

            lockInternalSelection = false;
        }

        /// <summary>
        /// Mirrors the grid's selection into the bound list: it adds selected items the list lacks
        /// and removes list items that are no longer selected. It works on a snapshot of the list,
        /// so the list is not changed while being enumerated. It does nothing without a bound list,
        /// or while the grid itself is applying the list's contents.
        /// </summary>
        private void OnInternalSelectionChanged(object sender, SelectionChangedEventArgs e) {
            if(lockInternalSelection || CurrentSelectedItems == null)
                return;

            lockExternalSelection = true;

            List<object> currentItems = CurrentSelectedItems.OfType<object>().ToList();

            foreach(object item in SelectedItems) {
                if(!currentItems.Contains(item)) {
                    CurrentSelectedItems.Add(item);
                }
            }

            foreach(object item in currentItems) {
                if(!SelectedItems.Contains(item)) {
                    CurrentSelectedItems.Remove(item);
                }
            }

            lockExternalSelection = false;
        }

        /// <summary>
        /// DependecyProperty backing the ExportComple event notification.
        /// </summary>
        public static readonly DependencyProperty ExportCompletedCommandProperty = DependencyProperty.Register("ExportCompletedCommand", typeof(ICommand), typeof(FilterGrid), new UIPropertyMetadata(null));
        /// <summary>
        /// Command for notification when an export to csv is completed.
        /// </summary>
        public ICommand ExportCompletedCommand {
            get { return (ICommand)GetValue(ExportCompletedCommandProperty); }
            set { SetValue(ExportCompletedCommandProperty, value); }
        }

        /// <summary>
        /// DependencyProperty backing the GroupPropertyName property.
        /// </summary>
        public static readonly DependencyProperty GroupPropertyNameProperty = DependencyProperty.Register("GroupPropertyName", typeof(string), typeof(FilterGrid), new UIPropertyMetadata(null));
        /// <summary>
        /// Property giving the name of the currently grouped property.
        /// </summary>
        public string GroupPropertyName {
            // Written by UpdateGrouping. Setting it directly records the name but only regroups
            // when UpdateGrouping next runs, for example on the next ItemsSource change.
            get { return (string)GetValue(GroupPropertyNameProperty); }
            set { SetValue(GroupPropertyNameProperty, value); }
        }

        /// <summary>
        /// DependencyProperty backing the GroupColumnCommandProperty command.
        /// </summary>
        public static readonly DependencyProperty GroupColumnCommandProperty = DependencyProperty.Register("GroupColumnCommand", typeof(ICommand), typeof(FilterGrid), new UIPropertyMetadata(null));
        /// <summary>
        /// Command for grouping by a columns property.
        /// </summary>
        public ICommand GroupColumnCommand {
            get { return (ICommand)GetValue(GroupColumnCommandProperty); }
            set { SetValue(GroupColumnCommandProperty, value); }
        }

        /// <summary>
        /// DependencyProperty backing the ClearGroupingCommandProperty command.
        /// </summary>
        public static readonly DependencyProperty ClearGroupingCommandProperty = DependencyProperty.Register("ClearGroupingCommand", typeof(ICommand), typeof(FilterGrid), new UIPropertyMetadata(null));
        /// <summary>
        /// Command for clearing the grouping of a grid.
        /// </summary>
        public ICommand ClearGroupingCommand {
            get { return (ICommand)GetValue(ClearGroupingCommandProperty); }
            set { SetValue(ClearGroupingCommandProperty, value); }
        }

        /// <summary>
        /// DependencyProperty backing the DoubleClickCommand property.
        /// </summary>
        public static readonly DependencyProperty DoubleClickCommandProperty = DependencyProperty.Register("DoubleClickCommand", typeof(ICommand), typeof(FilterGrid), new UIPropertyMetadata());
        /// <summary>
        /// Command for indication of a double click on the grid's datarow.
        /// </summary>
        [System.ComponentModel.Category("FilterGrid")]
        public ICommand DoubleClickCommand {
            get { return (ICommand)GetValue(DoubleClickCommandProperty); }
            set { SetValue(DoubleClickCommandProperty, value); }
        }

        /// <summary>
        /// Dependency property backing the ShowContext menu property.
        /// </summary>
        public static readonly DependencyProperty ShowContextMenuProperty = DependencyProperty.Register("ShowContextMenu", typeof(bool), typeof(FilterGrid), new UIPropertyMetadata(true, OnShowContextMenuChanged));
        /// <summary>
        /// Indicates whether the datagrids context menu should be visible.
        /// </summary>
        [System.ComponentModel.Category("FilterGrid")]
        public bool ShowContextMenu {
            get { return (bool)GetValue(ShowContextMenuProperty); }
            set { SetValue(ShowContextMenuProperty, value); }
        }

        /// <summary>
        /// Changes only the ContextMenu present at the moment of the change; a menu assigned later
        /// keeps its own visibility until this property changes again.
        /// </summary>
        private static void OnShowContextMenuChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e) {
            FilterGrid grid = sender as FilterGrid;
            if(grid != null && grid.ContextMenu != null) {
                grid.ContextMenu.Visibility = (bool)e.NewValue ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Dependency property backing the target null value property.
        /// </summary>
        public static readonly DependencyProperty TargetNullValueProperty = DependencyProperty.Register("TargetNullValue", typeof(object), typeof(FilterGrid), new UIPropertyMetadata(null, OnTargetNullValueChanged));
        /// <summary>
        /// Gets or sets the value used by ResourceReferenceConverter as whenNullValue for columns with null values.
        /// </summary>
        [Category("FilterGrid"), Description("Display value for 'nuöö' values'")]
        public object TargetNullValue {
            get { return GetValue(TargetNullValueProperty); }
            set { SetValue(TargetNullValueProperty, value); }
        }
        private static void OnTargetNullValueChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e) {
            FilterGrid target = sender as FilterGrid;
            if(target != null) {
                target.TargetNullValue = e.NewValue;
            }
        }

        /// <summary>
        /// Dependecy property backing Gets the IgnoreHeaderStyle property.
        /// </summary>
        public static readonly DependencyProperty IgnoreHeaderStyleProperty = DependencyProperty.RegisterAttached("IgnoreHeaderStyle", typeof(bool), typeof(FilterGrid), new FrameworkPropertyMetadata(false));
        /// <summary>
        /// Gets the IgnoreHeaderStyle property.
        /// </summary>
        public static bool GetIgnoreHeaderStyle(DependencyObject obj) {
            return (bool)obj.GetValue(IgnoreHeaderStyleProperty);
        }

        /// <summary>
        /// Sets the IgnoreHeaderStyle property.
        /// </summary>
        public static void SetIgnoreHeaderStyle(DependencyObject obj, bool value) {
            obj.SetValue(IgnoreHeaderStyleProperty, value);
        }

        /// <summary>
        /// Dependecy property backing the ColumnBinding property.
        /// </summary>
        public static readonly DependencyProperty ColumnBindingProperty = DependencyProperty.RegisterAttached("ColumnBinding", typeof(BindingBase), typeof(FilterGrid), new FrameworkPropertyMetadata(null));
        /// <summary>
        /// Gets the binding to bind if no datamember was configured.
        /// </summary>
        public static BindingBase GetColumnBinding(DependencyObject obj) {
            return (BindingBase)obj.GetValue(ColumnBindingProperty);
        }

        /// <summary>
        /// Sets the binding to bind if no datamember was configured.
        /// </summary>
        public static void SetColumnBinding(DependencyObject obj, BindingBase value) {
            obj.SetValue(ColumnBindingProperty, value);
        }

        /// <summary>
        /// Dependecy property backing the ColumnOperations property.
        /// </summary>
        public static readonly DependencyProperty ColumnOperationsProperty = DependencyProperty.Register("ColumnOperations", typeof(GridColumnOperationCollection), typeof(FilterGrid), new UIPropertyMetadata(null));
        /// <summary>
        /// Gets or sets the collection of available column operations.
        /// </summary>
        [Category("FilterGrid")]
        public GridColumnOperationCollection ColumnOperations {
            get { return (GridColumnOperationCollection)GetValue(ColumnOperationsProperty); }
            set { SetValue(ColumnOperationsProperty, value); }
        }

        /// <summary>
        /// DependencyProperty backing the TextFilter headerstyle property.
        /// </summary>
        public static readonly DependencyProperty TextFilterHeaderStyleProperty = DependencyProperty.Register("TextFilterHeaderStyle", typeof(Style), typeof(FilterGrid), new UIPropertyMetadata(null, OnHeaderStyleChanged));
        /// <summary>
        /// Gets or sets the style used for a textbasd filter header.
        /// </summary>
        [Category("FilterGrid")]
        public Style TextFilterHeaderStyle {
            get { return (Style)GetValue(TextFilterHeaderStyleProperty); }
            set { SetValue(TextFilterHeaderStyleProperty, value); }
        }

        /// <summary>
        /// DependencyProperty backing the NormalHeaderStyleProperty property.
        /// </summary>
        public static readonly DependencyProperty NormalHeaderStyleProperty = DependencyProperty.Register("NormalHeaderStyle", typeof(Style), typeof(FilterGrid), new UIPropertyMetadata(null, OnHeaderStyleChanged));
        /// <summary>
        /// Gets or sets the style used for a normal header.
        /// </summary>
        [Category("FilterGrid")]
        public Style NormalHeaderStyle {
            get { return (Style)GetValue(NormalHeaderStyleProperty); }
            set { SetValue(NormalHeaderStyleProperty, value); }
        }

        /// <summary>
        /// DependencyProperty backing the BoolFilterHeaderStyle property.
        /// </summary>
        public static readonly DependencyProperty BoolFilterHeaderStyleProperty = DependencyProperty.Register("BoolFilterHeaderStyle", typeof(Style), typeof(FilterGrid), new UIPropertyMetadata(null, OnHeaderStyleChanged));
        /// <summary>
        /// Gets or sets the style used for bool filter in the header.
        /// </summary>
        [Category("FilterGrid")]
        public Style BoolFilterHeaderStyle {
            get { return (Style)GetValue(BoolFilterHeaderStyleProperty); }
            set { SetValue(BoolFilterHeaderStyleProperty, value); }
        }

        /// <summary>
        /// DependencyProperty backing the NumberFilterHeaderStyle property.
        /// </summary>
        public static readonly DependencyProperty NumberFilterHeaderStyleProperty = DependencyProperty.Register("NumberFilterHeaderStyle", typeof(Style), typeof(FilterGrid), new UIPropertyMetadata(null, OnHeaderStyleChanged));
        /// <summary>
        /// Gets or sets the style used for number filter in the header.
        /// </summary>
        [Category("FilterGrid")]
        public Style NumberFilterHeaderStyle {
            get { return (Style)GetValue(NumberFilterHeaderStyleProperty); }
            set { SetValue(NumberFilterHeaderStyleProperty, value); }
        }

        /// <summary>
        /// DependencyProperty backing the DateFilterHeaderStyle property.
        /// </summary>
        public static readonly DependencyProperty DateFilterHeaderStyleProperty = DependencyProperty.Register("DateFilterHeaderStyle", typeof(Style), typeof(FilterGrid), new UIPropertyMetadata(null, OnHeaderStyleChanged));
        /// <summary>
        /// Gets or sets the style used for date filter in the header.
        /// </summary>
        [Category("FilterGrid")]
        public Style DateFilterHeaderStyle {
            get { return (Style)GetValue(DateFilterHeaderStyleProperty); }
            set { SetValue(DateFilterHeaderStyleProperty, value); }
        }

        /// <summary>
        /// DependencyProperty backing the EnumFilterHeaderStyle property.
        /// </summary>
        public static readonly DependencyProperty EnumFilterHeaderStyleProperty = DependencyProperty.Register("EnumFilterHeaderStyle", typeof(Style), typeof(FilterGrid), new UIPropertyMetadata(null, OnHeaderStyleChanged));
        /// <summary>
        /// Gets or sets the style used for enum filter in the header.
        /// </summary>
        [Category("FilterGrid")]
        public Style EnumFilterHeaderStyle {
            get { return (Style)GetValue(EnumFilterHeaderStyleProperty); }
            set { SetValue(EnumFilterHeaderStyleProperty, value); }
        }

        /// <summary>
        /// Dependecy property backing CloseColumnCommand property.
        /// </summary>
        public static readonly DependencyProperty CloseColumnCommandProperty = DependencyProperty.Register("CloseColumnCommand", typeof(ICommand), typeof(FilterGrid), new UIPropertyMetadata(null));
        /// <summary>
        /// Gets or sets the command by which a column will get removed. 
        /// </summary>
        [Category("FilterGrid")]
        public ICommand CloseColumnCommand {
            get { return (ICommand)GetValue(CloseColumnCommandProperty); }
            set { SetValue(CloseColumnCommandProperty, value); }
        }
        /// <summary>
        /// Dependecy property backing RestoreColumnsCommand property.
        /// </summary>
        public static readonly DependencyProperty RestoreColumnsCommandProperty = DependencyProperty.Register("RestoreColumnsCommand", typeof(ICommand), typeof(FilterGrid), new UIPropertyMetadata(null));
        /// <summary>
        /// Gets or sets the command for restoring closed columns.
        /// </summary>
        public ICommand RestoreColumnsCommand {
            get { return (ICommand)GetValue(RestoreColumnsCommandProperty); }
            set { SetValue(RestoreColumnsCommandProperty, value); }
        }

        /// <summary>
        /// DependencyProperty backing the PinColumnsCommand property.
        /// </summary>
        public static readonly DependencyProperty PinColumnCommandProperty = DependencyProperty.Register("PinColumnCommand", typeof(ICommand), typeof(FilterGrid), new UIPropertyMetadata(null));
        /// <summary>
        /// Gets or sets the command for pinning a column.
        /// </summary>
        [Category("FilterGrid")]
        public ICommand PinColumnCommand {
            get { return (ICommand)GetValue(PinColumnCommandProperty); }
            set { SetValue(PinColumnCommandProperty, value); }
        }

        /// <summary>
        /// Dependcy property backing IsPinned property.
        /// </summary>
        public static readonly DependencyProperty IsPinnedProperty = DependencyProperty.RegisterAttached("IsPinned", typeof(bool), typeof(FilterGrid), new FrameworkPropertyMetadata(false));
        /// <summary>
        /// Gets whether a column is pinned or not.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static bool GetIsPinned(DependencyObject obj) {
            return (bool)obj.GetValue(IsPinnedProperty);
        }

        /// <summary>
        /// Sets whether a column is pinned or not.
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="value"></param>
        public static void SetIsPinned(DependencyObject obj, bool value) {
            obj.SetValue(IsPinnedProperty, value);
        }

        /// <summary>
        /// DependencyProperty backing the export characters
        /// </summary>
        public static readonly DependencyProperty IgnoreExportStringsProperty = DependencyProperty.Register("IgnoreExportStrings", typeof(List<string>), typeof(FilterGrid), new UIPropertyMetadata(
            new List<string>{
                    ";",
                    "'",
                    "\""
                })
            );
        /// <summary>
        /// Gets characters whereby the CSV export encodes the column values in quotation marks.
        /// </summary>
        public List<string> IgnoreExportStrings {
            // Without a local value, every FilterGrid reads the same default list instance, so
            // adding to or removing from it through one grid changes it for all grids; assign a
            // new list to change a single grid.
            get { return (List<string>)GetValue(IgnoreExportStringsProperty); }
            set { SetValue(IgnoreExportStringsProperty, value); }
        }

        /// <summary>
        /// DependencyProperty backing the Unicode property.
        /// </summary>
        public static readonly DependencyProperty UnicodeProperty = DependencyProperty.Register("Unicode", typeof(bool?), typeof(FilterGrid), new UIPropertyMetadata((System.Windows.PropertyChangedCallback)null));
        /// <summary>
        /// Gets or sets a value indicating encoding to use when exporting data to a delimited text file.
        /// </summary>
        [Category("FilterGrid")]
        public bool? Unicode {
            // Passed as given to GridData.ExportCsv together with CodePage.
            get { return (bool?)GetValue(UnicodeProperty); }
            set { SetValue(UnicodeProperty, value); }
        }

        /// <summary>
        /// Dependency property backing the code page property.
        /// </summary>
        public static readonly DependencyProperty CodePageProperty = DependencyProperty.Register("CodePage", typeof(int?), typeof(FilterGrid), new UIPropertyMetadata((System.Windows.PropertyChangedCallback)null));
        /// <summary>
        /// Gets or sets the value indicating to use to open the delimited text files.
        /// </summary>
        [Category("FilterGrid")]
        public int? CodePage {
            get { return (int?)GetValue(CodePageProperty); }
            set { SetValue(CodePageProperty, value); }
        }

        /// <summary>
        /// Dependency property backing the PrintCommand property.
        /// </summary>
        public static readonly DependencyProperty PrintCommandProperty = DependencyProperty.Register("PrintCommand", typeof(ICommand), typeof(FilterGrid), new UIPropertyMetadata());
        /// <summary>
        /// Gets or sets the command for sending the filtered data to printing.
        /// </summary>
        [Category("FilterGrid")]
        public ICommand PrintCommand {
            get { return (ICommand)GetValue(PrintCommandProperty); }
            set { SetValue(PrintCommandProperty, value); }
        }

        /// <summary>
        /// Dependency property backing the PrintSelectedCommand property.
        /// </summary>
        public static readonly DependencyProperty PrintSelectedCommandProperty = DependencyProperty.Register("PrintSelectedCommand", typeof(ICommand), typeof(FilterGrid), new UIPropertyMetadata());
        /// <summary>
        /// Gets or sets the command for sending the selected filtered data to printing
        /// </summary>
        public ICommand PrintSelectedCommand {
            get { return (ICommand)GetValue(PrintSelectedCommandProperty); }
            set { SetValue(PrintSelectedCommandProperty, value); }
        }

        /// <summary>
        /// DependencyProperty backing the PrintDocumentCaption property.
        /// </summary>
        public static readonly DependencyProperty PrintDocumentCaptionProperty = DependencyProperty.Register("PrintDocumentCaption", typeof(string), typeof(FilterGrid), new UIPropertyMetadata(null));
        /// <summary>
        /// Gets or sets a custom caption for the print document instead of the filegrids datacontext.
        /// </summary>
        public string PrintDocumentCaption {
            get { return (string)GetValue(PrintDocumentCaptionProperty); }
            set { SetValue(PrintDocumentCaptionProperty, value); }
        }

        /// <summary>
        /// DependencyProperty backing the ExportCommand property.
        /// </summary>
        public static readonly DependencyProperty ExportCommandProperty = DependencyProperty.Register("ExportCommand", typeof(ICommand), typeof(FilterGrid), new UIPropertyMetadata());
        /// <summary>
        /// Gets or sets a command type for exporting the filtered items into a CSV file.
        /// </summary>
        [Category("FilterGrid")]
        public ICommand ExportCommand {
            get { return (ICommand)GetValue(ExportCommandProperty); }
            set { SetValue(ExportCommandProperty, value); }
        }

        /// <summary>
        /// Dependency property backing the TransferValue property.
        /// </summary>
        public static readonly DependencyProperty TransferValueProperty = DependencyProperty.Register("TransferValue", typeof(string), typeof(FilterGrid), new UIPropertyMetadata(null));
        /// <summary>
        /// Gets or sets the text to transfer.
        /// </summary>
        public string TransferValue {
            // Reset to an empty string after each transfer attempt. CanTransferValue reads it to
            // decide whether empty text is acceptable for the target property.
            get { return (string)GetValue(TransferValueProperty); }
            set { SetValue(TransferValueProperty, value); }
        }

        /// <summary>
        /// Dependency property backing the EnableValueTransfer property.
        /// </summary>
        public static readonly DependencyProperty EnableValueTransferProperty = DependencyProperty.Register("EnableValueTransfer", typeof(bool), typeof(FilterGrid), new UIPropertyMetadata(false));
        /// <summary>
        /// Gets or sets a value indicating whether the value can be transferrend to the targeted columns.
        /// </summary>
        public bool EnableValueTransfer {
            get { return (bool)GetValue(EnableValueTransferProperty); }
            set { SetValue(EnableValueTransferProperty, value); }
        }

        /// <summary>
        /// Dependency property backing the TransferValueCommand property.
        /// </summary>
        public static readonly DependencyProperty TransferValueCommandProperty = DependencyProperty.Register("TransferValueCommand", typeof(ICommand), typeof(FilterGrid), new UIPropertyMetadata(null));
        /// <summary>
        /// Gets or sets the command for transferring the values.
        /// </summary>
        public ICommand TransferValueCommand {
            get { return (ICommand)GetValue(TransferValueCommandProperty); }
            set { SetValue(TransferValueCommandProperty, value); }
        }

        /// <summary>
        /// Dependency property backing the DuplicateRowsCommand property.
        /// </summary>
        public static readonly DependencyProperty DuplicateRowsCommandProperty = DependencyProperty.Register("DuplicateRowsCommand", typeof(ICommand), typeof(FilterGrid), new UIPropertyMetadata(null));
        /// <summary>
        /// Gets or sets the command to duplicate rows.
        /// </summary>
        public ICommand DuplicateRowsCommand {
            // Executed on Ctrl+V when it can execute; the grid assigns no default for it.
            get { return (ICommand)GetValue(DuplicateRowsCommandProperty); }
            set { SetValue(DuplicateRowsCommandProperty, value); }
        }

        /// <summary>
        /// Dependency property backing the IsPropertyValidationEnabled property. 
        /// </summary>
        public static readonly DependencyProperty IsPropertyValidationEnabledProperty = DependencyProperty.Register("IsPropertyValidationEnabled", typeof(bool), typeof(FilterGrid), new UIPropertyMetadata(true, OnIsPropertyValidationEnabledChanged));
        /// <summary>
        /// Gets or sets a value indicating whether the grids property validation is enabled.
        /// </summary>
        public bool IsPropertyValidationEnabled {
            get { return (bool)GetValue(IsPropertyValidationEnabledProperty); }
            set { SetValue(IsPropertyValidationEnabledProperty, value); }
        }
        /// <summary>
        /// Reapplies or removes attribute validation on each bound column's Binding when the flag
        /// flips. The item type comes from the first item, so with no items nothing changes. Only
        /// columns with a plain Binding and a ColumnHeaderContext header take part. Enabling looks
        /// up the header's PropertyName among the item type's own properties, so a dotted nested
        /// path finds no property and that column stays unvalidated. Disabling clears every rule on
        /// the binding, including any declared in markup.
        /// </summary>
        protected virtual void OnIsPropertyValidationEnabledChanged(bool newValue, bool oldValue) {
            if(Items.Count < 1)
                return;

            Type itemType = Items[0].GetType();

            foreach(DataGridColumn column in Columns) {
                DataGridBoundColumn boundColumn = column as DataGridBoundColumn;
                Binding binding = boundColumn == null ? null : boundColumn.Binding as Binding;

                if(binding == null)
                    continue;
                ColumnHeaderContext headerContext = column.Header as ColumnHeaderContext;
                if(headerContext == null)
                    continue;

                if(newValue) {
                    PropertyInfo property = itemType.GetProperties()
                        .Where(p => p.Name == headerContext.PropertyName).FirstOrDefault();

                    if(property != null) {
                        EnablePropertyValidation(binding, property);
                    }
                } else {
                    DisablePropertyValidation(binding);
                }
            }
        }

        private static void OnIsPropertyValidationEnabledChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e) {
            FilterGrid fg = sender as FilterGrid;
            if(fg != null) {
                fg.OnIsPropertyValidationEnabledChanged((bool)e.NewValue, (bool)e.OldValue);
            }
        }

        /// <summary>
        /// Dependency property backing the Column Operations Visibility property.
        /// </summary>
        public static readonly DependencyProperty ColumnOperationsVisibilityProperty = DependencyProperty.Register("ColumnOperationsVisibility", typeof(Visibility), typeof(FilterGrid), new UIPropertyMetadata(Visibility.Visible));
        /// <summary>
        /// Gets or sets a value indicating the visibility of column's default operations.
        /// </summary>
        public Visibility ColumnOperationsVisibility {
            get { return (Visibility)GetValue(ColumnOperationsVisibilityProperty); }
            set { SetValue(ColumnOperationsVisibilityProperty, value); }
        }

        /// <summary>
        /// Dependency property backing the OverrideVisibility property.
        /// </summary>
        public static readonly DependencyProperty OverrideVisibilityProperty = DependencyProperty.RegisterAttached("OverrideVisibility", typeof(Visibility?), typeof(FilterGrid), new FrameworkPropertyMetadata(null, OnOverrideVisibilityChanged));
        /// <summary>
        /// Gets or sets a value overriding the visibility of a column stopping other actions like groupig to overwrite the specified visibility.
        /// </summary>
        public static Visibility? GetOverrideVisibility(DependencyObject obj) {
            return (Visibility?)obj.GetValue(OverrideVisibilityProperty);
        }

        /// <summary>
        /// Property value indicating a value overring the visibility of a column stopping other actions like groupig to overwrite the specified visibility.
        /// </summary>
        public static void SetOverrideVisibility(DependencyObject obj, Visibility? value) {
            obj.SetValue(OverrideVisibilityProperty, value);
        }

        /// <summary>
        /// Pushes a non-null override straight into the column's Visibility; setting it back to
        /// null leaves the current visibility as it is. UpdateGrouping also reads this value, so
        /// grouping neither hides nor shows such a column.
        /// </summary>
        private static void OnOverrideVisibilityChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e) {
            Visibility? newValue = (Visibility?)e.NewValue;

            DataGridColumn column = obj as DataGridColumn;
            if(column != null && newValue.HasValue && newValue.HasValue) {
                column.Visibility = newValue.Value;
            }
        }

        /// <summary>
        /// Dependency property backing the HeaderToolBarVisibility property.
        /// </summary>
        public static readonly DependencyProperty HeaderToolBarVisibilityProperty = DependencyProperty.Register("HeaderToolBarVisibility", typeof(Visibility), typeof(FilterGrid), new UIPropertyMetadata(Visibility.Visible));
        /// <summary>
        /// Gets or sets the visibility of the grids column's filter header toolbar.
        /// </summary>
        [Category("FilterGrid")]
        public Visibility HeaderToolBarVisibility {
            get { return (Visibility)GetValue(HeaderToolBarVisibilityProperty); }
            set { SetValue(HeaderToolBarVisibilityProperty, value); }
        }

        public static readonly DependencyProperty DateExportFormatProperty = DependencyProperty.Register("DateExportFormat", typeof(string), typeof(FilterGrid), new UIPropertyMetadata());
        /// <summary>
        /// Gets or sets the dateformat for exporting DateTime properties to a file.
        /// </summary>
        [Category("FilterGrid")]
        public string DateExportFormat {
            get { return (string)GetValue(DateExportFormatProperty); }
            set { SetValue(DateExportFormatProperty, value); }
        }
        #endregion

        /// <summary>
        /// Registers FilterGrid's own default style key, and lets DataGridColumn carry a
        /// DataContext value, with OnDataContextChanged called whenever the grid's inherited
        /// DataContext changes.
        /// </summary>
        static FilterGrid() {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(FilterGrid), new FrameworkPropertyMetadata(typeof(FilterGrid)));

            // Any exception thrown by the DataContext registration is swallowed; the default style
            // key above has already been applied by then.
            try {
                FrameworkElement.DataContextProperty.AddOwner(typeof(DataGridColumn));
                FrameworkPropertyMetadata metadata = new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits, new PropertyChangedCallback(OnDataContextChanged));
                FrameworkElement.DataContextProperty.OverrideMetadata(typeof(FilterGrid), metadata);
            } catch(Exception) {
            }
        }

        /// <summary>
        /// Notifys each column about a datacontext change.
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="e"></param>
        public static void OnDataContextChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e) {
            FilterGrid grid = obj as FilterGrid;
            if(grid == null) {
                return;
            }

            foreach(DataGridColumn column in grid.Columns) {
                column.SetValue(FrameworkElement.DataContextProperty, e.NewValue);
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public FilterGrid() {
            //events
            AddHandler(DataGridFilterHeader.FilterChangedEvent, new DataGridFilterHeader.FilterChangedEventHandler(OnHeaderFilterChanged));
            // Filter requests made within this window are applied together at a single tick.
            filterTimer.Interval = TimeSpan.FromMilliseconds(500);
            filterTimer.Tick += OnFilterItems;

            //commands
            CloseColumnCommand = new RelayCommand(DoRemoveColumn, (o) => {
                return Columns.Count > 1;
            });
            // Restoring is offered only while closed columns are held in removedColumns.
            RestoreColumnsCommand = new RelayCommand(DoRestoreColumns, (o) => {
                return removedColumns.Count > 0;
            });
            // Pinning, printing, export and grouping carry no CanExecute check; clearing the
            // grouping and transferring values do.
            PinColumnCommand = new RelayCommand(DoPinColumn);
            PrintCommand = new RelayCommand(DoPrint);
            PrintSelectedCommand = new RelayCommand(DoPrintSelected);
            ExportCommand = new RelayCommand(DoExport);
            GroupColumnCommand = new RelayCommand(DoGroupColumn);
            ClearGroupingCommand = new RelayCommand(DoClearGrouping, CanClearGrouping);
            TransferValueCommand = new RelayCommand(DoTransferValue, CanTransferValue);

            // Each committed or cancelled cell edit schedules a filter pass, so edited rows are
            // tested against the filters again.
            CellEditEnding += OnCellEditEnding;

            //handle default grid events
            this.PreviewMouseDoubleClick += (sender, e) => {
                // This fires for any double click inside the grid, headers and scroll bars
                // included, and the command receives null, so it has to read the current row or
                // selection itself.
                if(DoubleClickCommand != null) {
                    DoubleClickCommand.Execute(null);
                }
            };

            CopyingRowClipboardContent += OnCopyRow;
            // Ctrl+V is routed to DuplicateRowsCommand in OnKeyDown.
            KeyDown += OnKeyDown;

            // Connects the grid's own selection changes to the bound CurrentSelectedItems list.
            SelectionChanged += OnInternalSelectionChanged;
        }

        private void OnCellEditEnding(object sender, DataGridCellEditEndingEventArgs e) {
            filterTimer.Start();
        }

        #region performance
        private void OnCopyRow(object sender, DataGridRowClipboardEventArgs e) {
        }

        /// <summary>
        /// Only Ctrl+V with no other modifier counts, because Ctrl+Shift+V fails the equality test.
        /// The key is not marked handled, so other handlers still see it.
        /// </summary>
        private void OnKeyDown(object sender, KeyEventArgs e) {
            if(Keyboard.Modifiers != ModifierKeys.Control || e.Key != Key.V)
                return;

            if(DuplicateRowsCommand != null && DuplicateRowsCommand.CanExecute(null)) {
                DuplicateRowsCommand.Execute(null);
            }
        }
        #endregion
        #region transfervalues

        /// <summary>
        /// Decides from the first item's type whether the header's property can take TransferValue.
        /// The property must exist under the exact name among that type's properties and be
        /// writable, so a nested path such as Customer.Name is never transferable. Non-nullable
        /// non-string types need non-empty text. Example: int with empty text gives false, while
        /// int? or string with empty text gives true.
        /// </summary>
        private bool CanTransferValue(object o) {
            ColumnHeaderContext headerContext = o as ColumnHeaderContext;
            if(headerContext == null)
                return false;

            if(Items.Count == 0)
                return false;

            PropertyInfo property = Items.OfType<object>().FirstOrDefault().GetType()
                .GetProperties().Where(p => p.Name == headerContext.PropertyName).FirstOrDefault();

            if(property == null || !property.CanWrite)
                return false;

            // Nullable.GetUnderlyingType returns null for non-nullable types, so a non-null result
            // marks a Nullable<T> property.
            Type type = Nullable.GetUnderlyingType(property.PropertyType);
            bool isNullable = type != null;
            type = type ?? property.PropertyType;

            if(!isNullable && type != typeof(string) && string.IsNullOrEmpty(TransferValue)) {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Parses TransferValue once into the property's type and writes it to every item currently
        /// in Items. Items reflects the view, so rows hidden by the filters are left unchanged, and
        /// items whose runtime type differs from the first item's type are skipped. The text is
        /// cleared and a filter pass is scheduled whether or not the write succeeded, because
        /// changed values may no longer match the filters.
        /// </summary>
        private void DoTransferValue(object o) {
            if(!CanTransferValue(o))
                return;

            ColumnHeaderContext headerContext = o as ColumnHeaderContext;

            Type itemType = Items.OfType<object>().FirstOrDefault().GetType();

            PropertyInfo property = itemType
                .GetProperties().Where(p => p.Name == headerContext.PropertyName).FirstOrDefault();

            Type type = Nullable.GetUnderlyingType(property.PropertyType);
            if(type == null) {
                type = property.PropertyType;
            }

            object value = null;

            try {
                // The text is parsed with the current culture. Types not listed here, such as
                // decimal or float, receive the raw string, and SetValue then throws into the
                // catch below. An empty text clears nullable cells.
                if(type != property.PropertyType && string.IsNullOrEmpty(TransferValue)) {
                    value = null;
                } else if(type == typeof(int)) {
                    value = int.Parse(TransferValue);
                } else if(type == typeof(bool)) {
                    value = bool.Parse(TransferValue);
                } else if(type == typeof(double)) {
                    value = double.Parse(TransferValue);
                } else if(type == typeof(long)) {
                    value = long.Parse(TransferValue);
                } else if(type.IsEnum) {
                    value = Enum.Parse(type, TransferValue);
                } else if(type == typeof(DateTime)) {
                    value = DateTime.Parse(TransferValue);
                } else {
                    value = TransferValue;
                }

                // Parsing has already finished before this loop, so a failure here can only come
                // from a setter, and items written before it keep the new value.
                foreach(object item in Items) {
                    if(item.GetType() == itemType) {
                        property.SetValue(item, value, null);
                    }
                }
            } catch(Exception e) {
                // Shows the text and the exception message. When parsing fails, no item is
                // changed.
                MessageBox.Show("Konnte " + TransferValue + " nicht in Zellen übertragen:\n" + e.Message);
            }

            TransferValue = string.Empty;

            filterTimer.Start();
        }
        #endregion

        #region grouping
        /// <summary>
        /// Groups by the clicked column's property; the command parameter must be that column's
        /// ColumnHeaderContext.
        /// </summary>
        private void DoGroupColumn(object o) {
            ColumnHeaderContext headerContext = o as ColumnHeaderContext;
            if(headerContext == null)
                return;

            UpdateGrouping(headerContext.PropertyName);
        }

        /// <summary>
        /// Applies a grouping state from scratch: it stores the name, makes sure the group style is
        /// present, replaces the default view's group descriptions and sets the visibility of each
        /// column with a context header. Passing null or empty ends grouping. Example: grouping by
        /// Status hides the Status column, and a later call with null shows it again. Every such
        /// column without an override is set Visible here, so a column hidden by other means
        /// becomes visible on any call, including the one made on each items source change.
        /// </summary>
        private void UpdateGrouping(string propertyName) {
            GroupPropertyName = propertyName;
            bool groupActive = !string.IsNullOrEmpty(GroupPropertyName);

            // FindResource throws if the key cannot be found from this grid. The style is added
            // only once and stays in GroupStyle after grouping ends; without group descriptions,
            // the view produces no groups for it to style.
            if(GroupStyle.Count == 0 && groupActive) {
                groupStyle = groupStyle ?? FindResource("GroupStyle/FilterGrid") as GroupStyle;
                GroupStyle.Add(groupStyle);
            }

            if(ItemsSource != null) {
                // The default view is shared with every other control bound to the same source, so
                // they see the same grouping. Exceptions from views that refuse grouping are
                // ignored, leaving the column visibilities updated but the rows ungrouped.
                ICollectionView view = CollectionViewSource.GetDefaultView(ItemsSource);
                try {
                    view.GroupDescriptions.Clear();
                    if(groupActive) {
                        view.GroupDescriptions.Add(new PropertyGroupDescription(GroupPropertyName));
                    }
                } catch(Exception) {
                }
            }

            foreach(DataGridColumn c in Columns) {
                ColumnHeaderContext context = c.Header as ColumnHeaderContext;
                if(context != null) {
                    Visibility? visibility = FilterGrid.GetOverrideVisibility(c);
                    if(visibility.HasValue && visibility.HasValue) {
                        c.Visibility = visibility.Value;
                    } else if(groupActive && context.PropertyName == GroupPropertyName) {
                        c.Visibility = System.Windows.Visibility.Collapsed;
                    } else {
                        c.Visibility = System.Windows.Visibility.Visible;
                    }
                }
            }
        }

        private bool CanClearGrouping(object o) {
            return !string.IsNullOrEmpty(GroupPropertyName);
        }

        private void DoClearGrouping(object o) {
            UpdateGrouping(null);
        }
        #endregion
        #region removecolumn
        /// <summary>
        /// Closes the column whose header is the given context. Its filter header moves into a
        /// RemovedColumnContext, and because FilterCallback only walks columnFilters, that filter
        /// stops applying until the column is restored. The frozen count shrinks when the closed
        /// column was frozen: with FrozenColumnCount 2, closing index 1 gives 1 + 1 &lt;= 2, so the
        /// count drops to 1. A filter pass is scheduled so the dropped filter takes effect.
        /// </summary>
        private void DoRemoveColumn(object o) {
            ColumnHeaderContext ctx = o as ColumnHeaderContext;
            if(ctx == null)
                return;

            // Columns are matched by reference against the context that BuildFilterHeaders set as
            // their header.
            DataGridColumn column = Columns.Where(c => c.Header == ctx).FirstOrDefault();

            ColumnHeaderContext key = ctx;

            RemovedColumnContext removedContext = new RemovedColumnContext();
            if(columnFilters.ContainsKey(key)) {
                removedContext.HeaderContext = key;
                removedContext.FilterHeader = columnFilters[key];
                columnFilters.Remove(key);
            }

            if(column != null) {
                if(Columns.IndexOf(column) + 1 <= FrozenColumnCount) {
                    FrozenColumnCount--;
                }
                removedContext.Column = column;
                // The index is read before removal, while the column still holds its position.
                removedContext.ColumnIndex = Columns.IndexOf(column);
                Columns.Remove(column);
                removedColumns.Add(removedContext);
            }
            filterTimer.Start();
        }

        /// <summary>
        /// Re-registers each stored filter header and appends its column at the end of Columns, in
        /// closing order. It then schedules a filter pass so the restored filters apply again.
        /// </summary>
        private void DoRestoreColumns(object o) {
            foreach(RemovedColumnContext c in removedColumns) {
                if(c.HeaderContext != null) {
                    columnFilters[c.HeaderContext] = c.FilterHeader;
                }
                Columns.Add(c.Column);
            }
            removedColumns.Clear();
            filterTimer.Start();
        }

        /// <summary>
        /// Toggles a column between the frozen block on the left and the rest. An unfrozen column
        /// moves to index 0 and the frozen count grows: index 3 with FrozenColumnCount 1 gives 4
        /// &gt; 1, so it lands first and the count becomes 2. A frozen column goes to the last
        /// frozen slot, then the count shrinks so it sits just outside the block: index 0 with
        /// count 2 is reinserted at 1 and the count becomes 1. IsPinned records the new state on
        /// the column.
        /// </summary>
        private void DoPinColumn(object o) {
            ColumnHeaderContext ctx = o as ColumnHeaderContext;
            if(ctx == null)
                return;

            DataGridColumn column = Columns.Where(c => c.Header == ctx).FirstOrDefault();
            if(column != null) {
                int index = Columns.IndexOf(column);
                Columns.Remove(column);
                if(index + 1 > FrozenColumnCount) {
                    SetIsPinned(column, true);
                    Columns.Insert(0, column);
                    FrozenColumnCount++;
                } else {
                    SetIsPinned(column, false);
                    Columns.Insert(FrozenColumnCount - 1, column);
                    FrozenColumnCount--;
                }
            }
        }
        #endregion
        #region filter
        /// <summary>
        /// Accepts only filter headers whose DataContext is a context currently registered in
        /// columnFilters, so changes from a closed column's header are ignored. Storing the header
        /// itself lets FilterCallback later ask it through HasFilter and PassesFilter.
        /// </summary>
        private void OnHeaderFilterChanged(object sender, FilterChangedEventArgs e) {
            DataGridFilterHeader dgfh = e.OriginalSource as DataGridFilterHeader;
            if(dgfh == null || dgfh.DataContext == null || !(dgfh.DataContext is ColumnHeaderContext))
                return;

            ColumnHeaderContext ctx = dgfh.DataContext as ColumnHeaderContext;
            if(ctx == null || !columnFilters.ContainsKey(ctx))
                return;

            columnFilters[ctx] = dgfh;
            ctx.ColumnUpdated();
            filterTimer.Start();
        }

        /// <summary>
        /// Assigning FilterCallback makes the view evaluate every item again, which is how a
        /// changed filter takes effect even when the same callback is already set. A null items
        /// source gives no view. Exceptions, such as those from a view that cannot filter, are
        /// ignored, and the timer is stopped either way, so each start yields one pass.
        /// </summary>
        private void OnFilterItems(object sender, EventArgs e) {
            ICollectionView view = CollectionViewSource.GetDefaultView(this.ItemsSource);
            if(view != null) {
                try {
                    view.Filter = FilterCallback;
                } catch(Exception) {
                }
            }
            filterTimer.Stop();
        }

        /// <summary>
        /// On a new items source, this calls ColumnUpdated on every context header, rebuilds the
        /// headers when no type is known yet or the first item's type changed, reapplies or clears
        /// grouping on the new view, and schedules filtering. With AutoGenerateColumns on, the
        /// rebuild is left to OnAutoGeneratedColumns, which runs once the generated columns are in
        /// place.
        /// </summary>
        protected override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue) {
            base.OnItemsSourceChanged(oldValue, newValue);

            if(columnFilters != null) {
                foreach(DataGridColumn c in Columns) {
                    ColumnHeaderContext header = c.Header as ColumnHeaderContext;
                    if(header != null) {
                        header.ColumnUpdated();
                    }
                }
            }

            // With an empty new source, only a grid that has never built its headers tries again.
            // BuildFilterHeaders then returns early for lack of items, and OnItemsChanged builds
            // the headers once items arrive.
            bool rebuild = currentItemType == null;
            rebuild = rebuild || (Items.Count > 0 && Items[0].GetType() != currentItemType);

            if(!AutoGenerateColumns && rebuild) {
                BuildFilterHeaders();
            }

            // The grouping name survives a source change and is applied to the new source's view;
            // only a null source clears it.
            if(newValue == null) {
                UpdateGrouping(null);
            } else {
                UpdateGrouping(GroupPropertyName);
            }

            filterTimer.Start();
        }

        /// <summary>
        /// Keeps an item only if it passes every column filter that is set. For each filter, the
        /// value is read through the cached property pair, passed through the column binding's
        /// converter if there is one, and handed to the header's PassesFilter. Columns with no
        /// cached pair are skipped. Example: with filters on Name and Age, an item that fails Age
        /// returns false even if Name matches.
        /// </summary>
        private bool FilterCallback(object item) {
            foreach(var kvp in columnFilters.Where(f => f.Value != null && f.Value.HasFilter)) {
                if(propertyCache.ContainsKey(kvp.Key)) {
                    PropertyPair pair = propertyCache[kvp.Key];
                    object value = pair.Property.GetValue(item, null);
                    if(pair.SubProperty != null) {
                        // A null parent value has no nested value.
                        value = value == null ? null : pair.SubProperty.GetValue(value, null);
                    }
                    Binding binding = kvp.Key.Binding;
                    // Filters see the converter's output rather than the raw property value; the
                    // target type passed to the converter is object.
                    if(binding != null && binding.Converter != null) {
                        value = binding.Converter.Convert(value, typeof(object), binding.ConverterParameter, binding.ConverterCulture);
                    }
                    if(!kvp.Value.PassesFilter(value)) {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Builds the headers for the first items added to a grid whose columns are declared rather
        /// than generated; later additions do not rebuild them. A Reset notification carries no
        /// NewItems and so never triggers a build.
        /// </summary>
        protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e) {
            base.OnItemsChanged(e);
            if(!AutoGenerateColumns && e.NewItems != null && e.NewItems.Count > 0) {
                if(!filterHeadersBuilt) {
                    BuildFilterHeaders();
                }
            }
        }

        /// <summary>
        /// Generated columns only exist after generation, so when AutoGenerateColumns is on the
        /// headers are built here.
        /// </summary>
        protected override void OnAutoGeneratedColumns(EventArgs e) {
            base.OnAutoGeneratedColumns(e);
            BuildFilterHeaders();
        }
        /// <summary>
        /// A change to any of the six header styles triggers a full rebuild. Until all six are set,
        /// and items and columns exist, BuildFilterHeaders returns without effect.
        /// </summary>
        private static void OnHeaderStyleChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e) {
            ((FilterGrid)obj).BuildFilterHeaders();
        }
        #endregion

        /// <summary>
        /// Maps every column that has a header to a property of the first item's type and prepares
        /// it for filtering. The property name comes from the column's Binding path, from a combo
        /// column's SelectedItemBinding path, or else from the attached ColumnBinding. A matching
        /// property, or a two-part nested path, gives a PropertyPair; the header is then wrapped in
        /// a ColumnHeaderContext, registered in both dictionaries and given a style by property
        /// type. Both dictionaries are rebuilt from scratch, so previously reported filter headers
        /// are dropped until they report again.
        /// </summary>
        private void BuildFilterHeaders() {
            // Without items there is no type to inspect, and the style chosen below may be any of
            // the six.
            if(Items.Count < 1
                || Columns.Count < 1
                || TextFilterHeaderStyle == null
                || NormalHeaderStyle == null
                || BoolFilterHeaderStyle == null
                || NumberFilterHeaderStyle == null
                || DateFilterHeaderStyle == null
                || EnumFilterHeaderStyle == null) {
                return;
            }

            // Marked as built before the work below, and the first item's type is recorded for the
            // comparison in OnItemsSourceChanged.
            filterHeadersBuilt = true;
            currentItemType = Items[0].GetType();

            columnFilters.Clear();
            propertyCache.Clear();

            //get current type properties
            PropertyInfo[] properties = currentItemType.GetProperties();
            foreach(DataGridColumn column in Columns) {
                //bound columns and DataGridComboBoxColumn
                string propertyName;
                PropertyInfo property;
                // Columns without a header are left untouched and get no context.
                if(column.Header == null) {
                    continue;
                }

                propertyName = null;
                Binding binding = null;
                DataGridBoundColumn bc = column as DataGridBoundColumn;
                DataGridComboBoxColumn cc = column as DataGridComboBoxColumn;
                // A multi-binding or a binding without a path gives no name here.
                if(bc != null && bc.Binding != null) {
                    binding = bc.Binding as Binding;
                    propertyName = binding?.Path?.Path;
                } else if(cc != null && cc.SelectedItemBinding != null) {
                    binding = cc.SelectedItemBinding as Binding;
                    propertyName = binding?.Path?.Path;
                }

                if(propertyName == null) {
                    // The attached ColumnBinding can carry the Binding in two ways: as a binding
                    // set on the attached property, read through GetBindingBase, or as a Binding
                    // object stored as its value, read through GetColumnBinding.
                    binding = BindingOperations.GetBindingBase(column, ColumnBindingProperty) as Binding;

                    if(binding == null) {
                        binding = GetColumnBinding(column) as Binding;
                    }

                    // With no binding at all the name is empty, which matches no property, so the
                    // column ends up with the normal header style.
                    if(binding != null) {
                        propertyName = binding.Path?.Path ?? string.Empty;
                    } else {
                        propertyName = string.Empty;
                    }
                }

                // The grid-wide TargetNullValue fills in only where the column's own binding has
                // none.
                if(binding != null && binding.TargetNullValue == null && TargetNullValue != null) {
                    binding.TargetNullValue = TargetNullValue;
                }

                //property info for lookup
                property = properties.Where(p => p.Name == propertyName).FirstOrDefault();

                PropertyPair pair = null;
                //maybe it is a subpropertyinfo?
                if(property == null && binding != null && propertyName.Split('.').Length == 2) {
                    string parentPropertyName = propertyName.Split('.').First();
                    string actualPropertyName = propertyName.Split('.').Last();
                    property = (from a in properties.SelectMany(propertyInfo => propertyInfo.PropertyType.GetProperties(), (propertyInfo, subPropertyInfo) => new { propertyInfo, subPropertyInfo })
                                where a.propertyInfo.Name == parentPropertyName && a.subPropertyInfo.Name == actualPropertyName
                                select a.subPropertyInfo).FirstOrDefault();

                    pair = new PropertyPair((from a in properties.SelectMany(propertyInfo => propertyInfo.PropertyType.GetProperties(), (propertyInfo, subPropertyInfo) => new { propertyInfo, subPropertyInfo })
                                             where a.propertyInfo.Name == parentPropertyName && property == a.subPropertyInfo
                                             select a.propertyInfo).FirstOrDefault(), property);
                } else if(property != null) {
                    // A direct match has no sub-property, so FilterCallback reads the value in one
                    // step.
                    pair = new PropertyPair(property, null);
                }

                if(pair != null) {
                    // An existing context is reused, so dictionary keys stay stable across
                    // rebuilds; otherwise the original header is wrapped in a new one.
                    ColumnHeaderContext ctx = column.Header as ColumnHeaderContext;
                    if(ctx == null) {
                        ctx = new ColumnHeaderContext(this, column.Header);
                    }

                    ctx.PropertyPair = pair;
                    ctx.PropertyName = propertyName;
                    ctx.Binding = binding;

                    column.Header = ctx;

                    if(!columnFilters.ContainsKey(ctx)) {
                        columnFilters.Add(ctx, null);
                    }

                    if(!propertyCache.ContainsKey(ctx)) {
                        propertyCache.Add(ctx, pair);
                    }

                    // For a nested pair, property is the sub-property, so its type picks the
                    // style.
                    Type propertyType = property == null ? null : property.PropertyType;
                    Type underlyingType = propertyType == null ? null : Nullable.GetUnderlyingType(propertyType);
                    //set header style
                    if(propertyType == typeof(bool) || underlyingType == typeof(bool)) {
                        column.HeaderStyle = BoolFilterHeaderStyle;
                    } else if(propertyType == typeof(DateTime) || underlyingType == typeof(DateTime)) {
                        column.HeaderStyle = DateFilterHeaderStyle;
                    } else if((propertyType != null && propertyType.IsEnum) || (underlyingType != null && underlyingType.IsEnum)) {
                        column.HeaderStyle = EnumFilterHeaderStyle;
                    } else if(propertyType != null && IsTypeNumeric(propertyType)) {
                        column.HeaderStyle = NumberFilterHeaderStyle;
                    } else {
                        column.HeaderStyle = TextFilterHeaderStyle;
                    }

                    // Validation rules come from the resolved property's attributes, so for a
                    // nested path the sub-property's attributes apply.
                    if(binding != null && property != null && IsPropertyValidationEnabled) {
                        EnablePropertyValidation(binding, property);
                    }

                    // IgnoreHeaderStyle only swaps the style; the column keeps its entries in
                    // columnFilters and propertyCache.
                    if(GetIgnoreHeaderStyle(column)) {
                        column.HeaderStyle = NormalHeaderStyle;
                    }
                } else {
                    // These columns still get a context header, so DoRemoveColumn and DoPinColumn,
                    // which find columns by comparing Header with the context, work for them too.
                    column.HeaderStyle = NormalHeaderStyle;

                    ColumnHeaderContext ctx = column.Header as ColumnHeaderContext;
                    if(ctx == null) {
                        ctx = new ColumnHeaderContext(this, column.Header);
                    }

                    column.Header = ctx;
                }
            }
        }

        /// <summary>
        /// Replaces every rule on the binding with a single AttributeValidationRule built from the
        /// property's ValidationAttributes, inherited ones included. A property without such
        /// attributes leaves the existing rules alone.
        /// </summary>
        private void EnablePropertyValidation(Binding binding, PropertyInfo property) {
            IEnumerable<ValidationAttribute> attributes = property.GetCustomAttributes(true).OfType<ValidationAttribute>();
            if(attributes.Count() > 0) {
                binding.ValidationRules.Clear();
                binding.ValidationRules.Add(new AttributeValidationRule(attributes));
            }
        }

        private void DisablePropertyValidation(Binding binding) {
            binding.ValidationRules.Clear();
        }

        #region csv
        /// <summary>
        /// Hands the grid to a GridData and lets it write the CSV using the CodePage and Unicode
        /// settings. ExportCompletedCommand receives the returned path only when that path is
        /// non-empty. Any failure is shown to the user as a warning rather than thrown.
        /// </summary>
        private void DoExport(object o) {
            try {
                GridData data = new GridData(this, false);
                string path = data.ExportCsv(CodePage, Unicode);

                if(!string.IsNullOrEmpty(path) && ExportCompletedCommand != null) {
                    ExportCompletedCommand.Execute(path);
                }
            } catch(Exception e) {
                MessageBox.Show(e.Message, "Fehler beim CSV_Export", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }
        #endregion

        #region print
        /// <summary>
        /// This differs from DoPrintSelected only in the flag passed to GridData. Errors are shown
        /// in a message box, and the cursor is set back to the arrow in every case.
        /// </summary>
        private void DoPrint(object o) {
            try {
                GridData data = new GridData(this, false);
                data.Print();
            } catch(Exception e) {
                MessageBox.Show(e.Message, "Fehler beim Drucken", MessageBoxButton.OK, MessageBoxImage.Error);
            } finally {
                this.Cursor = Cursors.Arrow;
            }
        }
        private void DoPrintSelected(object o) {
            try {
                GridData data = new GridData(this, true);
                data.Print();
            } catch(Exception e) {
                MessageBox.Show(e.Message, "Fehler beim Drucken", MessageBoxButton.OK, MessageBoxImage.Error);
            } finally {
                this.Cursor = Cursors.Arrow;
            }
        }
        #endregion

        /// <summary>
        /// Enums are rejected first because Type.GetTypeCode reports an enum's underlying integer
        /// code. Nullable types are judged by their underlying type, so double? counts as numeric.
        /// Only the nine listed codes count, so byte and sbyte, for example, are not numeric here
        /// and get the text style.
        /// </summary>
        private bool IsTypeNumeric(Type type) {
            if(type.IsEnum)
                return false;
            TypeCode code = Type.GetTypeCode(type);
            if(Nullable.GetUnderlyingType(type) != null) {
                code = Type.GetTypeCode(Nullable.GetUnderlyingType(type));
            }
            if(code == TypeCode.Double || code == TypeCode.Decimal || code == TypeCode.Single || code == TypeCode.Int16 || code == TypeCode.Int32 || code == TypeCode.Int64 || code == TypeCode.UInt16 || code == TypeCode.UInt32 || code == TypeCode.UInt64) {
                return true;
            }
            return false;
        }
    }
}
