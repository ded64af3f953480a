/*
 * Pairs one GPS frame with its window position, which is computed from latitude and longitude by
 * the main form's map; the parameterless constructor leaves both unset.
 */
using System.Drawing;
using drarorio;

namespace PELMENIA
{
    public class map_point_t
    {
        public gps_data_frame gps_data;
        public Point window_point;

        public map_point_t()
        {
        }

        public map_point_t( gps_data_frame data )
        {
            gps_data = data;            
            UpdateWindowPoint();
        }

        public void UpdateWindowPoint() 
        {
            window_point = Program.MF.Map.WGS84PointToWindowPoint(gps_data.latitude, gps_data.longitude);
        }
    }
}
