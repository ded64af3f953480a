/*
 * Exposes native Windows calls through P/Invoke: finding the window under a screen point, sounding
 * a speaker beep, and counting wave input devices.
 */
using System;
using System.Runtime.InteropServices;

namespace WinAPI
{
    public static class user32
    {
        /// <summary>
        /// The two int fields, in this order, match the Win32 POINT that WindowFromPoint takes by
        /// value.
        /// </summary>
        public struct POINT
        {
            public int X;
            public int Y;
        };

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr WindowFromPoint(POINT p);

        // свойства и констатны винды
        public const int WM_MOUSEWHEEL = 0x020A; // 522
    }

    public static class kernel32
    {
        [DllImport("kernel32.dll")]
        public static extern bool Beep(uint dwFreq, uint dwDuration);
    }

    public static class winmm
    {
        [DllImport("winmm.dll")]
        public static extern uint waveInGetNumDevs();
    }
}
