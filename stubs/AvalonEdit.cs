// Stand-in for the AvalonEdit package, which the package source here does not serve.
// Only what UserInfo uses: TextEditor (a multi-line TextBox) in XAML, and SearchPanel.Install,
// which gives the editor a search box on Ctrl+F.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Threading;

[assembly: XmlnsDefinition("http://icsharpcode.net/sharpdevelop/avalonedit", "ICSharpCode.AvalonEdit")]

namespace ICSharpCode.AvalonEdit
{
    /// <summary>
    /// In this stub the editor is a plain WPF TextBox, while AvalonEdit's TextEditor derives from
    /// Control and keeps its own document model.
    /// </summary>
    public class TextEditor : TextBox
    {
        public TextEditor()
        {
            AcceptsReturn = true;
            AcceptsTab = true;
        }

        public bool WordWrap
        {
            get { return TextWrapping != TextWrapping.NoWrap; }
            set { TextWrapping = value ? TextWrapping.Wrap : TextWrapping.NoWrap; }
        }
    }
}

namespace ICSharpCode.AvalonEdit.Search
{
    public class SearchPanel
    {
        readonly TextEditor editor;
        readonly TextBox box = new TextBox { Width = 150 };
        readonly Popup popup;

        SearchPanel(TextEditor editor)
        {
            this.editor = editor;
            //Keep the found match visible while the search box has the focus.
            editor.IsInactiveSelectionHighlightEnabled = true;
            popup = new Popup { Child = box, PlacementTarget = editor, Placement = PlacementMode.Relative };
            editor.PreviewKeyDown += Editor_PreviewKeyDown;
            box.KeyDown += Box_KeyDown;
        }

        public static SearchPanel Install(TextEditor editor)
        {
            return new SearchPanel(editor);
        }

        private void Editor_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F && Keyboard.Modifiers == ModifierKeys.Control)
            {
                popup.HorizontalOffset = Math.Max(0, editor.ActualWidth - box.Width - 20);
                popup.IsOpen = true;
                box.Dispatcher.BeginInvoke(DispatcherPriority.Input, new Action(() => box.Focus()));
                e.Handled = true;
            }
        }

        private void Box_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                // In this stub, Return always searches forward, even with Shift held, while
                // AvalonEdit's search panel goes to the previous match on Shift+Enter.
                case Key.Return:
                    FindNext();
                    break;
                case Key.Escape:
                    popup.IsOpen = false;
                    editor.Focus();
                    break;
                default:
                    return;
            }
            e.Handled = true;
        }

        //Selects the next match after the selection, case-insensitive, wrapping round to the start.
        private void FindNext()
        {
            if (box.Text == "") { return; }
            int index = editor.Text.IndexOf(box.Text, editor.SelectionStart + editor.SelectionLength, StringComparison.OrdinalIgnoreCase);
            if (index < 0)
            {
                index = editor.Text.IndexOf(box.Text, StringComparison.OrdinalIgnoreCase);
            }
            if (index >= 0)
            {
                editor.Select(index, box.Text.Length);
                editor.ScrollToLine(editor.GetLineIndexFromCharacterIndex(index));
            }
        }
    }
}
