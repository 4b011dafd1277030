/*
 * Displays an exception through an ExceptionViewModel that the constructor installs as the grid's
 * DataContext. Setting the Exception dependency property fires OnExceptionChanged, which forwards
 * the new value to that view model. If the grid's DataContext has been replaced by something else,
 * the value is not forwarded.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Printing;
using System.ComponentModel.DataAnnotations;
using System.Windows.Markup;
using System.Xaml;

namespace Gradient.Windows.Controls
{
	/// <summary>
	/// Interaction logic for ExceptionControl.xaml
	/// </summary>
	public partial class ExceptionControl : UserControl
	{
		public ExceptionControl()
		{
			InitializeComponent();
			// Must follow InitializeComponent, which creates grid.
			grid.DataContext = new ExceptionViewModel();
		}

		#region Exception dependency property

		public Exception Exception
		{
			get { return (Exception)GetValue(ExceptionProperty); }
			set { SetValue(ExceptionProperty, value); }
		}

		public static readonly DependencyProperty ExceptionProperty =
			DependencyProperty.Register("Exception", typeof(Exception), typeof(ExceptionControl), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.None, OnExceptionChanged));

		static void OnExceptionChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
		{
			ExceptionControl control = obj as ExceptionControl;

			if (control.grid.DataContext is ExceptionViewModel)
				(control.grid.DataContext as ExceptionViewModel).Exception = args.NewValue as Exception;
		}
		#endregion
	}
}
