/*
 * Shows no dialog: each Show overload appends its text plus CRLF to the static HistoryMessage and
 * returns DialogResult.None, ignoring caption, buttons, icon and default button.
 */
using System;
using System.Windows.Forms;

namespace garvedex
{
    public class MessageBox
    {
        public static String HistoryMessage { get; set; }

        public static DialogResult Show(String text, String caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            HistoryMessage += text + "\r\n";
            return DialogResult.None;
        }

        public static DialogResult Show(String text, String caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
        {
            HistoryMessage += text + "\r\n";
            return DialogResult.None;
        }


    }
}
