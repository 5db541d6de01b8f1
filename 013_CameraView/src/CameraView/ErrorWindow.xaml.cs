/*
 * Child dialog that shows error text: an exception's message and stack trace, a page-not-found
 * message for a URI, or a message and details separated by a blank line. OK sets DialogResult,
 * which closes the dialog.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace CameraView
{
    public partial class ErrorWindow : ChildWindow
    {
        public ErrorWindow(Exception e)
        {
            InitializeComponent();
            // A null exception leaves the text box as the XAML defines it.
            if (e != null)
            {
                ErrorTextBox.Text = e.Message + Environment.NewLine + Environment.NewLine + e.StackTrace;
            }
        }

        public ErrorWindow(Uri uri)
        {
            InitializeComponent();
            if (uri != null)
            {
                ErrorTextBox.Text = "Page not found: \"" + uri + "\"";
            }
        }

        public ErrorWindow(string message,string details)
        { 
            InitializeComponent();
            ErrorTextBox.Text = message + Environment.NewLine + Environment.NewLine + details; 
        }
        

        private void OKButton_Click(object sender, RoutedEventArgs e)
        { 
            DialogResult = true; 
        }
    }
}
