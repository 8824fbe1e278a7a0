/*
 * Login dialog that prefills the current Windows user name and preselects the phone entry tagged
 * with that name. On the button or Enter it copies the credentials and phone address into
 * App_Class's shared fields, then closes.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

namespace UserInfo
{
    /// <summary>
    /// Interaction logic for Auth.xaml
    /// </summary>
    public partial class Auth : Window
    {
        public Auth()
        {
            InitializeComponent();
            Username.Text = Environment.UserName;
            set_PhoneIP();
            Password.Focus();
        }

        private void set_PhoneIP()
        {
            // Compares each entry's Tag with the prefilled user name; with no match nothing is
            // preselected.
            foreach (ComboBoxItem item in PhoneIP.Items)
            {
                if ( item.Tag.ToString() == Username.Text )
                {
                    item.IsSelected = true;
                }
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            set_auth();
        }

        private void set_auth()
        {
            // Both password forms are stored: the phone request uses the credential object, while
            // the VNC launcher passes the plain string on its command line.
            App_Class.networkCredential.UserName = Username.Text;
            App_Class.networkCredential.SecurePassword = Password.SecurePassword;
            App_Class.networkCredential.Password = Password.Password;
            App_Class.phoneip = PhoneIP.Text;
            Close();
        }

        private void Password_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                set_auth();
            }
        }
    }
}
