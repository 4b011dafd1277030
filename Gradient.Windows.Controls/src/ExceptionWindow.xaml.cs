/*
 * Hosts the exception display in a window. Each constructor chains to the one with one fewer
 * argument and then sets one more thing: the exception, the title or the owner.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Gradient.Windows.Controls
{
    /// <summary>
    /// Interaction logic for ExceptionWindow.xaml
    /// </summary>
    public partial class ExceptionWindow : Window
    {
        public ExceptionWindow()
        {
            InitializeComponent();
        }

        public ExceptionWindow(Exception exception)
            : this()
        {
            // Runs after InitializeComponent through this(), so exceptionControl already exists.
            this.exceptionControl.Exception = exception;
        }

        public ExceptionWindow(Exception exception, string title)
            : this(exception)
        {
            this.Title = title;
        }

        public ExceptionWindow(Exception exception, string title, Window owner)
            : this(exception, title)
        {
            this.Owner = owner;
        }
    }
}
