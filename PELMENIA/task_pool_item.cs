/*
 * Holds one queued item made of a window position, a Mercator point and a zoom level. Equality
 * uses only the Mercator coordinates and zoom, so two items at the same map point and zoom are
 * equal even when placed at different window positions. The window position is the only part that
 * can change after construction.
 */
using System;
using System.Drawing;

namespace PELMENIA
{
    public class task_pool_item
    {
        Point m_w_pos;
        MercatorPoint m_mrc_bl_n;
        int m_zoom_level;

        public task_pool_item(Point w_pos, MercatorPoint mrc_bl_n, int zoom_level)
        {
            m_w_pos = w_pos;
            m_mrc_bl_n = mrc_bl_n;
            m_zoom_level = zoom_level;
        }

        /// <summary>
        /// Point is a struct, so this returns a copy; moving the item requires the setter or
        /// AddToPositionInWindow.
        /// </summary>
        public Point GetPositionInWindow()
        {
            return m_w_pos;
        }

        public void SetPositionInWindow(Point position)
        {
            m_w_pos = position;
        }

        public void AddToPositionInWindow(int dx, int dy)
        {
            m_w_pos.X += dx;
            m_w_pos.Y += dy;
        }

        public MercatorPoint GetMercatorPosition()
        {
            return m_mrc_bl_n;
        }

        public int GetZoomLevel()
        {
            return m_zoom_level;
        }

        /// <summary>
        /// Compares the Mercator x, y and zoom; the window position plays no part.
        /// </summary>
        public static bool operator ==(task_pool_item lhv, task_pool_item rhv)
        {
            return (lhv.m_mrc_bl_n.x == rhv.m_mrc_bl_n.x) &&
                   (lhv.m_mrc_bl_n.y == rhv.m_mrc_bl_n.y) &&
                   (lhv.m_zoom_level == rhv.m_zoom_level);
        }

        public static bool operator !=(task_pool_item lhv, task_pool_item rhv)
        {
            return !(lhv == rhv);
        }

        public override bool Equals(Object other)
        {
            // Any object that is not a task_pool_item, including null, is unequal.
            return (other is task_pool_item) ? this == (task_pool_item)other : false;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
