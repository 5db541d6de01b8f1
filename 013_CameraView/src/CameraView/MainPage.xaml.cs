/*
 * Root visual of the application: it keeps the latest mouse-move arguments in a static field other
 * code can read and shows an error dialog for failed navigation.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.Windows.Input;
using System.Windows.Controls.Primitives;
using CameraView.Resources;
using CydaTra.BrirarelManagerFiles;

namespace CameraView
{
    public partial class MainPage : UserControl
    {

        public static MouseEventArgs LastMousePos;
        public MainPage()
        {
            InitializeComponent();

            MouseMove += RootVisual_MouseMove;
        }

        private void RootVisual_MouseMove(object sender, MouseEventArgs e)
        {
            LastMousePos = e;
        }


        // Если страница не найдена, отображается диалоговое окно ChildWindow.
        private void ContentFrame_NavigationFailed(object sender, NavigationFailedEventArgs e)
        {
            // Marking the failure handled keeps it from becoming an unhandled exception.
            e.Handled = true;

            ChildWindow errorWin = new ErrorWindow(e.Uri);
            errorWin.Show();
        }
    }
}
