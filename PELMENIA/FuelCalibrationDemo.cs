using System.Collections.Generic;
using System.Drawing;

namespace PELMENIA
{
    class FuelCalibrationDemo : IFuelCalibration
    {
        public bool AutoConnect()
        {
            return false;
        }

        public bool IsConnected()
        {
            return false;
        }

        public void Disconnect()
        {
        }

        /// <summary>
        /// The points are dropped, so IsCalDataExist still returns false afterwards.
        /// </summary>
        public void SetCalData(int id, List<Point> points)
        {
        }

        public void SetCalData(IMEI imei, List<Point> points)
        {
        }

        public bool IsCalDataExist(int id)
        {
            return false;
        }

        public bool IsCalDataExist(IMEI imei)
        {
            return false;
        }

        /// <summary>
        /// Returns 0 for any id and hw_unit, even after SetCalData.
        /// </summary>
        public int ConvertValue(int id, int hw_unit)
        {
            return 0;
        }

        public int ConvertValue(IMEI imei, int hw_unit)
        {
            return 0;
        }

        /// <summary>
        /// Builds a new list on each call holding two points at (0,0), so callers may change it
        /// freely.
        /// </summary>
        public List<Point> GetCalData(int id)
        {
            List<Point> l = new List<Point>();

            l.Add(new Point());
            l.Add(new Point());

            return l;
        }

        public List<Point> GetCalData(IMEI imei)
        {
            List<Point> l = new List<Point>();

            l.Add(new Point());
            l.Add(new Point());

            return l;
        }
    }
}
