/*
 * Declares the User32 calls the skinned controls use to send messages and to read or show scroll
 * bars; nBar and wBar take Win32 bar codes, 0 horizontal and 1 vertical.
 */
using System;
using System.Runtime.InteropServices;

namespace Prilevo.Windows.UI
{
    /// <summary>
    /// User32.dll functions shared by the skinned controls.
    /// </summary>
    public static class User32Utility
    {
        #region o DLL Imports

        [DllImport("User32.dll")]
        public static extern int SendMessage(IntPtr hWnd, UInt32 Msg, UInt32 wParam, Int32 lParam);

        [DllImport("User32.dll")]
        public static extern int GetScrollPos(IntPtr hWnd, int nBar);

        /// <summary>
        /// GetScrollRange writes the minimum and maximum through the two pointers, so callers need
        /// an unsafe context.
        /// </summary>
        [DllImport("User32.dll")]
        public static extern unsafe int GetScrollRange(IntPtr hWnd, int nBar, int* lpMinPos, int* lpMaxPos);

        [DllImport("User32.dll")]
        public static extern int ShowScrollBar(IntPtr hWnd, int wBar, int bShow);

        #endregion
    }
}
