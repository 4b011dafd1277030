/*
 * Code-behind for the detail dialog: it creates a view model for the given record, passing itself
 * so the close command can close it, and binds to it.
 */
using System.Web.Http.Tracing;

namespace CardReader.Host
{
    public partial class DetailWindow
    {
        private readonly DetailViewModel viewModel;

        public DetailWindow(TraceRecord record)
        {
            InitializeComponent();

            viewModel = new DetailViewModel(this, record);
            DataContext = viewModel;
        }

        public DetailViewModel ViewModel
        {
            get { return viewModel; }
        }
    }
}
