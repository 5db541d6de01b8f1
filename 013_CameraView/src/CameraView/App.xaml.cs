/*
 * Sets up the application. It wires the startup, exit and unhandled-exception handlers, and
 * registers the organization behaviour the login page asks for. It then shows MainPage as the root
 * visual. On exit it ends the server session, and it logs every unhandled exception while keeping
 * the application running.
 */
using System.Windows;
using System.Windows.Controls;
using System.Diagnostics;
using CydaTra;
using CameraView.LoginPageBehavours;
using CydaTra.Utils;

namespace CameraView
{
    public partial class App : Application
    { 
        public App()
        { 
            Startup += Application_Startup; 
            UnhandledException += Application_UnhandledException; 
            Exit += OnExit;

            InitializeComponent();
        }

        private void OnExit(object sender, System.EventArgs eventArgs)
        {
            if (ApplicationState.Brirarel != null) ApplicationState.Brirarel.SendDeleteUserSession();
        }

        private void Application_Startup(object sender, StartupEventArgs e)
        { 
            // Must run before the login page is built, because its constructor asks the creator
            // for the LoginPageOrganizationBehaviour realization registered here.
            PlatformDependentCreator.Instance.RegisterInterfaceRealization(typeof (LoginPageOrganizationBehaviour), typeof (OrganizationColapsedBehavour));

            RootVisual = new MainPage();
        }

        private void Application_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
        { 
            SLogger.LogException(e.ExceptionObject);

            if (Debugger.IsAttached)
            {
                e.Handled = true;
                ChildWindow errorWin = new ErrorWindow(e.ExceptionObject);
                errorWin.Show();
            }

            // Marking the exception handled in every case keeps the plug-in running; with a
            // debugger attached the error window is shown as well.
            e.Handled = true;
        }
    }
}
