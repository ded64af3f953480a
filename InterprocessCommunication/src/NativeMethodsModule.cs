/*
 * Declares kernel32 entry points and Win32 access and protection constants for named events and
 * named file mappings, with every handle and view address passed as a raw pointer, so callers must
 * run in an unsafe context. In Win32 the usual order is to create or open a named mapping, map a
 * view, work through that pointer, signal the other side with SetEvent and wait with
 * WaitForSingleObject. After that, each view is unmapped and each handle is closed.
 */
using System;
using System.Runtime.InteropServices;

namespace InterprocessCommunication
{
    internal static unsafe class NativeMethodsModule
    {
        public const uint SYNCHRONIZE = 0x00100000;
        public const uint EVENT_ALL_ACCESS = 0x001F0003;
        public const uint FILE_MAP_ALL_ACCESS = 0x000F001F;
        public const uint PAGE_READWRITE = 0x04;
        /// <summary>
        /// The value WaitForSingleObject returns when the handle was signalled.
        /// </summary>
        public const uint WAIT_OBJECT_0 = 0;

        /// <summary>
        /// SetLastError lets Marshal.GetLastWin32Error read the failure code after a null return;
        /// CharSet.Auto selects the Unicode entry point on Windows NT.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern void* CreateEvent(void* lpEventAttributes, bool bManualReset, bool bInitialState, string lpName);

        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern void* OpenEvent(uint dwDesiredAccess, bool bInheritHandle, string lpName);

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool SetEvent(void* hEvent);

        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern void* CreateFileMapping(void* hFile, void* lpFileMappingAttributes, uint flProtect, uint dwMaximumSizeHigh, uint dwMaximumSizeLow, string lpName);

        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern void* OpenFileMapping(uint dwDesiredAccess, bool bInheritHandle, string lpName);

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern void* MapViewOfFile(void* hFileMappingObject, uint dwDesiredAccess, uint dwFileOffsetHigh, uint dwFileOffsetLow, UIntPtr dwNumberOfBytesToMap);

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool UnmapViewOfFile(void* lpBaseAddress);

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern uint WaitForSingleObject(void* hHandle, uint dwMilliseconds);

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool CloseHandle(void* hObject);
    }
}
