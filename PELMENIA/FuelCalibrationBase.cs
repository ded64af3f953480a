/*
 * Converts raw fuel-sensor readings into fuel amounts through per-device calibration curves kept
 * in a PostgreSQL table. Curves are cached in two dictionaries, one keyed by integer id and one by
 * IMEI, and each cached curve is a cardinal-spline expansion of the stored points rather than the
 * points themselves. Most lookup and storage members here are virtual and throw
 * NotImplementedException, so a subclass supplies the SQL, table setup and per-device conversion.
 * The base class supplies connection handling, the spline step, row reading and linear
 * interpolation. AutoConnect must succeed before any member that issues commands on the shared
 * connection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Npgsql;
using System.Drawing;
using Interpolation;

namespace PELMENIA
{
    internal class FuelCalibrationBase : IFuelCalibration
    {
        #region INTERNAL FIELDS

            protected const string _dbTable = "fuel_level_calibration";

            protected string _dbName;

            /// <summary>
            /// Passed to the spline generator as its step count; Interpolation also sizes its
            /// output list as input count times this value.
            /// </summary>
            protected int _steps;
            protected float _tension;

            protected NpgsqlConnectionStringBuilder _dbConnStringBuilder = new NpgsqlConnectionStringBuilder();
            protected NpgsqlConnection _dbConn = new NpgsqlConnection();

            /// <summary>
            /// Curves keyed by integer id; entries hold spline output, not the raw calibration
            /// points.
            /// </summary>
            protected Dictionary<int, List<Point>> _ur02Cache = new Dictionary<int, List<Point>>();
            protected Dictionary<IMEI, List<Point>> _ur03Cache = new Dictionary<IMEI, List<Point>>();
        
        #endregion

        #region CONSTANT FIELDS

            const int _alignHardwareUnits = 16;

        #endregion

        #region INTERNAL FUNCTIONS

            public FuelCalibrationBase(int steps, float tension)
            {
                _steps = steps;
                _tension = tension;
            }

            /// <summary>
            /// Replaces every cached curve in both dictionaries with its spline expansion. It
            /// enumerates copies so that the originals can be overwritten during the loop, and each
            /// call expands whatever the caches currently hold.
            /// </summary>
            protected void InterpolationAllPoints()
            {
                Dictionary<int, List<Point>> d = new Dictionary<int, List<Point>>(_ur02Cache);
                foreach (var v in d)
                {
                    _ur02Cache[v.Key] = Interpolation(v.Value);
                }
                Dictionary<IMEI, List<Point>> d2 = new Dictionary<IMEI, List<Point>>(_ur03Cache);
                foreach (var v in d2)
                {
                    _ur03Cache[v.Key] = Interpolation(v.Value);
                }
            }

            protected List<Point> Interpolation(List<Point> points)
            {
                // The capacity is input count times _steps, so 5 points with 10 steps reserve 50
                // slots.
                List<Point> res = new List<Point>(points.Count * _steps);
                CardinalSpline.GeneratePoints(res, points, _steps, _tension);
                return res;
            }

        #endregion

        #region PRIVATE FUNCTIONS

            /// <summary>
            /// Returns true at once if the connection is already usable. Otherwise it rebuilds the
            /// connection string from settings, with _dbName as the database and pooling off, opens
            /// it and lets the subclass pick or create its table. Any exception from opening or
            /// from table setup closes the connection and yields false.
            /// </summary>
            public bool AutoConnect()
            {
                if (IsConnected()) return true;

                _dbConnStringBuilder.Host = OptForm.Settings.DbServer;
                _dbConnStringBuilder.Port = OptForm.Settings.DbPort;
                _dbConnStringBuilder.Username = OptForm.Settings.DbUser;
                _dbConnStringBuilder.Password = OptForm.Settings.DbPassword;
                _dbConnStringBuilder.Database = _dbName;
                _dbConnStringBuilder.Pooling = false;
                _dbConn.ConnectionString = _dbConnStringBuilder.ConnectionString;

                try
                {
                    _dbConn.Open();

                    if (IsConnected())
                    {
                        ChooseOrCreateTable();
                    }
                }
                catch
                {
                    _dbConn.Close();
                    return false;
                }

                return true;
            }

            public void Disconnect()
            {
                _dbConn.Close();
            }

            public bool IsConnected()
            {
                // Every state other than Broken and Closed counts as connected, including
                // Connecting and Executing.
                return !(_dbConn.State == ConnectionState.Broken || _dbConn.State == ConnectionState.Closed);
            }

            public virtual List<Point> GetCalData(int id)
            {
                throw new NotImplementedException();
            }

            public virtual List<Point> GetCalData(IMEI imei)
            {
                throw new NotImplementedException();
            }

            /// <summary>
            /// Reads column 0 of each row as hardware units (X) and column 1 as fuel (Y), keeping
            /// the order in which the query returns them. Both columns must be readable as 32-bit
            /// integers.
            /// </summary>
            protected virtual List<Point> GetDataPoints(string sql)
            {
                NpgsqlCommand cmd = new NpgsqlCommand(sql, _dbConn);

                List<Point> points = new List<Point>();
                using (NpgsqlDataReader rdr = cmd.ExecuteReader())
                {
                    while (rdr.Read())
                    {
                        int hw = rdr.GetInt32(0);
                        int fuel = rdr.GetInt32(1);
                        points.Add(new Point(hw, fuel));
                    }
                }

                return points;
            }

            public virtual void SetCalData(int id, List<Point> points)
            {
                throw new NotImplementedException();
            }

            public virtual void SetCalData(IMEI imei, List<Point> points)
            {
                // At least two points are required; fewer throws with a translated message before
                // the cache or database is touched.
                if (points.Count < 2) throw new Exception(Language.Translate("NoPoints"));

                bool exist = _ur03Cache.ContainsKey(imei);

                // The cache gets the interpolated curve, while the database receives the raw
                // points through the subclass query. The cache is updated first, so if the command
                // fails the cache already holds the new curve.
                if (exist)
                    _ur03Cache[imei] = Interpolation(points);
                else
                    _ur03Cache.Add(imei, Interpolation(points));

                string sql = GetQueryForUpdateDataImei(points, imei);
                NpgsqlCommand cmd = new NpgsqlCommand(sql, _dbConn);
                cmd.ExecuteNonQuery();
            }

            protected virtual string GetQueryForUpdateDataImei(List<Point> points, IMEI imei)
            {
                throw new NotImplementedException();
            }

            protected virtual void ChooseOrCreateTable()
            {
                throw new NotImplementedException();
            }

            public virtual int ConvertValue(int id, int hw_unit)
            {
                throw new NotImplementedException();
            }

            public virtual int ConvertValue(IMEI imei, int hw_unit)
            {
                throw new NotImplementedException();
            }
            
            /// <summary>
            /// Interpolates linearly between the neighbours of hw_unit, and the points must be
            /// sorted by ascending X. With (10,100) and (20,200), hw_unit 15 gives pLess (10,100)
            /// and pBig (20,200), so the result is 200 - 5/10*100 = 150. An exact X match returns
            /// its Y directly, and below the first point pLess stays at (0,0).
            /// </summary>
            protected virtual int CalculateFuel(List<Point> points, int hw_unit)
            {
                Point pLess = new Point(), pBig = new Point();
                foreach (var p in points)
                {
                    if (p.X == hw_unit) return p.Y;
                    else if (p.X > hw_unit) { pBig = p; break; }
                    else pLess = p;
                }

                return (int)(pBig.Y - (pBig.X - hw_unit) / (float)(pBig.X - pLess.X) * (pBig.Y - pLess.Y));
            }

            public virtual bool IsCalDataExist(int id)
            {
                return _ur02Cache.ContainsKey(id);
            }

            public virtual bool IsCalDataExist(IMEI imei)
            {
                return _ur03Cache.ContainsKey(imei);
            }

            /// <summary>
            /// Multiplies by 16, so 5 becomes 80. The reverse uses integer division, so 87 maps
            /// back to 5 and the remainder is lost.
            /// </summary>
            public static int HwSensorToHwUr(int value)
            {
                return value * _alignHardwareUnits;
            }

            public static int HwUrToHwSensor(int value)
            {
                return value / _alignHardwareUnits;
            }

        #endregion
    }
}
