/*
 * Backs the exception display. Setting Exception flattens it and its inner exceptions into a list,
 * and Current points at the one being shown. The Next and Previous commands walk that list and are
 * enabled through HasNext and HasPrevious, which Current's setter re-announces on each change.
 * Copy writes the whole chain as text to the clipboard.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;

namespace Gradient.Windows.Controls
{
	internal class ExceptionViewModel : INotifyPropertyChanged
	{
		private static readonly ExceptionResources resources = new ExceptionResources();
		private Exception exception;
		private List<Exception> exceptions;
		private Exception current;

		public ExceptionViewModel()
		{
			exceptions = new List<Exception>();

			NextCommand = new Input.RelayCommand(cmd => Next(), cmd => HasNext);
			PreviousCommand = new Input.RelayCommand(cmd => Previous(), cmd => HasPrevious);
			// Copy is enabled whenever an exception is set, whichever entry is current.
			CopyCommand = new Input.RelayCommand(cmd => Copy(), cmd => (Exception != null));
		}

		public ExceptionResources Resources { get { return resources; } }

		public Exception Exception
		{
			get { return exception; }
			set
			{
				exception = value;
				OnPropertyChanged("Exception");

				exceptions.Clear();
				// Outermost first: an exception with one inner gives [outer, inner], so Current
				// becomes outer, HasPrevious is false and HasNext is true. A null value leaves the
				// list empty and Current null.
				for (Exception exc = value; exc != null; exc = exc.InnerException)
					exceptions.Add(exc);

				this.Current = exceptions.FirstOrDefault();
			}
		}

		public Exception Current
		{
			get { return current; }
			set
			{
				current = value;
				OnPropertyChanged("Current");
				OnPropertyChanged("HasNext");
				OnPropertyChanged("HasPrevious");
			}
		}

		public bool HasNext
		{
			// The current-null test comes first, so Last is not reached while the list is empty.
			get
			{ return this.current != null && exceptions != null && this.current != exceptions.Last(); }
		}

		public bool HasPrevious
		{
			get
			{ return this.current != null && exceptions != null && this.current != exceptions.First(); }
		}

		public Input.RelayCommand PreviousCommand { get; private set; }
		public Input.RelayCommand NextCommand { get; private set; }
		public Input.RelayCommand CopyCommand { get; private set; }

		private void Next()
		{
			// NextCommand's can-execute condition is HasNext, which holds only when Current is not
			// the last entry, so i + 1 then stays in range; Previous pairs with HasPrevious the
			// same way.
			var i = exceptions.IndexOf(current);
			this.Current = exceptions[i + 1];
		}

		private void Previous()
		{
			var i = exceptions.IndexOf(current);
			this.Current = exceptions[i - 1];
		}

		public event PropertyChangedEventHandler PropertyChanged;
		private void OnPropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}

		private void Copy()
		{
			StringBuilder builder = new StringBuilder();
			// Each exception in the chain gets one block: Source if present, ToString, the
			// message, the stack trace if present, Data entries if any, then a separator line.
			foreach (var exception in exceptions)
			{
				if (!String.IsNullOrEmpty(exception.Source))
				{
					builder.AppendLine(String.Format("Source: {0}", exception.Source));
				}
				builder.AppendLine(exception.ToString());
				builder.AppendLine("Message:");
				builder.AppendLine("--------");
				builder.AppendLine(exception.Message);
				builder.AppendLine();
				if (!String.IsNullOrEmpty(exception.StackTrace))
				{
					builder.AppendLine("Stack Trace:");
					builder.AppendLine("------------");
					builder.AppendLine(exception.StackTrace);
					builder.AppendLine();
				}
				if (exception.Data != null && exception.Data.Count > 0)
				{
					builder.AppendLine("Data:");
					builder.AppendLine("-----");
					foreach (var key in exception.Data.Keys)
					{
						builder.AppendLine(String.Format("{0}:\t{1}", key, exception.Data[key]));
					}
					builder.AppendLine();
				}
				builder.AppendLine("________________________________________");
				builder.AppendLine();
			}

			// Clipboard.SetText throws if another process holds the clipboard; the dialog then
			// shows why instead of closing the application.
			try
			{
				Clipboard.SetText(builder.ToString());
				MessageBox.Show(ExceptionResources.CopyDone);
			}
			catch (ExternalException ex)
			{
				MessageBox.Show(ex.Message);
			}
		}
	}
}
