/*
 * Holds a window's position, size and state as plain integers.
 */
using System.Windows.Forms;

namespace PELMENIA
{
    public struct WindowState
    {
        public int x;
        public int y;
        public int width;
        public int height;
        public int state;
    }
}
