/*
 * Declares a connection lifecycle plus per-device calibration point lists, each keyed by either an
 * int id or an IMEI, and hardware-unit value conversion.
 */
using System.Collections.Generic;
using System.Drawing;

namespace PELMENIA
{
    public interface IFuelCalibration
    {
        /// <summary>
        /// Returns whether connecting succeeded.
        /// </summary>
        bool AutoConnect();

        bool IsConnected();

        void Disconnect();

        List<Point> GetCalData(int id);
        List<Point> GetCalData(IMEI imei);

        void SetCalData(int id, List<Point> points);
        void SetCalData(IMEI imei, List<Point> points);

        bool IsCalDataExist(int id);
        bool IsCalDataExist(IMEI imei);

        int ConvertValue(int id, int hw_unit);
        int ConvertValue(IMEI imei, int hw_unit);
    }
}
