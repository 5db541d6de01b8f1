/*
 * Hosts the top command bar: a row of grid-layout buttons, a live clock, and settings,
 * channel-selection and logout actions. Grid buttons are created on Loaded from
 * GridTypesHelper.GridTypesAllowedByDefault. Each button's GridSelected is re-raised as this
 * panel's GridSelected, so listeners subscribe to the panel rather than to single buttons.
 * Settings and channel-selection clicks surface only as events with empty args. Logout asks
 * ApplicationState.Brirarel to delete the user session, then sends the browser to index.html.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using CydaTra.Utils;

namespace CameraView.Grids
{
    public partial class CommandButtonsPanel
    {
        public event EventHandler<GridSelectedEventAgrs> GridSelected;
        public event EventHandler SettingsClicked;
        public event EventHandler SelectChannelsRequested;

        /// <summary>
        /// Copies the delegate to a local before the null test, so a handler removed between the
        /// test and the call cannot cause a null invocation.
        /// </summary>
        protected virtual void OnSelectChannelsRequested()
        {
            EventHandler handler = SelectChannelsRequested;
            if (handler != null) handler(this, EventArgs.Empty);
        }

        public CommandButtonsPanel()
        {
            InitializeComponent();
            // The clock starts ticking at construction, before the control is loaded.
            StartTimer();
            if (ApplicationState.Brirarel != null)
                ApplicationState.Brirarel.StartKeepAliveSessionTimer();
        }

        private void LoadGridButtons()
        {
            List<GridTypes> gridTypesAllowedByDefault = GridTypesHelper.GridTypesAllowedByDefault;
            foreach (GridTypes gridType in gridTypesAllowedByDefault)
            {
                GridButton gb = new GridButton(gridType);
                GridButtons.Children.Add(gb);
                gb.GridSelected += GridButton_GridSelected;
            }
        }

        /// <summary>
        /// Forwards with this panel as sender, but the args still carry the clicked button's grid
        /// type.
        /// </summary>
        void GridButton_GridSelected(object sender, GridSelectedEventAgrs args)
        {
            if (GridSelected != null) GridSelected(this, args);
        }
        
        private void LogOutButton_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Keeps the current page's lang query value, so ?lang=de yields index.html?lang=de;
            // without it the target is plain index.html.
            string language = "";

            if (System.Windows.Browser.HtmlPage.Document.QueryString.ContainsKey("lang"))
            {
                language = "?lang=" + System.Windows.Browser.HtmlPage.Document.QueryString["lang"];
            }

            var uri = new Uri("index.html" + language, UriKind.Relative);
            // The session delete is requested before navigating. Only the navigation sits inside
            // the try, so a navigation failure is logged rather than thrown.
            ApplicationState.Brirarel.SendDeleteUserSession();

            try
            {
                System.Windows.Browser.HtmlPage.Window.Navigate(uri);
            }
            catch (Exception ex)
            {
                SLogger.LogException(ex);
            }
        }

        private void SettingsButton_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (SettingsClicked != null) SettingsClicked(this, new EventArgs());
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
           LoadGridButtons();
        }

        private void StartTimer()
        {
            var dt = new System.Windows.Threading.DispatcherTimer();
            // 300 ms is well under a second, so the shown value trails the real second change by
            // at most about 300 ms.
            dt.Interval = new TimeSpan(0, 0, 0, 0, 300);
            dt.Tick += DigitalClockUpdate_Tick;
            dt.Start();
        }

        public void DigitalClockUpdate_Tick(object o, EventArgs sender)
        {
            // H gives a 24-hour hour without a leading zero, e.g. 9:05:07 or 21:05:07.
            TbTime.Text = DateTime.Now.ToString("H:mm:ss");
        }

        private void SelectChannels_OnClick(object sender, RoutedEventArgs e)
        {
            OnSelectChannelsRequested();
        }
    }
}
