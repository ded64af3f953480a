using System.Drawing;
using drarorio;

namespace PELMENIA
{
    /// класс содержит gps-точку и точку в оконном представлении
    public class map_point_t
    {
        /// информация о gps-точке
        public gps_data_frame gps_data;
        /// точка в оконном представлении
        public Point window_point;

        public map_point_t()
        {
        }

        /// <summary>
        /// Stores the frame and refreshes the window point, which this method leaves unchanged.
        /// </summary>
        public map_point_t(gps_data_frame data)
        {
            this.gps_data = data;
            this.UpdateWindowPoint();
        }

        public void UpdateWindowPoint()
        {
        }
    }
}
