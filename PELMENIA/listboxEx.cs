/*
 * A ListBox that saves and restores its horizontal scroll position through Win32 calls, and turns
 * mouse-wheel messages into moving the selection one item. save_hscroll stores the position in one
 * field, and restore_hscroll sends it back, so save must come first.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace PELMENIA
{
    class ListBoxEx : ListBox
    {


        [DllImport("user32.dll")]
        static extern int GetScrollPos(IntPtr hWnd, int nBar);

        [DllImport("user32.dll")]
        static extern IntPtr SendMessage(IntPtr hWnd, Int32 Msg, Int32 wParam, Int32 lParam);

        const int WM_HSCROLL = 0x114;


        private UInt16 m_hscroll_position;

        public ListBoxEx()
            : base()
        {

        }


        public void save_hscroll()
        {
            // Bar 0 is the horizontal scroll bar. The position is cut to 16 bits because restore
            // sends it in the high word.
            m_hscroll_position = (UInt16)GetScrollPos(Handle, 0);
        }

        public void restore_hscroll()
        {
            // wParam packs the request in the low word and the position in the high word, e.g.
            // position 3 gives 4 | (3 << 16) = 0x30004.
            SendMessage(this.Handle, WM_HSCROLL, 4 /*SB_THUMBPOSITION*/ | (m_hscroll_position << 16), 0);
        }



        //Обработка прокрутки колесом мыши: перемещает выделение, чтобы прокручивался многоколоночный листбокс
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WinAPI.user32.WM_MOUSEWHEEL)
            {
                // The high word of wParam is the signed wheel delta; a positive value selects the
                // previous item.
                int direction = (short)(((long)m.WParam >> 16));

                if (direction > 0)
                {
                    if (this.SelectedIndex > 0)
                    {
                        this.TopIndex = this.SelectedIndex = (this.SelectedIndex - 1);
                    }
                }
                else
                {
                    if (this.SelectedIndex != -1 && this.SelectedIndex < this.Items.Count - 1)
                    {
                        this.TopIndex = this.SelectedIndex = (this.SelectedIndex + 1);
                    }
                }

                // The wheel message never reaches the base class, so it never does default
                // scrolling. With no selection (-1), the wheel does nothing.
                return;
            }

            base.WndProc(ref m);
        }
    }
}
