/*
 * Runs the sign-in page: it sets the thread culture from the "lang" query value, takes a login,
 * organization and password from the text boxes or from the page link, and asks the
 * BrirarelManager to load config from a host, port and scheme built from the page address. The
 * manager's ConfigLoadedEvent drives the rest: its handler shows the text block that matches the
 * status and, on OK, saves the login in ApplicationState.Settings and goes to /MultiView. On Mac
 * Chrome, extra key handlers rebuild each keystroke by hand, sharing a Shift flag with the layout
 * root's key-up handler.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.Windows.Input;
using System.Windows.Interactivity;
using CydaTra;
using CydaTra.BrirarelManagerFiles;
using System.Threading;
using System.Globalization;
using System.Windows.Browser;
using CydaTra.Utils;
using CameraView.Controls; 
using CameraView.LoginPageBehavours;
using CameraView.Resources;
using SlControls;
using SlControls.LoadingIndicator;

namespace CameraView.Views
{
    public partial class Login : Page
    {
        public Login()
        {

            // Culture is set before InitializeComponent, so the controls it builds are created
            // under the chosen culture.
            LoadCulture();
            
            InitializeComponent();
           

            // Mac OS Chrome с английской раскладкой коверкает набираемый логин и пароль и прячет часть символов
            string os = Environment.OSVersion.Platform.ToString();
            string browser = HtmlPage.BrowserInformation.ProductName;
            if (os.ToLower().Contains("mac") && browser.ToLower().Contains("chrome"))
            {
                // These handlers are added before CheckDoLogin, so for each key they run first;
                // delegates fire in the order they were added.
                TbUsername.KeyDown += tbUserName_KeyDown;
                TbPassword.KeyDown += TbPassword_KeyDown;
            }
            

            TbUsername.KeyDown += CheckDoLogin;
            TbPassword.KeyDown += CheckDoLogin; 


            // The organization behaviour comes from the platform-specific creator and is bound to
            // the organization-name container.
            var orgBeh = PlatformDependentCreator.Instance.GetRealization<LoginPageOrganizationBehaviour>();
            
            orgBeh.Attach(OrganizationNameContainer);
        }

        /// <summary>
        /// Both boxes share this handler, so Enter in either one starts a login from the typed
        /// values with the default arguments.
        /// </summary>
        private void CheckDoLogin(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                DoLogin();
            }
        }


        /// <summary>
        /// Any "lang" value other than "ru" falls back to English: lang=de gives "en", and lang=ru
        /// gives "ru". With no "lang" value the culture is "ru-RU".
        /// </summary>
        private void LoadCulture()
        {
            CultureInfo currentCulture;
            if (HtmlPage.Document.QueryString.ContainsKey("lang"))
            {
                string cultureName = HtmlPage.Document.QueryString["lang"];
                if (cultureName != "ru") cultureName = "en";
                currentCulture = new CultureInfo(cultureName);
            }
            else
            { 
                currentCulture = new CultureInfo("ru-RU");
            }

            Thread.CurrentThread.CurrentCulture = currentCulture;
            Thread.CurrentThread.CurrentUICulture = currentCulture;
           
            // The culture was just built with new CultureInfo, so its date format can be written.
            // Dates then show the day, the month name and the year.
            Thread.CurrentThread.CurrentCulture.DateTimeFormat.ShortDatePattern = "dd MMMMM yyyy";

        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            DoLogin();
        }

        /// <summary>
        /// A passwordHash of a single space means none was given, so the typed password is used. A
        /// non-empty login or userType means the values came from the page link.
        /// </summary>
        private void DoLogin(string login = "", string passwordHash = " ", string userType = "")
        {
            LiLoadingIndicator.Visibility = Visibility.Visible;

            string host = HtmlPage.Document.DocumentUri.Host;
            string port = HtmlPage.Document.DocumentUri.Port.ToString(CultureInfo.InvariantCulture);

            // A page opened from disk has no real host, so the request goes to localhost.
            if (host.Length == 0 || host.StartsWith("file", StringComparison.Ordinal))
            {
                host = "localhost";
            }

            if (!HtmlPage.Document.DocumentUri.AbsolutePath.ToLower(CultureInfo.InvariantCulture).Contains("/web/"))
            {
                port = "8080";
            }


            // A server and port named by the link take only the link's own login: a typed one goes to the page's server.
            if (login.Length > 0 && HtmlPage.Document.QueryString.ContainsKey("server"))
            {
                host = HtmlPage.Document.QueryString["server"];
            }

            if (login.Length > 0 && HtmlPage.Document.QueryString.ContainsKey("port"))
            {
                port = HtmlPage.Document.QueryString["port"];
            }

            string scheme = HtmlPage.Document.DocumentUri.Scheme;
            if (string.IsNullOrEmpty(scheme) || scheme == "file")
            {
                scheme = "http";
            }

            // The manager is stored in ApplicationState before the request starts, so other pages
            // can reach it after navigation.
            BrirarelManager brirarelManager = PlatformDependentCreator.Instance.GetBrirarelManager();

            ApplicationState.Brirarel = brirarelManager;

            // The handler is added on every call, so each login attempt attaches it again.
            brirarelManager.ConfigLoadedEvent += mgr_ConfigLoadedEvent;

            // An empty password box gives an empty string, not a hash of an empty string.
            string newPasswordHash = TbPassword.Password.Length > 0 ? Md5Hash(TbPassword.Password) : "";
            string currentLogin = (login.Length > 0) ? login : TbUsername.Text; 

            string currentOrg = TbOrganizationName.Text;
            // A hash passed in from the link is sent as given and replaces the hash of the typed
            // password.
            string currentPwd = (passwordHash != " ") ? passwordHash : newPasswordHash;

            // The combo box is read only when no userType was passed. A userType from the link
            // therefore skips the Active Directory branch below.
            if (String.IsNullOrEmpty(userType))
            { 
                var active = UserTypeCb.SelectedIndex == 1;
                userType = active ? "ActiveDirectory" : "Internal";
                if (active)
                {
                    // For Active Directory, the Base64 of the typed password's UTF-8 bytes
                    // replaces the hash. For example, "pw" becomes "cHc=".
                    var bytes = System.Text.Encoding.UTF8.GetBytes(TbPassword.Password);
                    var base64 = Convert.ToBase64String(bytes);
                    currentPwd = base64;
                }
            }

            // The call returns at once. Its outcome arrives through ConfigLoadedEvent.
            brirarelManager.GetConfigAsync(host, port, currentLogin, currentOrg, currentPwd, ApplicationState.NetworkId, scheme, userType);
        }

        /// <summary>
        /// The event's thread is not fixed here, so every UI change goes through the Dispatcher.
        /// </summary>
        private void mgr_ConfigLoadedEvent(object sender, ConfigLoadedEventArgs args)
        {
            Dispatcher.BeginInvoke(() =>
                                       {
                                           LiLoadingIndicator.Visibility = Visibility.Collapsed;
                                           // At most one message becomes visible, the one that
                                           // matches the status. OK and any other status hide them
                                           // all.
                                           TbConnectionError.Visibility = args.Result == ConfigLoadedEventArgs.StatusResult.HttpError
                                                                              ? Visibility.Visible
                                                                              : Visibility.Collapsed;
                                           TbIncorrectLogin.Visibility = args.Result ==
                                                                         ConfigLoadedEventArgs.StatusResult.AuthError
                                                                             ? Visibility.Visible
                                                                             : Visibility.Collapsed;
                                           TbMobileDenied.Visibility = args.Result ==
                                                                       ConfigLoadedEventArgs.StatusResult.MobileDenied
                                                                           ? Visibility.Visible
                                                                           : Visibility.Collapsed;
                                           TbSessionLimitExcess.Visibility =
                                               args.Result == ConfigLoadedEventArgs.StatusResult.SessionLimitExcess
                                                   ? Visibility.Visible
                                                   : Visibility.Collapsed;
                                           TbSessionTimePeriodBan.Visibility =
                                               args.Result == ConfigLoadedEventArgs.StatusResult.SessionTimePeriodBan
                                                   ? Visibility.Visible
                                                   : Visibility.Collapsed;
                                       });

           
            // Result is read outside the dispatched lambda, so this check does not wait for the UI
            // update.
            if (args.Result != ConfigLoadedEventArgs.StatusResult.OK) return;

            var newUri = new Uri("/MultiView", UriKind.Relative);
            Dispatcher.BeginInvoke(() =>
                                       {
                                           // The box text is saved rather than the link's login,
                                           // so a login made from the link saves whatever the box
                                           // held.
                                           if (ApplicationState.Settings!=null) ApplicationState.Settings["login"] = TbUsername.Text;
                                           NavigationService.Navigate(newUri);
                                       });
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // The saved login fills the user name box before any automatic login.
            if (ApplicationState.Settings != null)
                if (ApplicationState.Settings.Contains("login"))
                    TbUsername.Text = ApplicationState.Settings["login"].ToString();

            // A link carrying both login and password_hash signs in at once. The user type
            // defaults to "Internal", so the hash is sent unchanged.
            if (HtmlPage.Document.QueryString.ContainsKey("login") && HtmlPage.Document.QueryString.ContainsKey("password_hash"))
            {
                var login = HtmlPage.Document.QueryString["login"];
                var pwdHash = HtmlPage.Document.QueryString["password_hash"];
                var userType = "Internal";
                if (HtmlPage.Document.QueryString.ContainsKey("usertype")) userType = HtmlPage.Document.QueryString["usertype"];
                DoLogin(login, pwdHash, userType);
            }
            else
            {
                // The RelayState cookie value is passed to WebRequestFactory only when it is
                // non-empty.
                string relayState = GetRelayState();
                if (!string.IsNullOrEmpty(relayState))
                    WebRequestFactory.RelayState = relayState;
                            
                // The plugin itself is focused first, then the password box, so typing can start
                // in the password box.
                HtmlPage.Plugin.Focus();
                TbPassword.UpdateLayout();
                TbPassword.Focus();
            }
        }

        private static string GetRelayState()
        {
            var cookies = HtmlPage.Document.Cookies.Split(new[] { ';' });
            foreach (string cookie in cookies)
            {
                // The cookie is split on '=', but the value is taken from the full trimmed text
                // after the first '='. So "RelayState=a=b" returns "a=b". With no match the method
                // returns null.
                var cArr = cookie.Trim().Split(new[] { '=' });
                if (cArr.Length >= 2 && cArr[0] == "RelayState")
                    return cookie.Trim().Substring(cArr[0].Length + 1);
            }
            return null;
        }


        public static string Md5Hash(string str)
        {
            // Returns the FingerPrint of McMD5 over the UTF-8 bytes of the string.
            McMD5 md5 = new McMD5 { ValueAsByte = System.Text.Encoding.UTF8.GetBytes(str) };
            return md5.FingerPrint;
        }

        private void ChangeLanguage_OnLanguageChanged(object sender, EventArgs e)
        {
            ClChangeLanguage.SwitchToSelectedLanguage();
          }

        private void LayoutRoot_OnKeyUp(object sender, KeyEventArgs e)
        {
            // This handler is the only place where Shift is cleared after the key handlers set it.
            if (e.Key == Key.Shift)
                _isShiftDown = false;
        }

        private bool _isShiftDown;
        private void tbUserName_KeyDown(object sender, KeyEventArgs e)
        {
            // The flag is set from the live modifiers on each key-down. A Shift key-down also sets
            // it directly.
            _isShiftDown = Keyboard.Modifiers == ModifierKeys.Shift;
            e.Handled = true;
            // The selection is read before the text changes, so the new character replaces the
            // selected text. For example, in "abc" with "b" selected, pressing X gives "axc" with
            // the caret at 2.
            var cp = TbUsername.SelectionStart;
            var len = TbUsername.SelectionLength;

            if (e.Key == Key.Shift)
            {
                _isShiftDown = true;
            }

            else
            {
                var key = e.Key.ToString();
                string newKey = "";
                // Letter keys have one-letter names, so Key.A gives "a", or "A" with Shift. A
                // multi-letter key pressed with Shift is swallowed, because Handled is already
                // true.
                if (key.Length == 1)
                {
                    newKey = _isShiftDown ? key : key.ToLower();
                }
                else
                {
                    if (_isShiftDown) return;
                }

                // Digit keys are named "D0" to "D9", so Key.D5 gives "5". Key.D has only one
                // letter and is treated as a letter.
                if (key.Length == 2 && key.StartsWith("D"))
                {
                    newKey = key.Substring(1);
                }

                // Keys that map to no character, such as Tab or Back, get normal handling.
                if (newKey.Length == 0)
                {
                    e.Handled = false;
                    return;
                }

                var sb = new System.Text.StringBuilder(TbUsername.Text);
                sb.Remove(cp, len);
                sb.Insert(cp, newKey);
                TbUsername.Text = sb.ToString();
                TbUsername.SelectionStart = cp + 1;
            }
        }

        private void TbPassword_KeyDown(object sender, KeyEventArgs e)
        {
            // Mirrors the user name logic, except that the box is edited only at its end. A Shift
            // with a multi-letter key returns before Handled is set, so the box handles those keys
            // itself.
            _isShiftDown = Keyboard.Modifiers == ModifierKeys.Shift;
            var key = e.Key.ToString();
            string newKey = "";
            if (key.Length == 1)
            {
                newKey = _isShiftDown ? key : key.ToLower();
            }
            else
            {
                if (_isShiftDown) return;
            }

            if (key.Length == 2 && key.StartsWith("D"))
            {
                newKey = key.Substring(1);
            }

            // Back always removes the last character, wherever the caret is.
            if (e.Key == Key.Back && TbPassword.Password.Length > 0)
            {
                TbPassword.Password = TbPassword.Password.Substring(0, TbPassword.Password.Length - 1);
                TbPassword.SelectAll();
                e.Handled = true;
                return;
            }

            if (newKey.Length == 0) return;

            // After each added character the whole password is selected.
            TbPassword.Password +=  newKey;
            TbPassword.SelectAll();

            e.Handled = true;
        }
    }
}
