/*
 * Keeps fuel-level calibration curves, which map hardware readings to litres, in a PostgreSQL
 * table whose rows belong either to a ur02 id or to an IMEI. ChooseOrCreateTable probes the table.
 * If the probe succeeds, it loads every row into the two inherited caches, grouped by owner, and
 * then interpolates them. If the probe throws an NpgsqlException, it creates the table instead.
 * SetCalData puts the interpolated curve in the cache and replaces the owner's rows in the table.
 * ConvertValue answers only from the cache, so it depends on the loading or saving having happened
 * first.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Npgsql;
using System.Windows.Forms;
using System.Drawing;

namespace PELMENIA
{
    class FuelCalibrationSingleUser : FuelCalibrationBase
    {
        public FuelCalibrationSingleUser(int steps, float tension)
            :base(steps, tension)
        {
            // Sets the inherited database name field for this single-user variant.
            _dbName = "pelmenia02";
        }

        public override List<Point> GetCalData(int id)
        {
            // Sorting by hw_unit returns the points in ascending reading order. The id is placed
            // into the SQL text as a quoted literal.
            string query = @"SELECT hw_unit, litre FROM fuel_level_calibration " +
                            "WHERE ur02_id='" + id.ToString() + "' " +
                            "ORDER BY hw_unit;";

            return GetDataPoints(query);
        }

        public override List<Point> GetCalData(IMEI imei)
        {
            string query = "SELECT hw_unit, litre FROM fuel_level_calibration " +
                            "WHERE ur03_imei='" + imei + "' " +
                            "ORDER BY hw_unit;";

            return GetDataPoints(query);
        }

        public override void SetCalData(int id, List<Point> points)
        {
            // Fewer than two points are rejected before the cache or the table is touched.
            if (points.Count < 2)
                throw new Exception(Language.Translate("NoPoints"));

            // The cache keeps the interpolated curve rather than the raw points. An existing entry
            // is replaced; otherwise a new one is added.
            bool ok = _ur02Cache.ContainsKey(id);
            if (ok)
            {
                _ur02Cache[id] = Interpolation(points);
            }
            else
            {
                _ur02Cache.Add(id, Interpolation(points));
            }

            // The command text is one DELETE followed by one INSERT per point, all sent as a
            // single command. With three points that is one DELETE and three INSERTs, leaving the
            // table holding exactly the given points for this id.
            string query = "DELETE FROM fuel_level_calibration WHERE ur02_id='" + id.ToString() + "'; ";

            foreach (Point p in points)
            {
                string column = "ur02_id, hw_unit, litre";
                string values = "'" + id.ToString() + "', '" + p.X + "', '" + p.Y + "'";
                query += "INSERT INTO fuel_level_calibration(" + column + ") VALUES (" + values + "); ";
            }

            NpgsqlCommand command = new NpgsqlCommand(query, _dbConn);
            command.ExecuteNonQuery();
        }

        protected override string GetQueryForUpdateDataImei(List<Point> points, IMEI imei)
        {
            // Builds the same delete-then-insert text for IMEI-owned rows, but returns it instead
            // of executing it.
            string query = "DELETE FROM fuel_level_calibration WHERE ur03_imei='" + imei + "'; ";

            foreach (Point p in points)
            {
                string column = "ur03_imei, hw_unit, litre";
                string values = "'" + imei + "', '" + p.X + "', '" + p.Y + "'";
                query += "INSERT INTO fuel_level_calibration(" + column + ") VALUES (" + values + "); ";
            }

            return query;
        }

        private void SelectDataUr02()
        {
            string select = "SELECT ur02_id, hw_unit, litre FROM fuel_level_calibration "
                            + "WHERE ur02_id IS NOT NULL "
                            + "ORDER BY ur02_id, hw_unit;";

            // The cache is emptied first, so it ends up reflecting only the rows read below.
            _ur02Cache.Clear();

            NpgsqlCommand pomCommand = new NpgsqlCommand(select, _dbConn);
            using (NpgsqlDataReader reader = pomCommand.ExecuteReader())
            {
                // Rows arrive ordered by id, then by hw_unit, and a lastId of 0 marks that no
                // group has started yet. A group is stored when the id changes. For example, rows
                // (5,10), (5,20), (7,3) store id 5 with two points when 7 appears, and id 7 is
                // stored after the loop.
                int lastId = 0;
                List<Point> points = new List<Point>();
                while (reader.Read())
                {
                    int hw_unit = reader.GetInt32(1);
                    int litre = reader.GetInt32(2);
                    int ur02_id = reader.GetInt32(0);
                    if (lastId != ur02_id)
                    {
                        if (lastId != 0)
                        {
                            _ur02Cache.Add(lastId, points);
                            points = new List<Point>();
                        }
                        lastId = ur02_id;
                    }
                    points.Add(new Point(hw_unit, litre));
                }

                // The final group never sees an id change, so it is added here. An empty table
                // adds nothing.
                if (points.Count != 0)
                    _ur02Cache.Add(lastId, points);
            }
        }

        private void SelectDataUr03()
        {
            string select = "SELECT ur03_imei, hw_unit, litre FROM fuel_level_calibration "
                + "WHERE ur03_imei IS NOT NULL "
                + "ORDER BY ur03_imei, hw_unit;";

            _ur03Cache.Clear();

            NpgsqlCommand pomCommand = new NpgsqlCommand(select, _dbConn);
            using (NpgsqlDataReader reader = pomCommand.ExecuteReader())
            {
                // A default-constructed IMEI plays the same "no group yet" role that 0 plays for
                // ur02 ids.
                IMEI lastIMEI = new IMEI();
                List<Point> points = new List<Point>();
                while (reader.Read())
                {
                    int hw_unit = reader.GetInt32(1);
                    int litre = reader.GetInt32(2);
                    IMEI getIMEI = new IMEI(reader.GetString(0));
                    if (lastIMEI != getIMEI)
                    {
                        if (lastIMEI != new IMEI())
                        {
                            _ur03Cache.Add(lastIMEI, points);
                            points = new List<Point>();
                        }
                        lastIMEI = getIMEI;
                    }
                    points.Add(new Point(hw_unit, litre));
                }

                if (points.Count != 0)
                    _ur03Cache.Add(lastIMEI, points);
            }
        }

        protected override void ChooseOrCreateTable()
        {
            bool create = false;
            // Any NpgsqlException during the probe or the loading below is taken to mean the table
            // must be created.
            string select = "SELECT * FROM fuel_level_calibration LIMIT 1;";
            NpgsqlCommand pomCommand = new NpgsqlCommand(select, _dbConn);
            try
            {
                pomCommand.ExecuteNonQuery();
                SelectDataUr02();
                SelectDataUr03();
                InterpolationAllPoints();
            }
            catch (NpgsqlException)
            {
                create = true;
            }
            if (create)
            {
                // Each row is owned by either ur02_id or a 15-character ur03_imei, and both
                // hw_unit and litre are required.
                pomCommand.CommandText = "create table fuel_level_calibration (" +
                    "id bigserial primary key, " +
                    "ur02_id int, " +
                    "ur03_imei char(15), " +
                    "hw_unit int not null, " +
                    "litre int not null" +
                    ");";
                pomCommand.ExecuteNonQuery();
            }
        }

        public override int ConvertValue(int id, int hw_unit)
        {
            // An id with no cached curve throws the translated NoPoints message rather than
            // returning a default value.
            if (!_ur02Cache.ContainsKey(id))
                throw new Exception(Language.Translate("NoPoints"));

            return CalculateFuel(_ur02Cache[id], hw_unit);
        }

        public override int ConvertValue(IMEI imei, int hw_unit)
        {
            // Like the id overload, this reads only the cache filled while loading or saving.
            if (!_ur03Cache.ContainsKey(imei))
                throw new Exception(Language.Translate("NoPoints"));

            return CalculateFuel(_ur03Cache[imei], hw_unit);
        }
    }
}
