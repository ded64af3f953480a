/*
 * Keeps per-IMEI fuel calibration curves from the pelmenia03_v2 database in _ur03Cache and
 * converts sensor readings to fuel through them. ChooseOrCreateTable reloads the whole cache from
 * user_get_cal_tbl and then interpolates all points, after which ConvertValue looks curves up by
 * IMEI. Writes are built as one SQL text that clears the IMEI's records and then adds each point
 * back.
 */
namespace PELMENIA
{
    using System;

    using System.Collections.Generic;
    using System.Text;
    using Npgsql;

    using System.Drawing;

    /// <summary>
    /// Calibration data is read and written through stored functions in the pelmenia03_v2 database.
    /// </summary>
    class FuelCalibrationMultiUser : FuelCalibrationBase
    {
        public FuelCalibrationMultiUser(int steps, float tension)
            : base(steps, tension)
        {
            _dbName = "pelmenia03_v2";
        }

        public override List<Point> GetCalData(IMEI imei)
        {
            string query = "SELECT * FROM user_get_cal_data('" + EscapeLiteral(imei) + "');";
            return GetDataPoints(query);
        }

        // создает запросы для добавления точек для определенного imei
        protected override string GetQueryForUpdateDataImei(List<Point> points, IMEI imei)
        {
            string escapedImei = EscapeLiteral(imei);

            // Two points give three statements, one clear and two adds; an empty list only clears.
            string query =
                "SELECT user_clr_cal_data('" + escapedImei + "'); ";

            foreach (Point point in points)
            {
                string row = "'" + escapedImei + "', '" + point.X + "', '" + point.Y + "'";

                query +=
                    "SELECT user_add_cal_rec(" + row + "); ";
            }

            return query;
        }

        static string EscapeLiteral(IMEI imei)
        {
            string text = Convert.ToString(imei);
            // Single quotes are doubled so the IMEI text stays within its quoted literal; a null
            // string becomes empty.
            return text == null ? string.Empty : text.Replace("'", "''");
        }

        protected override void ChooseOrCreateTable()
        {
            string query = "SELECT * FROM user_get_cal_tbl();";

            // The cache is emptied first, so curves for IMEIs no longer returned disappear.
            _ur03Cache.Clear(); // сбрасываем кэширование записей
            NpgsqlCommand _dbCommand = new NpgsqlCommand(query, _dbConn);
            using (NpgsqlDataReader reader = _dbCommand.ExecuteReader())
            {
                IMEI pre_imei = new IMEI();
                List<Point> new_points = new List<Point>();

                while (reader.Read())
                {
                    IMEI imei = new IMEI(reader.GetString(0));
                    int hw = reader.GetInt32(1);
                    int volume = reader.GetInt32(2);

                    // Rows must arrive grouped by IMEI, since a change of IMEI stores the finished
                    // list: rows A, A, B store A with two points inside the loop and B after it.
                    // The default IMEI marks the first row, so no empty list is stored.
                    if (pre_imei != imei)
                    {
                        if (pre_imei != new IMEI())// если это только 1-я итерация, пустое содержимое не записываем в кэш
                        {
                            _ur03Cache.Add(pre_imei, new_points); // пишем в кэш
                            new_points = new List<Point>(); // создаем новый кэш
                        }

                        pre_imei = imei; // меняем IMEI
                    }

                    new_points.Add(new Point(hw, volume));
                }

                if (new_points.Count != 0)
                    _ur03Cache.Add(pre_imei, new_points);
            }

            InterpolationAllPoints();
        }

        public override int ConvertValue(IMEI imei, int hw_unit)
        {
            // An IMEI absent from the cache throws with the translated NoPoints message instead of
            // converting.
            if (!_ur03Cache.ContainsKey(imei))
                throw new Exception(Language.Translate("NoPoints"));

            return CalculateFuel(_ur03Cache[imei], hw_unit);
        }
    }
}
