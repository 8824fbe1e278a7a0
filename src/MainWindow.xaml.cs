/*
 * Main search window: a typed term runs as a substring search over person entries in the
 * directory, and each match becomes a UserInfoControl stacked in a panel. At startup it registers
 * two system-wide hotkeys, one to bring this window forward and one to toggle the shared notepad.
 * It also checks whether the Windows user is in an admin group, a flag handed to every result
 * card. Closing it ends the whole process.
 */
using System.DirectoryServices;
using System.Windows;
using System.Windows.Input;
using System.Threading;
using System.Security.Principal;
using NHotkey.Wpf;
using System;

namespace UserInfo
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            UserSearch_Textbox.Focus();
            try
            {
                // Ctrl with the keypad minus or multiply key. A registration failure, such as a
                // combination another program already holds, is swallowed, so the window still
                // opens without hotkeys.
                HotkeyManager.Current.AddOrReplace("Activate Window", Key.Subtract, ModifierKeys.Control, true, ActivateWindow);
                HotkeyManager.Current.AddOrReplace("Notepad", Key.Multiply, ModifierKeys.Control, true, ToggleNotepad);
            }
            catch (Exception)
            {

            }
            try
            {
                // The policy must be set before Thread.CurrentPrincipal is read, so the principal
                // is a Windows one whose IsInRole checks domain groups; on any failure isAdmin
                // stays false.
                AppDomain.CurrentDomain.SetPrincipalPolicy(PrincipalPolicy.WindowsPrincipal);
                isAdmin = Thread.CurrentPrincipal.IsInRole("TORRILIX.COM\\IS Department");
            }
            catch (Exception)
            {

            }
        }

        private void ToggleNotepad(object sender, NHotkey.HotkeyEventArgs e)
        {
            ToggleNotepadFunction();
        }
        /// <summary>
        /// A notepad that was never shown or was closed is replaced, and Left Shift always starts a
        /// fresh empty one. If the window is hidden, minimized or maximized, it is shown in normal
        /// state, brought to the front, kept on top and focused; otherwise it is minimized.
        /// </summary>
        private static void ToggleNotepadFunction()
        {
            //Load Notepad
            if (!App_Class.notepad.IsLoaded)
            {
                App_Class.notepad = new MessageWindow();
            }

            //if shift key is pressed
            if (Keyboard.IsKeyDown(Key.LeftShift))
            {
                App_Class.notepad = new MessageWindow();
            }

            //if window state is not normal or visibility is not visible.
            if (App_Class.notepad.Visibility != Visibility.Visible || App_Class.notepad.WindowState != WindowState.Normal)
            {
                App_Class.notepad.Title = "Notepad";
                App_Class.notepad.Visibility = Visibility.Visible;
                App_Class.notepad.WindowState = WindowState.Normal;
                App_Class.notepad.Activate();
                App_Class.notepad.Topmost = true;
                App_Class.notepad.MessageContent.Focus();
            }
            else
            {
                App_Class.notepad.WindowState = WindowState.Minimized;
            }
        }

        bool isAdmin = false;

        private void ActivateWindow(object sender, NHotkey.HotkeyEventArgs e)
        {
            WindowState = WindowState.Normal;
            Activate();
            UserSearch_Textbox.Focus();
            UserSearch_Textbox.Text = "";
        }

        private void Search_Button_Click(object sender, RoutedEventArgs e)
        {
            doSearch();
        }
        private void doSearch()
        {
            // An empty term returns early and leaves the previous results on screen.
            if (UserSearch_Textbox.Text == "") { return; }
            UserList_StackPanel.Children.Clear();
            try
            {
                // create LDAP path
                string LDAP_path = @"LDAP://DC=torrilix,DC=com";

                DirectoryEntry entry = new DirectoryEntry(LDAP_path);

                DirectorySearcher deSearch = new DirectorySearcher(entry);

                deSearch.SearchScope = System.DirectoryServices.SearchScope.Subtree;

                string query = App_Class.EscapeLdap(UserSearch_Textbox.Text);

                // Matches people whose extension, account name, common name, title, department,
                // office or mail contains the term; for example smith yields
                // (samaccountname=*smith*) among the alternatives. The UserAccountControl clause
                // uses the bitwise-AND matching rule to drop disabled accounts.
                string Search_By_Property = $"(&(objectCategory=person)(!(UserAccountControl:1.2.840.113556.1.4.803:=2))(|(ipphone=*{query}*)(samaccountname=*{query}*)(CN=*{query}*)(Title=*{query}*)(Department=*{query}*)(physicalDeliveryOfficeName=*{query}*)(mail=*{query}*)))";

                deSearch.Filter = Search_By_Property;


                // add properties to load
                deSearch.PropertiesToLoad.Add("ipphone");
                deSearch.PropertiesToLoad.Add("samaccountname");
                deSearch.PropertiesToLoad.Add("CN");
                deSearch.PropertiesToLoad.Add("Title");
                deSearch.PropertiesToLoad.Add("department");
                deSearch.PropertiesToLoad.Add("physicalDeliveryOfficeName");
                deSearch.PropertiesToLoad.Add("mail");
                deSearch.PropertiesToLoad.Add("DistinguishedName");
                SearchResultCollection results = deSearch.FindAll();
                if (results != null)
                {
                    for (int i = 0; i < results.Count; i++)
                    {
                        UserInfoControl uic = new UserInfoControl();
                        // IsAdmin must be set first, because the SearchResult setter renders the
                        // card at once and reads IsAdmin to decide what to hide.
                        uic.IsAdmin = isAdmin;
                        uic.SearchResult = results[i];
                        UserList_StackPanel.Children.Add(uic);
                    }
                    results.Dispose();
                }
                deSearch.Dispose();
                entry.Dispose();
            }
            catch (Exception ex)
            {
                // Errors raised while a card renders land here too; the search box is still
                // cleared afterwards.
                MessageBox.Show(ex.Message, "Search");
            }
            UserSearch_Textbox.Text = "";
            UserSearch_Textbox.Focus();
        }

        private void UserSearch_Textbox_KeyUp(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Return:
                    doSearch();
                    break;
                case Key.Escape:
                    UserList_StackPanel.Children.Clear();
                    break;
                default:
                    break;
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            //Closes notepad if open
            App_Class.notepad.Close();
            // Environment.Exit ends the process at once, so other open windows do not keep it
            // running.
            Environment.Exit(0);
        }

        private void Login_Button_Click(object sender, RoutedEventArgs e)
        {
            // App_Class changes only if the user confirms; closing the dialog otherwise leaves the
            // earlier values.
            Auth f = new Auth();
            f.ShowDialog();
        }
    }
}
