/*
 * Notepad window whose AvalonEdit editor gets the built-in find panel and keyboard focus on
 * creation.
 */
using System.Windows;
using ICSharpCode.AvalonEdit.Search;

namespace UserInfo
{
    /// <summary>
    /// Interaction logic for MessageWindow.xaml
    /// </summary>
    public partial class MessageWindow : Window
    {
        public MessageWindow()
        {
            InitializeComponent();
            SearchPanel.Install(MessageContent);
            MessageContent.Focus();
        }
    }
}
