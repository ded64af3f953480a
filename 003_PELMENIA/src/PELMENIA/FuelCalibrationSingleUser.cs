/*
 * Stores and reads fuel-level calibrations in the pelmenia02 database, keyed either by an ur02
 * integer id or by an ur03 IMEI, using the connection opened by the base class. When the base
 * connects, ChooseOrCreateTable either loads every calibration into the two caches and replaces
 * each list with its spline-interpolated form, or creates the table if the probe query fails.
 * Writes put interpolated points in the cache but save only the raw points, after deleting the old
 * rows for that key. Conversions read only the caches, while GetCalData reads raw rows straight
 * from the table.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Data;
using Npgsql;

namespace PELMENIA
{
    /// база калибровок датчиков уровня топлива
    internal class FuelCalibrationSingleUser : FuelCalibrationBase
    {
        /// конструктор
        public FuelCalibrationSingleUser(int steps, float tension)
            : base(steps, tension)
        {
            // The base class's AutoConnect uses this name as the database to open, so it must be
            // set before connecting.
            _dbName = "pelmenia02";
        }

        /// получение калибровки ur02
        public override List<Point> GetCalData(int id)
        {
            // Returns the raw stored points sorted by hw_unit, without interpolation and without
            // touching the cache.
            string sql = "SELECT hw_unit, litre FROM " + _dbTable  
                + " WHERE ur02_id='" + id.ToString() + "' ORDER BY hw_unit;";

            return GetDataPoints(sql);
        }

        /// получение калибровки ur03
        public override List<Point> GetCalData(IMEI imei)
        {
            // Single quotes in the IMEI text are doubled so the value stays inside the SQL string
            // literal.
            string sql = "SELECT hw_unit, litre FROM " + _dbTable
                + " WHERE ur03_imei='" + imei.ToString().Replace("'", "''") + "' ORDER BY hw_unit;";

            return GetDataPoints(sql);
        }

        /// добавление калибровки ur02
        public override void SetCalData(int id, List<Point> points)
        {
            // At least two points are required; with fewer, both the cache and the table are left
            // unchanged.
            if (points.Count < 2)
                throw new Exception(Language.Translate("NoPoints"));

            // The cache holds the interpolated curve, while the query below saves only the
            // original points.
            if (_ur02Cache.ContainsKey(id))
                _ur02Cache[id] = Interpolation(points);
            else
                _ur02Cache.Add(id, Interpolation(points));
            

            // The delete and all the inserts go in one command text, so the old rows for this id
            // are replaced by the new set.
            string query = "DELETE FROM " + _dbTable + " WHERE ur02_id='" + id.ToString() + "'; ";

            foreach (Point item in points)
            {
                string fieldsQWery = "ur02_id, hw_unit, litre";
                string valuesQuery = "'" + id.ToString() + "', '" + item.X + "', '" + item.Y + "'";
                query += "INSERT INTO " + _dbTable + "(" + fieldsQWery + ") VALUES (" + valuesQuery + "); ";
            }

            NpgsqlCommand cmd = new NpgsqlCommand(query, _dbConn);
            cmd.ExecuteNonQuery();
        }

        /// получение строки запроса для обновления калибровки ur03
        protected override string GetQueryForUpdateDataImei(List<Point> points, IMEI imei)
        {
            // The base SetCalData for IMEI keys calls this after it has updated the cache.
            string safeImei = imei.ToString().Replace("'", "''");
            string query = "DELETE FROM fuel_level_calibration WHERE ur03_imei='" + safeImei + "'; ";

            foreach (Point item in points)
            {
                string fieldsQWery = "ur03_imei, hw_unit, litre";
                string valuesQuery = "'" + safeImei + "', '" + item.X + "', '" + item.Y + "'";
                query += "INSERT INTO fuel_level_calibration(" + fieldsQWery + ") VALUES (" + valuesQuery + "); ";
            }

            return query;
        }

        /// выгрузка калибровочных данных ur02 из БД
        private void SelectDataUr02()
        {
            // Ordering by ur02_id keeps each id's rows together and sorted by hw_unit, which the
            // grouping loop below relies on.
            string sql = "SELECT ur02_id, hw_unit, litre FROM fuel_level_calibration" //выборка не пустых калибровок ur02
                       + " WHERE ur02_id IS NOT NULL ORDER BY ur02_id, hw_unit;";
            _ur02Cache.Clear();

            NpgsqlCommand cmd = new NpgsqlCommand(sql, _dbConn);
            using (NpgsqlDataReader dr = cmd.ExecuteReader())
            {
                int id = 0;
                List<Point> points = new List<Point>();
                while (dr.Read())
                {
                    // обработка полученной выборки точек калибровки
                    int hw_unit = dr.GetInt32(1);
                    int value = dr.GetInt32(2);
                    int idLoopup = dr.GetInt32(0);
                    // A new list starts whenever the id changes, and id 0 marks that no group is
                    // open yet. For rows (3,10,5), (3,20,8), (7,10,4), id 3 gets [(10,5),(20,8)]
                    // when 7 appears, and id 7 gets [(10,4)] after the loop.
                    if (id != idLoopup)
                    {
                        if (id != 0)
                        {
                            _ur02Cache.Add(id, points);
                            points = new List<Point>();
                        }
                        id = idLoopup;
                    }
                    points.Add(new Point(hw_unit, value));
                }

                // The last group is never closed inside the loop, so it is added here.
                if (points.Count != 0)
                    _ur02Cache.Add(id, points);
            }
        }

        /// выгрузка калибровочных данных ur03 из БД
        private void SelectDataUr03()
        {
            string sql = "SELECT ur03_imei, hw_unit, litre FROM fuel_level_calibration" //выборка не пустых калибровок ur03
                       + " WHERE ur03_imei IS NOT NULL ORDER BY ur03_imei, hw_unit;";
            _ur03Cache.Clear();

            NpgsqlCommand cmd = new NpgsqlCommand(sql, _dbConn);
            using (NpgsqlDataReader dr = cmd.ExecuteReader())
            {
                IMEI imei = new IMEI();
                List<Point> points = new List<Point>();
                while (dr.Read())
                {
                    // обработка полученной выборки точек калибровки
                    int hw_unit   = dr.GetInt32(1);
                    int value     = dr.GetInt32(2);
                    IMEI imeiLoopup = new IMEI(dr.GetString(0));
                    if (imei != imeiLoopup)
                    {
                        // The default IMEI plays the same "no group open yet" role as id 0 in the
                        // ur02 loader.
                        if (imei != new IMEI())
                        {
                            _ur03Cache.Add(imei, points);
                            points = new List<Point>();
                        }
                        imei = imeiLoopup;
                    }
                    points.Add(new Point(hw_unit, value));
                }

                if (points.Count != 0)
                    _ur03Cache.Add(imei, points);
            }
        }

        /// выбор или создание таблицы калибровки из БД
        protected override void ChooseOrCreateTable()
        {
            // переменная состояния существует ли необходимая таблица
            bool fuelLevelTableNotExist = false;     
    
            // конечная точка выборки данных из таблицы калибровки
            string sql = "SELECT * FROM " + _dbTable + " LIMIT 1;";     
            NpgsqlCommand cmd = new NpgsqlCommand(sql, _dbConn);

            // попытка выборки данных об калибровочных значениях с датчиков уровня топлива
            try
            {
                // If this probe fails with NpgsqlException, control skips the loading and goes to
                // the table creation below.
                cmd.ExecuteNonQuery();
                
                // выгрузка калибровочных данных ur02 и ur03 из БД
                SelectDataUr02();
                // Both caches must hold their raw points before the interpolation step that
                // follows replaces each list with its spline curve.
                SelectDataUr03();

                // интерполяция точек всех калибровок датчиков 
                InterpolationAllPoints();
            }

            // если ошибка, таблица с указанным именем не существует
            catch (NpgsqlException)
            {
                fuelLevelTableNotExist = true;
            }


            // создание таблицы калибровок в случае ошибки выборки
            if (fuelLevelTableNotExist == true)
            {
                // Each row holds one calibration point and carries either an ur02_id or a
                // 15-character ur03_imei to say whose calibration it is.
                cmd.CommandText = "create table " + _dbTable + " (id bigserial primary key"
                                + ", ur02_id int"
                                + ", ur03_imei char(15)"
                                + ", hw_unit int not null"
                                + ", litre int not null);";

                cmd.ExecuteNonQuery();
            }
        }

        /// конвертация единиц аппаратного датчика id в литры
        public override int ConvertValue(int id, int hw_unit)
        {
            if(!_ur02Cache.ContainsKey(id))
                throw new Exception(Language.Translate("NoPoints"));

            // CalculateFuel returns the exact litre value when hw_unit matches a cached point,
            // otherwise it interpolates linearly between the two cached points around hw_unit.
            return CalculateFuel(_ur02Cache[id], hw_unit);
        }

        /// конвертация единиц аппаратного датчика imei в литры
        public override int ConvertValue(IMEI imei, int hw_unit)
        {
            if (!_ur03Cache.ContainsKey(imei))
                throw new Exception(Language.Translate("NoPoints")); 

            return CalculateFuel(_ur03Cache[imei], hw_unit);
        }
    }
}
