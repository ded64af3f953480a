/*
 * Keeps window points and their wpoint_info_t records in two parallel lists that AddPoint always
 * appends together, so one index addresses both. A pending status builds up through
 * SetNextPointStatus, is attached to the next added point, and then resets to DEFAULT. Points are
 * projected from latitude and longitude through the main form's map when they are added.
 */
using System.Collections.Generic;
using System.Drawing;

using drarorio;

namespace PELMENIA
{
    public class wpoints_t
    {
        public wpoints_t()
        {
            m_wpoints = new List<Point>();
            m_wpoint_infos = new List<wpoint_info_t>();
            m_next_point_status = WPOINT_STATUS.DEFAULT;
            m_last_gps_point_index = -1;
        }

        ~wpoints_t()
        {
            Clear();
            m_wpoints = null;
            m_wpoint_infos = null;
        }

        public void Clear()
        {
            m_wpoints.Clear();
            m_wpoint_infos.Clear();
            m_next_point_status = WPOINT_STATUS.DEFAULT;
            m_last_gps_point_index = -1;
        }

        public void AddPoint(gps_data_frame gps_pt, int gps_pt_index)
        {
            m_wpoints.Add(Program.MF.Map.WGS84PointToWindowPoint(gps_pt.latitude, gps_pt.longitude));            

            m_wpoint_infos.Add(new wpoint_info_t( gps_pt_index, m_next_point_status ) );
            // Because of this reset, a status set between two additions applies only to the one
            // point added next.
            m_next_point_status = WPOINT_STATUS.DEFAULT;
            m_last_gps_point_index = gps_pt_index;
        }

        
        public void SetNextPointStatus(WPOINT_STATUS status)
        {
            // A status replaces the pending one only when its enum integer value is higher, so the
            // highest-valued status wins until the next AddPoint.
            if ( (int)status > (int)m_next_point_status ) 
            {
                m_next_point_status = status;
            }
        }
        
        public void SetLastAndNextPointStatus(WPOINT_STATUS status)
        {
            // The check is made against the pending status, not the last point's own status; when
            // it passes, both are overwritten.
            if ( (int)status > (int)m_next_point_status ) 
            {
                set_last_and_next_point_status_not_check(status);
            }
        }

        private void set_last_and_next_point_status_not_check(WPOINT_STATUS status)
        {
            set_last_point_status(status);
            m_next_point_status = status;
        }

        private void set_last_point_status(WPOINT_STATUS status)
        {
            // With no points yet, only the pending status is changed.
            if (m_wpoint_infos.Count == 0)
            {
                return;
            }
            m_wpoint_infos[m_wpoint_infos.Count - 1].set_status(status);
        }

        public int GetCount() { return m_wpoints.Count; }
        public Point GetPoint(int index) { return m_wpoints[index]; }
        public Point GetLastPoint() { return m_wpoints[m_wpoints.Count - 1]; }
        public wpoint_info_t GetPointInfo(int index) { return m_wpoint_infos[index]; }
        /// <summary>
        /// Returns -1 until the first AddPoint, and again after Clear.
        /// </summary>
        public int GetLastGPSPointIndex() { return m_last_gps_point_index; }
        public Point[] GetWindowPointArray() { return m_wpoints.ToArray(); }

        private List<Point> m_wpoints;
        private List<wpoint_info_t> m_wpoint_infos;

        private WPOINT_STATUS m_next_point_status;

        private int m_last_gps_point_index;
    }
}
