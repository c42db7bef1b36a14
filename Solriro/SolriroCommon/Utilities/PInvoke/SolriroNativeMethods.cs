using System;
using System.Runtime.InteropServices;

namespace SolriroCommon.Utilities.PInvoke
{
    /// <summary>
    /// Win32 API
    /// </summary>
    public static class SolriroNativeMethods
    {
        /// <summary>
        /// ウィンドウにメッセージを送る (user32 SendMessage)
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr SendMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);
    }
}
