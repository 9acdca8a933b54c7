/*
 * P/Invoke declarations for user32 functions that fetch a window's system menu, show a popup menu
 * at screen coordinates, post a window message and enable or disable menu items.
 */
using System;
using System.Runtime.InteropServices;

namespace WpfStyleableWindow.StyleableWindow
{
    internal static class NativeMethods
    {
        #region DllImport

        /// <summary>
        /// SetLastError is set on this import only, so Marshal.GetLastWin32Error is meaningful only
        /// after this call.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern IntPtr GetSystemMenu(IntPtr hWnd, bool bRevert);

        [DllImport("user32.dll")]
        internal static extern int TrackPopupMenuEx(IntPtr hmenu, uint fuFlags, int x, int y, IntPtr hwnd, IntPtr lptpm);

        [DllImport("user32.dll")]
        internal static extern IntPtr PostMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll")]
        internal static extern Boolean EnableMenuItem(IntPtr hMenu, uint uIDEnableItem, uint uEnable);

        #endregion
    }
}
