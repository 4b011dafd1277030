/*
 * Exports trace records as text, either to the clipboard or to a file the user picks.
 * OutputManager holds one IOutputProvider and handles the threading. Clipboard data is built as a
 * separate task, then placed on the clipboard in a continuation on the captured UI context. The
 * save dialog, byte creation and file write all run on that UI context. TextProvider produces a
 * labelled block per record, and CsvProvider produces quoted, semicolon-separated lines.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Http.Tracing;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;

namespace CardReader.Host.Output
{
	public class OutputManager
	{
		/// <summary>
		/// The format strategy: both public methods take all content and dialog settings from it.
		/// </summary>
		private readonly IOutputProvider dataOutputProvider;

		public enum OutputType
		{
			Csv,
			Text
		}

		public OutputManager(IOutputProvider outputProvider)
		{
			dataOutputProvider = outputProvider;
		}

		/// <summary>
		/// Must be called on a thread with a synchronization context, such as the UI thread, or
		/// FromCurrentSynchronizationContext throws. If building the data object fails, reading
		/// t.Result rethrows the error and the returned task faults. Passing true keeps the data on
		/// the clipboard after the application exits.
		/// </summary>
		public Task ToClipboard()
		{
			TaskScheduler uiScheduler = TaskScheduler.FromCurrentSynchronizationContext();
			return Task.Factory
				.StartNew(() => this.dataOutputProvider.CreateDataObject())
				.ContinueWith(
					t => Clipboard.SetDataObject(t.Result, true),
					uiScheduler);
		}

		/// <summary>
		/// The task result is the chosen path, or null when the user cancels the dialog, in which
		/// case nothing is written or opened. It has the same calling-thread requirement as
		/// ToClipboard.
		/// </summary>
		public Task<string> CreateFile(bool open = false)
		{
			// Runs on the UI thread, since the save dialog must be shown there.
			return Task.Factory.StartNew(
				() =>
				{
					string filename = null;
					var dialog = new SaveFileDialog() { DefaultExt = this.dataOutputProvider.DefaultExt, Filter = this.dataOutputProvider.Filter };
					var result = dialog.ShowDialog();

					if (result == true)
					{
						filename = dialog.FileName;
						var bytes = this.dataOutputProvider.CreateBytes();
						// FileMode.Create overwrites an existing file of that name rather than
						// failing.
						using (var fs = new FileStream(filename, FileMode.Create, FileAccess.Write, FileShare.None, 4096, true))
						{
							fs.Write(bytes, 0, bytes.Length);
						}

						// The saved path is handed to Process.Start, which opens the file just
						// written.
						if (open)
							new Process() { StartInfo = new ProcessStartInfo(filename) }.Start();
					}

					return filename;
				},
				CancellationToken.None,
				TaskCreationOptions.None,
				TaskScheduler.FromCurrentSynchronizationContext());
		}
	}

	public class TextProvider : IOutputProvider
	{
		/// <summary>
		/// Enumerated anew on every CreateText call, so a lazy sequence is re-evaluated for each
		/// export and read on whichever thread builds the output.
		/// </summary>
		private readonly IEnumerable<TraceRecord> dataSource;

		public string DefaultExt
		{
			get { return ".txt"; }
		}

		public string Filter
		{
			get { return "Text(.txt)|*.txt"; }
		}

		public TextProvider(IEnumerable<TraceRecord> source)
		{
			this.dataSource = source;
		}

		/// <summary>
		/// Encoding.Unicode.GetBytes yields UTF-16 little-endian bytes without a byte order mark.
		/// </summary>
		public byte[] CreateBytes()
		{
			var text = this.CreateText();
			return Encoding.Unicode.GetBytes(text);
		}

		public IDataObject CreateDataObject()
		{
			var text = this.CreateText();
			var dataObj = new DataObject();
			dataObj.SetText(text);
			return dataObj;
		}

		private string CreateText()
		{
			var builder = new StringBuilder();
			// Each record becomes a block between dashed lines with eight labelled sections in
			// this fixed order. A null property formats as an empty line, and two blank lines
			// follow each block. An empty source gives an empty string.
			foreach (var item in this.dataSource)
			{
				var temp = new StringBuilder();
				temp.Append("-----------------------------------------------------------");
				temp.AppendLine();
				temp.Append("[Zeitstempel]");
				temp.AppendLine();
				temp.AppendFormat("{0}", item.Timestamp);
				temp.AppendLine();
				temp.AppendLine();
				temp.Append("[Information]");
				temp.AppendLine();
				temp.AppendFormat("{0}", item.Message);
				temp.AppendLine();
				temp.AppendLine();
				temp.Append("[Fehler]");
				temp.AppendLine();
				temp.AppendFormat("{0}", item.Exception);
				temp.AppendLine();
				temp.AppendLine();
				temp.Append("[Stufe]");
				temp.AppendLine();
				temp.AppendFormat("{0}", item.Level);
				temp.AppendLine();
				temp.AppendLine();
				temp.Append("[Status]");
				temp.AppendLine();
				temp.AppendFormat("{0}", item.Status);
				temp.AppendLine();
				temp.AppendLine();
				temp.Append("[Operation]");
				temp.AppendLine();
				temp.AppendFormat("{0}", item.Operation);
				temp.AppendLine();
				temp.AppendLine();
				temp.Append("[Art]");
				temp.AppendLine();
				temp.AppendFormat("{0}", item.Kind);
				temp.AppendLine();
				temp.AppendLine();
				temp.Append("[Url]");
				temp.AppendLine();
				temp.AppendFormat("{0}", item.Request);
				temp.AppendLine();
				temp.Append("-----------------------------------------------------------");
				builder.AppendLine(temp.ToString());
				builder.AppendLine();
				builder.AppendLine();
			}

			return builder.ToString();
		}
	}

	/// <summary>
	/// The fields of TextProvider as CSV: a header line, then a line for each record, separated by
	/// semicolons, each field quoted.
	/// </summary>
	public class CsvProvider : IOutputProvider
	{
		private readonly IEnumerable<TraceRecord> dataSource;

		public string DefaultExt
		{
			get { return ".csv"; }
		}

		public string Filter
		{
			get { return "CSV(.csv)|*.csv"; }
		}

		public CsvProvider(IEnumerable<TraceRecord> source)
		{
			this.dataSource = source;
		}

		public byte[] CreateBytes()
		{
			return Encoding.Unicode.GetBytes(this.CreateText());
		}

		public IDataObject CreateDataObject()
		{
			var text = this.CreateText();
			var dataObj = new DataObject();
			dataObj.SetText(text);
			// The same text is offered both as plain text and in the CSV clipboard format, so a
			// paste target can pick either.
			dataObj.SetData(DataFormats.CommaSeparatedValue, text);
			return dataObj;
		}

		private string CreateText()
		{
			var builder = new StringBuilder();
			builder.AppendLine(ToLine("Zeitstempel", "Information", "Fehler", "Stufe", "Status", "Operation", "Art", "Url"));
			foreach (var item in this.dataSource)
			{
				builder.AppendLine(ToLine(item.Timestamp, item.Message, item.Exception, item.Level, item.Status, item.Operation, item.Kind, item.Request));
			}

			return builder.ToString();
		}

		/// <summary>
		/// Each field is formatted with string.Format, its inner quotes are doubled, and the result
		/// is wrapped in quotes. For example, the fields a;b and say "hi" give "a;b";"say ""hi""",
		/// and a null field gives "".
		/// </summary>
		private static string ToLine(params object[] fields)
		{
			return string.Join(";", fields.Select(f => "\"" + string.Format("{0}", f).Replace("\"", "\"\"") + "\""));
		}
	}
}
