/*
 * Defines message-box enums whose default-button and icon values equal the Win32 MessageBox flag
 * bits.
 */
namespace garvedex
{
    public enum DialogResult
    {
        None,
        OK,
        Cancel,
        Abort,
        Retry,
        Ignore,
        Yes,
        No,
    }

    public enum MessageBoxButtons
    {
        OK, OKCancel, AbortRetryIgnore,
        YesNoCancel, YesNo, RetryCancel
    }

    public enum MessageBoxDefaultButton
    {
        Button1=0, Button2=256, Button3=512
    }

    public enum MessageBoxIcon
    {
        None=0,
        /// <summary>
        /// Aliases share one value, so ToString on 0x10 cannot tell Hand, Stop and Error apart.
        /// </summary>
        Hand=0x10, Stop=0x10, Error=0x10,
        Question=0x20,
        Exclamation=0x30, Warning=0x30,
        Asterisk=0x40, Information=0x40,
    }

};
