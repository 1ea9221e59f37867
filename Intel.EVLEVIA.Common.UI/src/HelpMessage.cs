/*
 * Opens a topic of a compiled help (.chm) file through the Windows HTML Help control.
 */
using System;
using System.Runtime.InteropServices;

namespace Intel.EVLEVIA.Common.UI
{
    public static class HelpMessage
    {
        private const uint HH_HELP_CONTEXT = 0x000F;

        [DllImport("hhctrl.ocx", CharSet = CharSet.Unicode, EntryPoint = "HtmlHelpW")]
        private static extern IntPtr HtmlHelp(IntPtr hwndCaller, string pszFile, uint uCommand, IntPtr dwData);

        /// <summary>
        /// Shows the topic with the given context id; hwndCaller 0 opens the help window on its own.
        /// </summary>
        public static void HtmlHelp_HelpContext(int hwndCaller, string helpFile, uint contextId)
        {
            HtmlHelp(new IntPtr(hwndCaller), helpFile, HH_HELP_CONTEXT, new IntPtr(contextId));
        }
    }
}
