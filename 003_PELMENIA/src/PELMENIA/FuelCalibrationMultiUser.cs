/*
 * Supplies per-IMEI fuel calibration points through server-side database functions, built on a
 * base class that holds the connection, cache and interpolation. ChooseOrCreateTable reloads every
 * IMEI's points into the cache and then interpolates them, and ConvertValue answers only from that
 * cache.
 */
#region Using directives
using System;
using System.Collections.Generic;
using System.Drawing;
using Npgsql;
using NpgsqlTypes;
#endregion

namespace PELMENIA
{
	class FuelCalibrationMultiUser : FuelCalibrationBase
	{
		public FuelCalibrationMultiUser (int steps, float tension) : base(steps, tension)
		{
			_dbName = "pelmenia03_v2";
		}

		public override List<Point> GetCalData(IMEI imei)
		{
			var sql = "SELECT * FROM user_get_cal_data('" + imei + "');";
			
			return GetDataPoints(sql);
		}
		
		protected override string GetQueryForUpdateDataImei(List<Point> points, IMEI imei)
		{
			var sql = "SELECT user_clr_cal_data('" + imei + "'); ";
			foreach (var point in points)
			{
				string point_str = "'" + imei + "', '" + point.X + "', '" + point.Y + "'";
				sql += "SELECT user_add_cal_rec(" + point_str + "); ";
			}
			return sql;
		}
		
		protected override void ChooseOrCreateTable()
		{
			var sql = "SELECT * FROM user_get_cal_tbl();";
			
			_ur03Cache.Clear();
			
			var cmd = new NpgsqlCommand(sql, _dbConn);
			using (var reader = cmd.ExecuteReader())
			{
				var prevImei = new IMEI();
				var points = new List<Point>();
				while (reader.Read())
				{
					var imei = new IMEI(reader.GetString(0));
					var x = reader.GetInt32(1);
					var y = reader.GetInt32(2);
					
					// Rows are grouped into runs of equal IMEI, so all points for one IMEI must
					// arrive next to each other.
					if (prevImei != imei)
					{
						// A default IMEI means no run has started yet, so nothing is stored when
						// the first row arrives.
						if (prevImei != new IMEI()) {
							_ur03Cache.Add(prevImei, points);
							points = new List<Point>();
						}
						prevImei = imei;
					}
					
					points.Add(new Point(x, y));
				}

				// Stores the final run, which the loop itself never flushes.
				if (points.Count != 0) {
					_ur03Cache.Add(prevImei, points);
				}					
			}
			
			InterpolationAllPoints();
		}

		public override int ConvertValue(IMEI imei, int hw_unit)
		{
			if (!_ur03Cache.ContainsKey(imei))
				throw new Exception(Language.Translate("NoPoints"));
			
			return CalculateFuel(_ur03Cache[imei], hw_unit);
		}
	}
}
