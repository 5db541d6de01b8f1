/*
 * Code-behind for a page that only builds its XAML content; arriving on it does nothing further.
 */
using System.Windows.Controls;
using System.Windows.Navigation;
using CameraView.Resources;

namespace CameraView
{
    public partial class About : Page
    {
        public About()
        {
            InitializeComponent();
        }

        // Выполняется при переходе на эту страницу
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
        }
    }
}
