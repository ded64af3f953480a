/*
 * Keeps recent GPS frames newest first: a null frame or one equal by Definition to the head is
 * skipped, and the tail is trimmed to RealTimeTrackMaxPointCount + 1 entries.
 */
using System.Collections.Generic;
using drarorio;

namespace PELMENIA
{
    public class GpsDataFrameList : List<gps_data_frame>
    {
        public void AddGPSPoint(gps_data_frame pt)
        {
            if (pt == null) return;

            if (this.Count != 0 && gps_data_frame.equal(gps_data_frame.equal_type.Definition, this[0], pt)) return;

            this.Insert(0, pt);
            while (this.Count > OptForm.Settings.RealTimeTrackMaxPointCount + 1)
            {
                this.RemoveAt(this.Count - 1);
            }
        }

        public GpsDataFrameList()
        {
        }
    }
}
