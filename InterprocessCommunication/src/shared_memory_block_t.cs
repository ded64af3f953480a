using System.Runtime.InteropServices;

namespace InterprocessCommunication
{
    // The layout of the shared view; both ends are built from this one declaration.
    [StructLayout(LayoutKind.Sequential)]
    public struct shared_memory_block_t
    {
        public int signal;
        public double lat;
        public double lon;
        public ushort zoom;
    }
}
