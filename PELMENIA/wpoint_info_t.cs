/*
 * Records, for one window point, the index of its GPS frame and a WPOINT_STATUS, and maps that
 * status to a drawing brush.
 */
using System.Drawing;

namespace PELMENIA
{
    public class wpoint_info_t
    {
        public wpoint_info_t(int gps_point_index)
        {
            m_gps_point_index = gps_point_index;
            m_status = WPOINT_STATUS.DEFAULT;
        }

        public wpoint_info_t(int gps_point_index, WPOINT_STATUS status)
        {
            m_gps_point_index = gps_point_index;
            m_status = status;
        }

        /// <summary>
        /// Any status value outside the four listed cases falls back to a black brush.
        /// </summary>
        public Brush get_status_brush()
        { 
            switch ( m_status ) 
            { 
                case WPOINT_STATUS.DEFAULT: 
                    return Brushes.White; 
                case WPOINT_STATUS.LOST_SATELLITES: 
                    return Brushes.Yellow; 
                case WPOINT_STATUS.SENSORS_CHANGE: 
                    return Brushes.Orange; 
                case WPOINT_STATUS.POWER_OFF: 
                    return Brushes.Red; 
                default: 
                    return Brushes.Black; 
            } 
        }

        public WPOINT_STATUS get_status() { return m_status; }
        public void set_status(WPOINT_STATUS status) { m_status = status; }

        public int get_gps_point_index() { return m_gps_point_index; }

        private int m_gps_point_index;
        private WPOINT_STATUS m_status;

        /// <summary>
        /// A private parameterless constructor means every instance must be created with a GPS
        /// point index.
        /// </summary>
        private wpoint_info_t() { }
    }
}
