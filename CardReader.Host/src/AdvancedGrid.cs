/*
 * A DataGrid that scrolls newly added rows into view and forwards a double-click to a bindable
 * command, handing it whatever row is selected at that moment.
 */
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CardReader.Host
{
    public class AdvancedGrid : DataGrid
    {
        /// <summary>
        /// This is a dependency property so that XAML can bind it to a view model command. With no
        /// default value, it stays null until something is bound.
        /// </summary>
        public static readonly DependencyProperty DoubleClickCommandProperty = DependencyProperty.Register("DoubleClickCommand", typeof(ICommand), typeof(AdvancedGrid), new UIPropertyMetadata());
        
        public ICommand DoubleClickCommand
        {
            get { return (ICommand)GetValue(DoubleClickCommandProperty); }
            set { SetValue(DoubleClickCommandProperty, value); }
        }

        public AdvancedGrid()
        {
            PreviewMouseDoubleClick += OnPreviewMouseDoubleClick;
        }

        protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);

            if (e.NewItems != null && e.NewItems.Count > 0)
            {
                // Only the first item of a batch is scrolled to, which for a single added row is
                // that row.
                ScrollIntoView(e.NewItems[0]);
            }
        }

        private void OnPreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (DoubleClickCommand != null)
            {
                // SelectedItem is passed as is, so it is null when no row is selected.
                DoubleClickCommand.Execute(SelectedItem);
            }
        }
    }
}
