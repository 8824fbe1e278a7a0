// Stand-in for the NHotkey.Wpf package, which the package source here does not serve.
// Only what UserInfo calls: HotkeyManager.Current.AddOrReplace and the type HotkeyEventArgs.
// Each key is registered system-wide with user32's RegisterHotKey on a hidden window,
// whose hook calls the key's handler on WM_HOTKEY.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Input;
using System.Windows.Interop;

namespace NHotkey
{
    public class HotkeyEventArgs : EventArgs
    {
    }
}

namespace NHotkey.Wpf
{
    public class HotkeyManager
    {
        const int WM_HOTKEY = 0x0312;
        const uint MOD_NOREPEAT = 0x4000;

        [DllImport("user32.dll", SetLastError = true)]
        static extern bool RegisterHotKey(IntPtr hWnd, int id, uint fsModifiers, uint vk);

        [DllImport("user32.dll")]
        static extern bool UnregisterHotKey(IntPtr hWnd, int id);

        public static HotkeyManager Current { get; } = new HotkeyManager();

        HwndSource window;
        readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        readonly Dictionary<int, EventHandler<HotkeyEventArgs>> handlers = new Dictionary<int, EventHandler<HotkeyEventArgs>>();

        //Registers key+modifiers under name; the same name again replaces the earlier key.
        public void AddOrReplace(string name, Key key, ModifierKeys modifiers, bool noRepeat, EventHandler<HotkeyEventArgs> handler)
        {
            if (window == null)
            {
                window = new HwndSource(new HwndSourceParameters("HotkeyManager") { WindowStyle = 0 });
                window.AddHook(Hook);
            }
            int id;
            if (ids.TryGetValue(name, out id))
            {
                UnregisterHotKey(window.Handle, id);
                handlers.Remove(id);
            }
            else
            {
                id = ids.Count + 1;
                ids[name] = id;
            }
            //WPF's ModifierKeys values are the Win32 MOD_ values.
            uint fsModifiers = (uint)modifiers | (noRepeat ? MOD_NOREPEAT : 0);
            if (!RegisterHotKey(window.Handle, id, fsModifiers, (uint)KeyInterop.VirtualKeyFromKey(key)))
            {
                throw new Win32Exception(Marshal.GetLastWin32Error());
            }
            handlers[id] = handler;
        }

        IntPtr Hook(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            EventHandler<HotkeyEventArgs> handler;
            if (msg == WM_HOTKEY && handlers.TryGetValue(wParam.ToInt32(), out handler))
            {
                handler(this, new HotkeyEventArgs());
                handled = true;
            }
            return IntPtr.Zero;
        }
    }
}
