/*
 * Groups a list of GPS frames with one wpoints_t collection.
 */
using System.Collections.Generic;
using drarorio;

namespace PELMENIA
{
    public class track_elements_t
    {
        public List<gps_data_frame> gps_frames;
        public wpoints_t wpoints;
    }
}
