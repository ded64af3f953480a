/*
 * P/Invoke wrappers for kernel32 beeping, user32 window lookup at a screen point, and winmm's wave
 * output device count.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace WinAPI
{

    public static class kernel32 {
        [DllImport("kernel32.dll")]
        public static extern bool Beep( uint dwFreq, uint dwDuration );
    }

    /// <summary>
    /// WindowFromPoint takes POINT by value, matching the Win32 layout of two 32-bit ints.
    /// </summary>
    public static class user32 {
        [DllImport("user32.dll")]
        public static extern IntPtr WindowFromPoint( POINT p );

        public const int WM_MOUSEWHEEL = 0x020A;
        public struct POINT {
           public int X, Y;
        }
    }

    public static class winmm {
        [DllImport("winmm.dll")]
        public static extern uint waveOutGetNumDevs();
    }
}
