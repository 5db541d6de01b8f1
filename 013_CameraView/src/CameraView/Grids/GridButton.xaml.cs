/*
 * A clickable icon for one grid layout. Its image comes from GridTypesHelper.ImageName, with an
 * "_a" variant shown while the mouse is over it, and its tooltip text comes from TypeDescription.
 * Clicking raises GridSelected carrying the button's grid type, which CommandButtonsPanel forwards
 * as its own event.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media.Imaging;

namespace CameraView.Grids
{
    public partial class GridButton
    {
        private readonly GridTypes _gridType;

        public GridButton(GridTypes gridType)
        {
            InitializeComponent();

            _gridType = gridType;
        }

        public event EventHandler<GridSelectedEventAgrs> GridSelected;

        /// <summary>
        /// Example: GridType3x2 shows Images/Grids/3x2_a.png while hovered and 3x2.png otherwise.
        /// </summary>
        private void Button_MouseEnter(object sender, MouseEventArgs e)
        {
            var imageName = GridTypesHelper.ImageName(_gridType);
            Image.Source = new BitmapImage(new Uri("/CameraView;component/Images/Grids/" + imageName + "_a.png", UriKind.Relative));
        }

        private void Button_MouseLeave(object sender, MouseEventArgs e)
        {
            var imageName = GridTypesHelper.ImageName(_gridType);
            Image.Source = new BitmapImage(new Uri("/CameraView;component/Images/Grids/" + imageName + ".png", UriKind.Relative));
        }

        private void Button_Loaded(object sender, RoutedEventArgs e)
        {
            var imageName = GridTypesHelper.ImageName(_gridType);

            Image.Source = new BitmapImage(new Uri("/CameraView;component/Images/Grids/" + imageName + ".png", UriKind.Relative));

            Tooltip.Content = GridTypesHelper.TypeDescription(_gridType);
        }

        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (GridSelected != null)
                GridSelected(this, new GridSelectedEventAgrs { GridType = _gridType });
        }
    }

    /// <summary>
    /// Carries the chosen layout in a public field, set with an object initializer.
    /// </summary>
    public class GridSelectedEventAgrs : EventArgs
    {
        public GridTypes GridType;
    }
}
