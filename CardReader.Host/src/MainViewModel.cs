/*
 * Main window view model: it starts the card reader server host and collects its trace output in
 * an observable list that the grid binds to. If the host fails to start, the status, the icon and
 * the log all report the failure. Commands close or restart the application, open a detail dialog
 * for a double-clicked record, and export all records as CSV to the clipboard or as a text
 * document. Every record, including the view model's own messages, enters the list through
 * Log(TraceRecord).
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Net;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Reflection;
using System.Web.Http.Tracing;
using CardReader.Server;
using CardReader.Host.Output;
using Gradient.Windows.Input;
using Application = System.Windows.Application;
using MessageBox = System.Windows.MessageBox;
using TraceLevel = System.Web.Http.Tracing.TraceLevel;

namespace CardReader.Host
{
    public class MainViewModel : INotifyPropertyChanged, IDisposable
    {
        private readonly Window window;
        private readonly ObservableCollection<TraceRecord> traceRecords;
        private Server.Host host;
        private string status;
        private BitmapImage icon;
        private readonly bool isRunning;
        /// <summary>
        /// The green and red icons are loaded once and chosen in the constructor depending on
        /// whether the host started.
        /// </summary>
        private readonly BitmapImage redIcon = new BitmapImage(new Uri("pack://application:,,,/CardReader.Host;component/images/CardReader.Red.ico"));
        private readonly BitmapImage greenIcon = new BitmapImage(new Uri("pack://application:,,,/CardReader.Host;component/images/CardReader.Green.ico"));

        public MainViewModel(Window window)
        {
            traceRecords = new ObservableCollection<TraceRecord>();

            this.window = window;
           
            // Commands are assigned before the host is started, so they exist even when startup
            // throws.
            CloseCommand = new RelayCommand(cmd => CloseExecute());
            RestartCommand = new RelayCommand(cmd => Restart());
            DoubleClickCommand = new RelayCommand(Detail);
            ToClipboardCommand = new RelayCommand(cmd => DoToClipboard());
            CreateTextDocumentCommand = new RelayCommand(cmd => DoCreateTextDocument());

            // If constructing the host throws, the trace handler is never attached. The exception
            // and its inner exceptions are logged instead.
            try
            {
                host = new Server.Host();
                host.TraceManager.TraceOutput += OnTraceOutput;
                
                // This message is Debug level with kind Trace, which the status converter shows
                // with the success image.
                Log("Kartenleserservice gestartet");
                status = "Kartenleserservice läuft...";
                icon = greenIcon;
                isRunning = true;
            }
            catch (Exception exception)
            {
                Log(exception);
                status = "Fehler";
                icon = redIcon;
                isRunning = false;
            }
        }

        ~MainViewModel()
        {
            Dispose();
        }

        public string Title
        {
            get
            {
                return string.Format(
                         "Northwind CardReader-Host V{0}",
                         Assembly.GetExecutingAssembly().GetName().Version);
            }
        }

        public string Status
        {
            get { return status; }
            set
            {
                status = value;
                OnPropertyChanged("Status");

            }
        }

        public bool IsRunning
        {
            get { return isRunning; }
        }

        public BitmapImage Icon
        {
            get { return icon; }
            set
            {
                icon = value;
                OnPropertyChanged("Icon");

            }
        }

        public bool ShowInTaskbar
        {
            get { return Properties.Settings.Default.ShowInTaskbar; }
            // Writes only the in-memory setting. MinimizeToTray reads the same setting when
            // deciding taskbar visibility.
            set { Properties.Settings.Default.ShowInTaskbar = value; }
        }

        public ObservableCollection<TraceRecord> TraceRecords { get { return traceRecords; } }
        
        public RelayCommand CloseCommand { get; private set; }
        public RelayCommand CleanCommand { get; set; }
        public RelayCommand LoadCommand { get; set; }
        public RelayCommand RestartCommand { get; set; }
        public RelayCommand DoubleClickCommand { get; set; }
        public RelayCommand ToClipboardCommand { get; private set; }
        public RelayCommand CreateTextDocumentCommand { get; private set; }

        private void CloseExecute()
        {
            // The default button is No, so pressing Enter does not quit.
            var result = MessageBox.Show(window, "Möchten Sie das Programm wirklich beenden?", "Beenden", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No);
            
            if(result == MessageBoxResult.Yes)
                Application.Current.Shutdown();
        }

        void Restart()
        {
            // This DispatcherTimer constructor starts the timer at once. After one second on the
            // window's dispatcher, it launches the application's executable again and then shuts
            // the current instance down.
            new DispatcherTimer(TimeSpan.FromSeconds(1), DispatcherPriority.Normal, (sender, eventArgs) =>
            {
                Process.Start(Application.ResourceAssembly.Location);
                Application.Current.Shutdown(); 
            }, window.Dispatcher);
        }

        private void Detail(object value)
        {
            // Ignores anything that is not a trace record, such as the null that AdvancedGrid
            // passes when no row is selected.
            if (value is TraceRecord)
            {
                var detailWindow = new DetailWindow(value as TraceRecord) { Owner = window };
                // Shown modally and owned by the main window, so the main window is blocked until
                // the detail dialog closes.
                detailWindow.ShowDialog();
            }
        }

        private async void DoCreateTextDocument()
        {
            try
            {
                // Exports every record currently in the list, not just the selected one.
                var outputManager = new OutputManager(new TextProvider(TraceRecords));
                await outputManager.CreateFile(true);
            }
            catch (Exception exc)
            {
                var message = string.Format("Fehler beim Erstellen der Textdatei.{0}{0}{1}", Environment.NewLine, exc.Message);
                MessageBox.Show(Application.Current.MainWindow, message, "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private async void DoToClipboard()
        {
            try
            {
                var outputManager = new OutputManager(new CsvProvider(TraceRecords));
                await outputManager.ToClipboard();
            }
            catch (Exception exc)
            {
                var message = string.Format("Fehler beim Kopieren in die Zwischenablage.{0}{0}{1}", Environment.NewLine, exc.Message);
                MessageBox.Show(Application.Current.MainWindow, message, "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void OnTraceOutput(TraceRecord record)
        {
            Log(record); 
        }

        /// <summary>
        /// The add is queued on the window's dispatcher, so the bound collection changes on the UI
        /// thread whatever thread raised the trace. Because it is queued, the record appears after
        /// this method returns.
        /// </summary>
        private void Log(TraceRecord record)
        {       
            window.Dispatcher.BeginInvoke(new Action(() => TraceRecords.Add(record)));
            OnPropertyChanged("TraceRecord");            
        }

        private void Log(string message, HttpStatusCode statusCode = HttpStatusCode.OK)
        {
            // Records built here have no request, a Debug level and the given status, which
            // defaults to OK.
            Log(new TraceRecord(null, null, TraceLevel.Debug) { Message = message, Status = statusCode, Kind = TraceKind.Trace });            
        }

        private void Log(Exception exception)
        {
            // Logs the whole exception chain, outermost first. For example, an exception with one
            // inner exception yields two Error records, both with status 500.
            Log(new TraceRecord(null, null, TraceLevel.Error) { Exception = exception, Status = HttpStatusCode.InternalServerError });
            if (exception.InnerException != null)
                Log(exception.InnerException);
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
        
        /// <summary>
        /// Nulling the host after disposing makes repeated calls harmless. The finalizer also calls
        /// this.
        /// </summary>
        public void Dispose()
        {            
            if(host != null)
              host.Dispose();            
            host = null;
        }
    }
}
