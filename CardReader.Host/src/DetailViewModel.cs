/*
 * Backs the detail dialog for one trace record, exposing its title and message for binding. It
 * offers commands to copy the record to the clipboard as CSV, save it as a text document, or close
 * the owning window. Both exports wrap the record in a one-element array so the same providers
 * used for the whole list take a single record.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Web.Http.Tracing;
using CardReader.Host.Output;
using Gradient.Windows.Input;

namespace CardReader.Host
{
    public class DetailViewModel : INotifyPropertyChanged
    {
        private readonly Window window;

        public DetailViewModel(Window window, TraceRecord record)
        {
            TraceRecord = record;
            this.window = window;

            // Each command is built once here, and all three ignore their command parameter.
            ToClipboardCommand = new RelayCommand(cmd => DoToClipboard());
            CreateTextDocumentCommand = new RelayCommand(cmd => DoCreateTextDocument());
            CloseCommand = new RelayCommand(cmd => window.Close());
        }

        /// <summary>
        /// Because this is async void, a failure from the provider or from file creation would not
        /// reach the caller, so it is caught here and shown in an error box owned by the main
        /// window.
        /// </summary>
        private async void DoCreateTextDocument()
        {
            try
            {
                var outputManager = new OutputManager(new TextProvider(new[] { TraceRecord }));
                await outputManager.CreateFile(true);
            }
            catch (Exception exc)
            {
                // The format puts a blank line between the fixed text and the exception message.
                var message = string.Format("Fehler beim Erstellen der Textdatei.{0}{0}{1}", Environment.NewLine, exc.Message);
                MessageBox.Show(Application.Current.MainWindow, message, "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Mirrors DoCreateTextDocument but uses the CSV provider and the clipboard, with the same
        /// catch-and-show error handling.
        /// </summary>
        private async void DoToClipboard()
        {
            try
            {
                var outputManager = new OutputManager(new CsvProvider(new[] { TraceRecord }));
                await outputManager.ToClipboard();
            }
            catch (Exception exc)
            {
                var message = string.Format("Fehler beim Kopieren in die Zwischenablage.{0}{0}{1}", Environment.NewLine, exc.Message);
                MessageBox.Show(Application.Current.MainWindow, message, "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        public TraceRecord TraceRecord { get; private set; }
        
        /// <summary>
        /// Renders the record's timestamp as day.month.year followed by 24-hour time.
        /// </summary>
        public string Title { get { return string.Format("{0: dd.MM.yyyy HH:mm:ss}", TraceRecord.Timestamp); } }
        
        /// <summary>
        /// Goes through GetMessage, so a record carrying an exception shows the exception text too.
        /// </summary>
        public string Message { get { return TraceRecord.GetMessage(); } }

        public RelayCommand ToClipboardCommand { get; private set; }
        public RelayCommand CreateTextDocumentCommand { get; private set; }
        public RelayCommand CloseCommand { get; private set; }
        
        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
