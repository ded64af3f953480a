using System.Collections.Generic;
using drarorio;

namespace PELMENIA
{
    /// <summary>
    /// Перечень кадров координат.
    /// </summary>
    public class GpsDataFrameList : List<gps_data_frame>
    {
        /// <summary>
        /// Добавить последнюю координату (только валидные).
        /// </summary>
        /// <param name="pt">Кадр координат.</param>
        public void AddGPSPoint(gps_data_frame pt)
        {
            if ((object)pt == null) return;
            // The newest frame is at index 0. A frame equal to the current newest one is skipped.
            if (Count != 0 && gps_data_frame.equal(gps_data_frame.equal_type.both_invalid_possible, this[0], pt)) return;

            Insert(0, pt);
            
            // Keeps the current position plus at most RealTimeTrackMaxPointCount earlier ones,
            // dropping the oldest from the end.
            while (Count > OptForm.Settings.RealTimeTrackMaxPointCount + 1)
            {
                RemoveAt(Count - 1);
            }
        }
    }
}
