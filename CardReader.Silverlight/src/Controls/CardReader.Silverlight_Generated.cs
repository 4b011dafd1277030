/*
 * Each control's part here loads its XAML markup from the CardReader.Silverlight assembly through
 * a relative component URI when InitializeComponent runs. The _contentLoaded flag makes that load
 * happen once, so a second call returns at once. For the two windows with named elements, the
 * fields are then filled by looking each name up in the loaded tree with FindName and casting it
 * to Grid or Button.
 */
namespace CardReader.Silverlight.Controls {
    
    
    public partial class VersichertenWindow : System.Windows.Controls.ChildWindow {
        
        /// <summary>
        /// Filled only by InitializeComponent and null until it has run.
        /// </summary>
        internal System.Windows.Controls.Grid LayoutRoot;
        
        internal System.Windows.Controls.Button OKButton;
        
        /// <summary>
        /// Set before LoadComponent runs, so a later call does not retry a load that threw.
        /// </summary>
        private bool _contentLoaded;
        
        /// <summary>
        /// InitializeComponent
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Windows.Application.LoadComponent(this, new System.Uri("/CardReader.Silverlight;component/Controls/VersichertenWindow.xaml", System.UriKind.Relative));
            this.LayoutRoot = ((System.Windows.Controls.Grid)(this.FindName("LayoutRoot")));
            this.OKButton = ((System.Windows.Controls.Button)(this.FindName("OKButton")));
        }
    }
}

namespace CardReader.Silverlight.Controls {
    
    
    public partial class SetUpDevice : System.Windows.Controls.ChildWindow {
        
        private bool _contentLoaded;
        
        /// <summary>
        /// InitializeComponent
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Windows.Application.LoadComponent(this, new System.Uri("/CardReader.Silverlight;component/Controls/SetUpDevice.xaml", System.UriKind.Relative));
        }
    }
}

namespace CardReader.Silverlight.Controls {
    
    
    public partial class VersichertenControl : System.Windows.Controls.UserControl {
        
        private bool _contentLoaded;
        
        /// <summary>
        /// InitializeComponent
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Windows.Application.LoadComponent(this, new System.Uri("/CardReader.Silverlight;component/Controls/VersichertenControl.xaml", System.UriKind.Relative));
        }
    }
}

namespace CardReader.Silverlight.Controls {
    
    
    public partial class SetUpDevices : System.Windows.Controls.UserControl {
        
        private bool _contentLoaded;
        
        /// <summary>
        /// InitializeComponent
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Windows.Application.LoadComponent(this, new System.Uri("/CardReader.Silverlight;component/Controls/SetUpDevices.xaml", System.UriKind.Relative));
        }
    }
}

namespace CardReader.Silverlight.Controls {
    
    
    public partial class ErrorService : System.Windows.Controls.ChildWindow {
        
        /// <summary>
        /// Looked up by name after loading. An element with that name but another type makes the
        /// cast throw.
        /// </summary>
        internal System.Windows.Controls.Grid LayoutRoot;
        
        internal System.Windows.Controls.Button CancelButton;
        
        internal System.Windows.Controls.Button OkButton;
        
        private bool _contentLoaded;
        
        /// <summary>
        /// InitializeComponent
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Windows.Application.LoadComponent(this, new System.Uri("/CardReader.Silverlight;component/Controls/ErrorService.xaml", System.UriKind.Relative));
            this.LayoutRoot = ((System.Windows.Controls.Grid)(this.FindName("LayoutRoot")));
            this.CancelButton = ((System.Windows.Controls.Button)(this.FindName("CancelButton")));
            this.OkButton = ((System.Windows.Controls.Button)(this.FindName("OkButton")));
        }
    }
}
