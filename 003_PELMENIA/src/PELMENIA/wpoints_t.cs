using System.Collections.Generic;
using System.Drawing;
using drarorio;

namespace PELMENIA
{
    /// <summary>
    /// Holds the index of the GPS point a window point is drawn for and the status that picks its
    /// brush.
    /// </summary>
    public class wpoint_info_t
    {
        private int m_gps_point_index; /* индекс gps-точки, для которой показывается текущая wpoint_t */
        private WPOINT_STATUS m_status; /* статус wpoint_t, доп. информация для объекта wpoint_t */

        private wpoint_info_t()
        {
        }

        public wpoint_info_t(int gps_point_index)
        {
            this.m_gps_point_index = gps_point_index;
            this.m_status = WPOINT_STATUS.DEFAULT;
        }

        public wpoint_info_t(int gps_point_index, WPOINT_STATUS status)
        {
            this.m_gps_point_index = gps_point_index;
            this.m_status = status;
        }

        public Brush get_status_brush()
        {
            switch (m_status)
            {
                case WPOINT_STATUS.DEFAULT:
                    return Brushes.White;
                case WPOINT_STATUS.LOST_SATELLITES:
                    return Brushes.Yellow;
                case WPOINT_STATUS.SENSORS_CHANGE:
                    return Brushes.Orange;
                case WPOINT_STATUS.POWER_OFF:
                    return Brushes.Red;
            }
            // Black is used for any status without a case above.
            return Brushes.Black;
        }

        public WPOINT_STATUS get_status()
        {
            return m_status;
        }

        public void set_status(WPOINT_STATUS status)
        {
            m_status = status;
        }

        public int get_gps_point_index()
        {
            return this.m_gps_point_index;
        }
    }

    /// <summary>
    /// класс, представляющий набор WPoint'ов
    /// </summary>
    public class wpoints_t
    {
        /// <summary>
        /// m_wpoints is never filled in this class, so GetCount and GetPoint see only what is added
        /// here, while AddPoint fills only m_wpoint_infos.
        /// </summary>
        private List<Point> m_wpoints; /* WPoint находится в том же индексе, что и gps_data_frame, по которой он построен */
        private List<wpoint_info_t> m_wpoint_infos; /* wpoint_info_t находится в том же индексе, что и WPoint */
        /// <summary>
        /// Status for the next added point; higher enum values win over lower ones until a point is
        /// added.
        /// </summary>
        private WPOINT_STATUS m_next_point_status; /* статус wpoint_t для добавляемой wpoint (точка под статусом начнет рисоваться со следующего сегмента) */
        private int m_last_gps_point_index;

        public wpoints_t()
        {
            this.m_wpoints = new List<Point>();
            this.m_wpoint_infos = new List<wpoint_info_t>();
            this.m_next_point_status = WPOINT_STATUS.DEFAULT;
            this.m_last_gps_point_index = -1;
        }

        /// <summary>
        /// The finalizer only clears and drops the lists.
        /// </summary>
        ~wpoints_t()
        {
            this.Clear();
            this.m_wpoints = null;
            this.m_wpoint_infos = null;
        }

        public void Clear()
        {
            this.m_wpoints.Clear();
            this.m_wpoint_infos.Clear();
            this.m_next_point_status = WPOINT_STATUS.DEFAULT;
            this.m_last_gps_point_index = -1;
        }

        /// <summary>
        /// добавить в набор wpoint_t, построенную по gps_pt, с индексом gps_pt_index
        /// </summary>
        /// <param name="gps_pt"></param>
        /// <param name="gps_pt_index"></param>
        public void AddPoint(gps_data_frame gps_pt, int gps_pt_index)
        {
            // The pending status goes to this point and is then reset to DEFAULT for the next one.
            m_wpoint_infos.Add(new wpoint_info_t(gps_pt_index, m_next_point_status));
            this.m_next_point_status = WPOINT_STATUS.DEFAULT; //clear next point status
            this.m_last_gps_point_index = gps_pt_index;
        }

        /// <summary>
        /// перевести статус следующей добавляемой wpoint_t в status (если статус определен позже)
        /// </summary>
        /// <param name="status"></param>
        public void SetNextPointStatus(WPOINT_STATUS status)
        {
            // Only raises the pending status, so a lower status never overrides a higher one
            // already set.
            if (status > this.m_next_point_status)
            {
                this.m_next_point_status = status;
            }
        }

        /// <summary>
        /// перевести статус последней добавленной wpoint_t и следующей добавляемой wpoint_t (если статус определен позже)
        /// </summary>
        /// <param name="status"></param>
        public void SetLastAndNextPointStatus(WPOINT_STATUS status)
        {
            // Compared against the pending status, not the last point's own status; when it
            // passes, both are set even if the last point had a higher one.
            if (status > this.m_next_point_status)
            {
                this.set_last_and_next_point_status_not_check(status);
            }
        }

        /// <summary>
        /// перевести статус последней добавленной wpoint_t и следующей добавляемой wpoint_t
        /// </summary>
        /// <param name="status"></param>
        private void set_last_and_next_point_status_not_check(WPOINT_STATUS status)
        {
            this.set_last_point_status(status);
            this.m_next_point_status = status;
        }

        /// <summary>
        /// перевести статус последней добавленной wpoint_t
        /// </summary>
        /// <param name="status"></param>
        private void set_last_point_status(WPOINT_STATUS status)
        {
            // With no point added yet only the pending status changes.
            if (m_wpoint_infos.Count == 0) return;
            this.m_wpoint_infos[this.m_wpoint_infos.Count - 1].set_status(status);
        }

        public int GetCount()
        {
            return m_wpoints.Count;
        }

        public Point GetPoint(int index)
        {
            return m_wpoints[index];
        }

        public Point GetLastPoint()
        {
            // Throws on an empty set.
            return m_wpoints[m_wpoints.Count - 1];
        }

        public wpoint_info_t GetPointInfo(int index)
        {
            return m_wpoint_infos[index];
        }

        public int GetLastGPSPointIndex()
        {
            return this.m_last_gps_point_index;
        }

        public Point[] GetWindowPointArray()
        {
            return m_wpoints.ToArray();
        }
    }
}
