/*
 * Page that publishes its NavigationService through ApplicationState when loaded. It sends the
 * user back to /Login whenever it is loaded or left while no manager has been stored by a login.
 */
using System.Windows.Controls;
using System.Windows.Navigation;
using CameraView;

namespace CameraView.Views
{
    public partial class MultyView : Page
    { 
        public MultyView()
        {
            InitializeComponent(); 
        }

        // Выполняется при переходе на эту страницу
        protected override void OnNavigatedTo(NavigationEventArgs e)
        { 
        }

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            var manager = ApplicationState.Brirarel;
            if (manager == null)
            {
                var uri = new System.Uri("/Login", System.UriKind.Relative);
                NavigationService.Navigate(uri); 
            }
        }

        private void Page_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // Stored before the check, so ApplicationState.NavigationService refers to this page's
            // navigation service once it loads, even when the page then redirects to /Login.
            ApplicationState.NavigationService = NavigationService;
            var manager = ApplicationState.Brirarel;
            if (manager == null)
            {
                var uri = new System.Uri("/Login", System.UriKind.Relative);
                NavigationService.Navigate(uri); 
            }
        }
    }
}
