/*
 * Result card for one directory person. Setting SearchResult fills in name and title, email,
 * extension, department and office, and a photo found by account name, then lists computers whose
 * names contain the extension. Buttons dial, chat, mail or open the map, and clicking a label
 * appends that field to the shared notepad. Admins get a command box that runs remote tools
 * against the chosen computer; others have those controls hidden.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Web;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.DirectoryServices;
using System.Diagnostics;
using System.Security.Principal;

namespace UserInfo
{
    /// <summary>
    /// Interaction logic for UserInfoControl.xaml
    /// </summary>
    public partial class UserInfoControl : UserControl
    {
        SearchResult searchResult;
        /// <summary>
        /// Each assignment re-renders the whole card, so IsAdmin has to be set beforehand.
        /// </summary>
        public SearchResult SearchResult { 
            get
            {
                return searchResult;
            }
            set
            {
                searchResult = value;
                Display_DS_Info();
            }
        }
        public bool IsAdmin {get;set;}
        public UserInfoControl()
        {
            InitializeComponent();
        }

        private void Display_DS_Info()
        {
            // The hidden controls are never shown again here, so the card keeps the IsAdmin value
            // it had when first rendered.
            if (!IsAdmin)
            {
                Computer_Row.Height = new GridLength(0);
                CommandsStack.Visibility = Visibility.Collapsed;
                User_AD_Search.Visibility = Visibility.Collapsed;
            }

            string DisplayName = "";
            string Title = "";
            string Email = "";
            string IPPhone = "";
            string Department = "";
            string Location = "";

            // Each attribute is read in its own try: one the entry lacks throws on index 0 and
            // leaves only that field empty.
            try { DisplayName = searchResult.Properties["CN"][0]?.ToString(); } catch (Exception) { /*Property not found*/ }
            try { Title = searchResult.Properties["Title"][0]?.ToString(); } catch (Exception) { /*Property not found*/ }
            try { Email = searchResult.Properties["mail"][0]?.ToString(); } catch (Exception) { /*Property not found*/ }
            try { IPPhone = searchResult.Properties["ipphone"][0]?.ToString(); } catch (Exception) { /*Property not found*/ }
            try { Department = searchResult.Properties["department"][0]?.ToString(); } catch (Exception) { /*Property not found*/ }
            try { Location = searchResult.Properties["physicalDeliveryOfficeName"][0]?.ToString(); } catch (Exception) { /*Property not found*/ }

            // Shown as value (qualifier), for example Ann Lee (Analyst); a missing title still
            // leaves the brackets, giving Ann Lee ().
            try { Name_Textbox.Text = DisplayName + " (" + Title + ")"; } catch (Exception) { /*Property not found*/ }
            try { Email_Textbox.Text = Email; } catch (Exception) { /*Property not found*/ }
            try  { Ext_Textbox.Text = IPPhone; } catch (Exception) { /*Property not found*/ }
            try { Location_Textbox.Text = Department + " (" + Location + ")"; } catch (Exception) { /*Property not found*/ }

            try
            {
                string samaccountname = searchResult.Properties["samaccountname"][0].ToString();
                // The photo is fetched from a fixed address ending in the account name, so jdoe
                // gives .../jdoe.jpg; without an account name no image is set.
                UserImage.Source = new BitmapImage(new Uri($"http://portal.example/Employees/Employee_Photos/{samaccountname}.jpg"));
            }
            catch (Exception){ /*Property not found*/ }

            // Must follow the text assignments, since the computer lookup reads the extension from
            // Ext_Textbox.
            GetComputersList();

        }

        /// <summary>
        /// Fills the computer box with computers whose name contains the extension: 4521 gives
        /// (name=*4521*), which matches PC4521. Each item shows the name and keeps its SearchResult
        /// in Tag for the CAD command. With no extension the box stays empty. Directory errors are
        /// not caught here and reach the caller.
        /// </summary>
        private void GetComputersList()
        {
            Computers_Combobox.Items.Clear();
            if (Ext_Textbox.Text != "")
            {
                string LDAP_path = @"LDAP://DC=torrilix,DC=com";
                DirectoryEntry entry = new DirectoryEntry(LDAP_path);
                DirectorySearcher deSearch = new DirectorySearcher(entry);
                deSearch.SearchScope = System.DirectoryServices.SearchScope.Subtree;
                string query = App_Class.EscapeLdap(Ext_Textbox.Text);
                string Search_By_Property = $"(&(objectCategory=computer)(name=*{query}*))";
                deSearch.Filter = Search_By_Property;
                deSearch.PropertiesToLoad.Add("Name");
                deSearch.PropertiesToLoad.Add("DistinguishedName");
                SearchResultCollection results = deSearch.FindAll();
                if (results != null)
                {
                    for (int i = 0; i < results.Count; i++)
                    {
                        ComboBoxItem item = new ComboBoxItem();
                        item.Content = results[i].Properties["Name"][0]?.ToString();
                        item.Tag = results[i];
                        Computers_Combobox.Items.Add(item);
                    }
                    results.Dispose();
                }
                deSearch.Dispose();
                entry.Dispose();
                // Preselects the first match so the commands have a target without the user
                // choosing one.
                Computers_Combobox.SelectedIndex = 0;
            }
        }

        private void AD_UNC_Button(object sender, RoutedEventArgs e)
        {
            try
            {
                // Opens the Users and Computers console at this person's entry. The
                // domain-component suffix is cut from the distinguished name, so CN=Ann
                // Lee,OU=Staff plus the suffix is passed as /RDN=CN=Ann Lee,OU=Staff. Failures are
                // ignored.
                Process.Start("mmc.exe", $"DSA.msc \"/RDN={searchResult.Properties["DistinguishedName"][0].ToString().Replace(",DC=torrilix,DC=com", "")}\"");
            }
            catch (Exception)
            {

            }
        }

        private void Call_Button(object sender, RoutedEventArgs e)
        {
            //Start call to [Ext_Textbox.Text]
            try
            {
                // A phone address from the login dialog takes priority: the phone itself is told
                // to dial. The CISCOTEL: shell link below is used only when no address was set.
                if (!string.IsNullOrEmpty(App_Class.phoneip))
                {
                    CiscoPhoneController.SendCommand(App_Class.phoneip, $"<CiscoIPPhoneExecute><ExecuteItem Priority=\"0\" URL=\"Dial:{Ext_Textbox.Text}\"/></CiscoIPPhoneExecute>");
                    return;
                }
                ProcessStartInfo ci = new ProcessStartInfo($"CISCOTEL://{Ext_Textbox.Text}");
                ci.UseShellExecute = true;
                Process.Start(ci);
            }
            catch(Exception)
            {

            }
        }

        private void Chat_Buttom(object sender, RoutedEventArgs e)
        {
            try
            {
                // Hands a CISCOIM: link with the email address to whatever program the shell has
                // registered for it.
                ProcessStartInfo ci = new ProcessStartInfo($"CISCOIM://{Email_Textbox.Text}");
                ci.UseShellExecute = true;
                Process.Start(ci);
            }
            catch (Exception)
            {

            }
        }

        private void Email_Buttom(object sender, RoutedEventArgs e)
        {
            try
            {
                string url = $"mailto:{Email_Textbox.Text}";
                Process.Start(url);
            }
            catch (Exception)
            {

            }
        }

        private void Map_Button(object sender, RoutedEventArgs e)
        {
            try
            {
                Process.Start("http://portal.example/Firm_Directories/Firm_Directories.htm");
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Starts the VNC viewer on the selected computer with the shared credentials; holding Left
        /// Shift first reopens the login dialog. An options file on P: is added with -config when
        /// present. QuoteArg keeps each credential one argument, so a password of a b"c is passed
        /// as "a b\"c". Nothing runs without a computer name.
        /// </summary>
        private void Launch_VNC()
        {
            try
            {
                if (Keyboard.IsKeyDown(Key.LeftShift))
                {
                    Auth f = new Auth();
                    f.ShowDialog();
                }
                //check if selected computer
                //check if P:/options.vnc exists
                if (System.IO.File.Exists(@"P:\options.vnc"))
                {
                    if (Computers_Combobox.Text != "")
                    {
                        Process.Start(@"\\fileserver.example\tech\IXBETIA_Tools\VNC Viewers\vncviewer.exe", $"{Computers_Combobox.Text} -user {App_Class.QuoteArg(App_Class.networkCredential.UserName)} -password {App_Class.QuoteArg(App_Class.networkCredential.Password)} -config P:\\options.vnc");
                    }
                }
                else
                {
                    if (Computers_Combobox.Text != "")
                    {
                        Process.Start(@"\\fileserver.example\tech\IXBETIA_Tools\VNC Viewers\vncviewer.exe", $"{Computers_Combobox.Text} -user {App_Class.QuoteArg(App_Class.networkCredential.UserName)} -password {App_Class.QuoteArg(App_Class.networkCredential.Password)}");
                    }
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Like the hotkey toggle, but it only ever shows the notepad, replacing it if it was never
        /// loaded or was closed, so the label handlers can append to a live window.
        /// </summary>
        private void ShowNotepad()
        {
            //Load Notepad
            if (!App_Class.notepad.IsLoaded)
            { App_Class.notepad = new MessageWindow(); }
            App_Class.notepad.Title = "Notepad";
            App_Class.notepad.Visibility = Visibility.Visible;
            App_Class.notepad.WindowState = WindowState.Normal;
            App_Class.notepad.Activate();
        }

        private void Name_Label_MouseUp(object sender, MouseButtonEventArgs e)
        {
            ShowNotepad();
            //Add Name to notepad.
            App_Class.notepad.MessageContent.Text += "Name: " + Name_Textbox.Text + Environment.NewLine;
        }

        private void Computers_Label_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Shift-click reloads the list from the directory instead of copying it.
            if (Keyboard.IsKeyDown(Key.LeftShift))
            {
                GetComputersList();
            }
            else
            {
                ShowNotepad();
                //add Computer list to notepad without blank computers.
                App_Class.notepad.MessageContent.Text += "Computers: " + List_Computers() + Environment.NewLine;
            }
        }

        /// <summary>
        /// Joins the non-empty names: items PC1, an empty one and PC2 build "PC1, PC2, ", and the
        /// last two characters are cut, giving "PC1, PC2". With no names, the length check returns
        /// the empty string before Substring.
        /// </summary>
        private string List_Computers()
        {
            string Computers_List = "";
            //iterate through computers list
            foreach (ComboBoxItem comp in Computers_Combobox.Items)
            {
                if (comp.Content.ToString() != "")
                {
                    //add to list
                    Computers_List += comp.Content.ToString() + ", ";
                }
            }
            if (Computers_List.Length < 2) { return Computers_List; }
            //make string exclude last ", " of list. 
            return Computers_List.Substring(0, Computers_List.Length - 2);
        }

        private void Location_Label_MouseUp(object sender, MouseButtonEventArgs e)
        {
            ShowNotepad();

            App_Class.notepad.MessageContent.Text += "Location: " + Location_Textbox.Text + Environment.NewLine;
        }

        private void IPPhone_Label_MouseUp(object sender, MouseButtonEventArgs e)
        {
            ShowNotepad();
            //Add IP phone number
            App_Class.notepad.MessageContent.Text += "IP Phone: " + Ext_Textbox.Text + Environment.NewLine;
        }

        private void Email_Label_MouseUp(object sender, MouseButtonEventArgs e)
        {
            ShowNotepad();
            //Add email
            App_Class.notepad.MessageContent.Text += "Email: " + Email_Textbox.Text + Environment.NewLine;
        }

        /// <summary>
        /// Enter here and the Execute button both run the code stored in the selected item's Tag.
        /// </summary>
        private void Commands_ComboBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return && Commands_ComboBox.SelectedItem != null)
            {
                Run_Command(((ComboBoxItem)Commands_ComboBox.SelectedItem).Tag.ToString());
            }
        }

        private void Execute_Command(object sender, RoutedEventArgs e)
        {
            if (Commands_ComboBox.SelectedItem != null)
                Run_Command(((ComboBoxItem)Commands_ComboBox.SelectedItem).Tag.ToString());
        }

        /// <summary>
        /// Dispatches a code against the name in the computer box: VNC, Explorer on the C$ share,
        /// Remote Desktop, a remote shell through PsExec, PsInfo in a console, the directory
        /// console, or psshutdown actions. An unknown code does nothing.
        /// </summary>
        private void Run_Command(string CMD)
        {
            switch (CMD)
            {
                case "VNC":
                    Launch_VNC();
                    break;
                case "UNC":
                    Process.Start("explorer.exe", $"\\\\{Computers_Combobox.Text}\\c$");
                    break;
                case "RDP":
                    Process.Start("mstsc.exe", $"/v:{Computers_Combobox.Text}");
                    break;
                case "CMD":
                    Process.Start(@"\\fileserver.example\tech\IXBETIA_Tools\PSTools\PsExec.exe", $"\\\\{Computers_Combobox.Text} cmd");
                    break;
                case "INF":
                    // The name sits inside a cmd /k command line, so quotes, percent signs or line
                    // breaks, which cmd would interpret, make this command do nothing.
                    if (Computers_Combobox.Text.IndexOfAny(new[] { '"', '%', '\r', '\n' }) < 0)
                    {
                        Process.Start("cmd", $"/k \\\\fileserver.example\\tech\\IXBETIA_Tools\\PSTools\\PsInfo.exe \"\\\\{Computers_Combobox.Text}\" & pause");
                    }
                    break;
                case "CAD":
                    // CAD needs the selected item's SearchResult from Tag, so a typed name with no
                    // selection is skipped.
                    if (Computers_Combobox.SelectedItem == null) { break; }
                    Process.Start("mmc.exe", $"DSA.msc \"/RDN={((SearchResult)((ComboBoxItem)Computers_Combobox.SelectedItem).Tag).Properties["DistinguishedName"][0].ToString().Replace(",DC=torrilix,DC=com", "")}\"");
                    break;
                case "HYB":
                    // -h hibernates after the 10-second -t delay, -r reboots with -f forcing
                    // programs closed, -d suspends with no delay, and -a aborts a pending
                    // shutdown.
                    Process.Start(@"\\fileserver.example\tech\IXBETIA_Tools\PSTools\psshutdown.exe", $"\\\\{Computers_Combobox.Text} -h -t 10");
                    break;
                case "REB":
                    Process.Start(@"\\fileserver.example\tech\IXBETIA_Tools\PSTools\psshutdown.exe", $"\\\\{Computers_Combobox.Text} -r -f -t 10");
                    break;
                case "SUS":
                    Process.Start(@"\\fileserver.example\tech\IXBETIA_Tools\PSTools\psshutdown.exe", $"\\\\{Computers_Combobox.Text} -d -t 0");
                    break;
                case "ARE":
                    Process.Start(@"\\fileserver.example\tech\IXBETIA_Tools\PSTools\psshutdown.exe", $"\\\\{Computers_Combobox.Text} -a");
                    break;
                default:
                    break;
            }

        }
    }
}
