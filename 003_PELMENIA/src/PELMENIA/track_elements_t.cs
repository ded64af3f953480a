/*
 * Holds a list of GPS frames and a wpoints_t set; both fields start null.
 */
using System.Collections.Generic;

namespace PELMENIA
{
    public class track_elements_t
    {
        public List<drarorio.gps_data_frame> gps_frames;
        public wpoints_t wpoints;

        public track_elements_t()
        {
        }
    }
}
