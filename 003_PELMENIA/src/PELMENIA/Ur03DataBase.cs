/*
 * Reads and writes device records, per-device settings and GPS tracks in a PostgreSQL database
 * through Npgsql, for single-user mode. SetAuthData fills a connection string builder, and Connect
 * adds the fixed database name and opens one shared connection. Every query method then runs on
 * that connection, so Connect or AutoConnect must succeed before any of them is called. Track
 * blobs are read in chunks through a reusable buffer the size of one gps_data_frame and turned
 * into frames one at a time.
 */
#region Using directives
using System;
using System.Collections.Generic;
using Npgsql;
using NpgsqlTypes;
using drarorio;
#endregion

namespace PELMENIA
{
	/// <summary>
	/// Реализация интерфейса IUr03DataBase для однопользовательского режима
	/// </summary>
	class Ur03DataBase : IUr03DataBase, IDisposable
	{
		#region Public_Event

		#endregion Public_Event

		#region Public_Method

		/// <summary>
		/// Auto connect to database.
		/// </summary>
        public void AutoConnect()
        {
            // Takes host, port, user and password from the application settings, then opens the
            // connection.
            SetAuthData(OptForm.Settings.DbServer, OptForm.Settings.DbPort, OptForm.Settings.DbUser, OptForm.Settings.DbPassword);
			Connect();
		}

        /// <summary>
        /// Установить параметры для подключения к БД
        /// </summary>
        public void SetAuthData(string host, int port, string userName, string password)
        {
			// Only the credentials are stored here; the database name and the other options are
			// added in Connect.
			_dbConnStringBuilder.Host = host;
			_dbConnStringBuilder.Port = port;
			_dbConnStringBuilder.UserName = userName;
			_dbConnStringBuilder.Password = password;
		}

		/// <summary>
		/// Connect to database.
		/// </summary>
		public void Connect()
		{
			_dbConnStringBuilder.Database = _dbName;
			// With pooling off, Close releases the physical connection instead of returning it to
			// a pool.
			_dbConnStringBuilder.Pooling = false;
			_dbConnStringBuilder.SyncNotification = false;
			_dbConn.ConnectionString = _dbConnStringBuilder.ToString();
			try
			{
				_dbConn.Open();
			}
			catch (Exception e)
			{
                // Any failure from Open, such as a network or login error, is rethrown as
                // CommonDbException with the original kept as the inner exception, so callers can
                // catch one type.
                throw new CommonDbException(e.Message, e);
			}
		}

		/// <summary>
		/// Disconnect from database.
		/// </summary>
		public void Disconnect()
		{
			_dbConn.Close();
		}

		/// <summary>
		/// Check connection to database.
		/// </summary>
		public bool IsConnected()
		{
			// Connecting, Open, Executing and Fetching all count as connected; only Broken and
			// Closed do not.
			return _dbConn.State != System.Data.ConnectionState.Broken &&
				   _dbConn.State != System.Data.ConnectionState.Closed;
		}

		/// <summary>
		/// Check is subsystem work.
		/// Compare database version with 1.0.0.0
		/// </summary>
		public bool IsSubsystemOnline()
		{
			try
			{
				string sql = "SELECT version FROM db_version LIMIT 1;";
				
				using (var cmd = new NpgsqlCommand(sql, _dbConn))
				{
					Object res = cmd.ExecuteScalar();
					if (res is string)
						return ((string)res == "1.0.0.0");
				}
			}
			catch (NpgsqlException)
			{}
			
			return false;
		}
		
		public bool IsDeviceExist(IMEI imei)
		{
			string sql = "SELECT id FROM devices WHERE device_imei = :device_imei LIMIT 1;";
			
			using (var cmd = new NpgsqlCommand(sql, _dbConn))
			{
				cmd.Parameters.Add("device_imei", NpgsqlDbType.Varchar).Value = imei.ToString();
			
				// ExecuteScalar returns null when no row matches, and that null is the not-found
				// signal.
				if (cmd.ExecuteScalar() != null)
					return true;
			}
			
			return false;
		}
		
		public string GetDeviceDesc(IMEI imei)
		{
			string sql = "SELECT device_desc FROM devices WHERE device_imei = :device_imei LIMIT 1;";
			
			using (var cmd = new NpgsqlCommand(sql, _dbConn))
			{
				cmd.Parameters.Add("device_imei", NpgsqlDbType.Varchar).Value = imei.ToString();
			
				Object res = cmd.ExecuteScalar();
				// A NULL description comes back as DBNull rather than a string, so it gets the
				// same not-found message as a missing device.
				if (res is string)
					return (string)res;
			}
			
			return string.Format(Language.Translate("DeviceImeiNotFound"), imei.ToString());
		}
		
		public void SetDeviceName(IMEI imei, string name)
		{
			string sql = "UPDATE devices SET device_name = :device_name WHERE device_imei = :device_imei;";
			
			// Null is replaced by an empty string, so this column is never set to NULL.
			if (string.IsNullOrEmpty(name))
				name = string.Empty;
			
			using (var cmd = new NpgsqlCommand(sql, _dbConn))
			{
				cmd.Parameters.Add("device_name", NpgsqlDbType.Varchar).Value = name;
				cmd.Parameters.Add("device_imei", NpgsqlDbType.Varchar).Value = imei.ToString();
				cmd.ExecuteNonQuery();
			}
		}
		
		public void SetDeviceDesc(IMEI imei, string desc)
		{
			string sql = "UPDATE devices SET device_desc = :device_desc WHERE device_imei = :device_imei;";
			
			if (string.IsNullOrEmpty(desc))
				desc = string.Empty;
			
			using (var cmd = new NpgsqlCommand(sql, _dbConn))
			{
				cmd.Parameters.Add("device_desc", NpgsqlDbType.Text).Value = desc;
				cmd.Parameters.Add("device_imei", NpgsqlDbType.Varchar).Value = imei.ToString();
				cmd.ExecuteNonQuery();
			}
		}
		
		public void DeleteDevice(IMEI imei)
		{
			List<string> sql_command_list = new List<string>();
			// Each delete runs as its own command, in this order; an exception ends the loop, and
			// deletes that already ran are not undone here.
			sql_command_list.Add("DELETE FROM devices WHERE device_imei = :device_imei;");
			sql_command_list.Add("DELETE FROM devices_data WHERE device_imei = :device_imei;");
			sql_command_list.Add("DELETE FROM gps_data WHERE device_imei = :device_imei;");
			
			foreach(string sql in sql_command_list)
			{
				var cmd = new NpgsqlCommand(sql, _dbConn);
				try
				{
					cmd.Parameters.Add("device_imei", NpgsqlDbType.Varchar).Value = imei.ToString();
					cmd.ExecuteNonQuery();
				}
				finally
				{
					if (cmd != null)
						cmd.Dispose();
				}
			}
		}
		
		public List<Ur03Device> GetDeviceList()
		{
			var list = new List<Ur03Device>();
			
			var sql = "SELECT device_imei, reinit_status, online_status, auth_warning, " +
			          "user_device_config, device_config, device_name " + 
			          "FROM devices ORDER BY device_name, device_imei;";
			using (var cmd = new NpgsqlCommand(sql, _dbConn))
			{
				using (var reader = cmd.ExecuteReader())
				{
					while(reader.Read())
					{
						// Rows with a NULL IMEI, or with IMEI text that the IMEI constructor
						// rejects with ArgumentException, are skipped.
						if (reader.IsDBNull(0))
							continue;
				
						var device = new Ur03Device();
						try
						{
							device.Imei = new IMEI(reader.GetString(0));
						}
						catch (ArgumentException)
						{
							continue;
						}
						
						if (device.Imei != null)
						{
							// Any nonzero status integer maps to true.
							device.Reinit = (reader.GetInt32(1) == 0 ? false : true);
							device.Online = (reader.GetInt32(2) == 0 ? false : true);
							device.AuthWarningText = reader.GetString(3);
							// If either config string is rejected, the device is still listed; a
							// config assigned before the exception is kept and the other one stays
							// unset.
							try
							{
								device.UsrConfig = new Ur03DeviceConfig(reader.GetString(4));
								device.DevConfig = new Ur03DeviceConfig(reader.GetString(5));
							}
							catch (ArgumentException)
							{}
							device.Name = reader.GetString(6);
							list.Add(device);
						}
					}
				}
			}
		
			return list;
		}
		
		public List<gps_data_frame> GetGPSData(IMEI imei, DateTime beginTimeLoc, DateTime endTimeLoc, ref uint incorrectPoints)
		{
            incorrectPoints = 0;
			// The local bounds are converted to UTC, then to the device time format, and raised to
			// the minimum valid device time if they fall below it.
			uint beginTime = ur_time.UTCDateTimeToURTime(beginTimeLoc.ToUniversalTime());
			uint endTime = ur_time.UTCDateTimeToURTime(endTimeLoc.ToUniversalTime());
			if (beginTime < ur_time.MIN_UR_CORRECT_TIME)
				beginTime = ur_time.MIN_UR_CORRECT_TIME;
			if (endTime < ur_time.MIN_UR_CORRECT_TIME)
				endTime = ur_time.MIN_UR_CORRECT_TIME;
			
			var gpsDataFrames = new List<gps_data_frame>();
			
			// Rows come back in insertion order (by id), not in timestamp order.
			var sql = "SELECT gps_data FROM gps_data WHERE device_imei = :device_imei AND " +
			          "time_stamp >= :begin_time AND time_stamp <= :end_time ORDER BY id";
			
			using(var cmd = new NpgsqlCommand(sql, _dbConn))
			{
				cmd.Parameters.Add("device_imei", NpgsqlDbType.Varchar).Value = imei.ToString();
				// The unsigned device times are bound as bigint.
				cmd.Parameters.Add("begin_time", NpgsqlDbType.Bigint).Value = (long)beginTime;
				cmd.Parameters.Add("end_time", NpgsqlDbType.Bigint).Value = (long)endTime;
				
				using(var reader = cmd.ExecuteReader())
				{
					uint lastCorrectTime = 0;
					while(reader.Read())
					{
						if (!reader.IsDBNull(0))
						{
							// NOTE: load data by small portions
                            int gpsDataSize = (int)(reader.GetBytes(0, 0, null, 0, 0));
                            // A blob shorter than one frame ends the whole read, and the frames
                            // collected so far are returned without reading any later rows.
                            if (gpsDataSize < _gpsDataBuf.Length)
                            {
                                return gpsDataFrames;
                            }
							// The length is rounded down to whole frames: with a 64-byte frame, a
							// 200-byte blob gives 192, so reads end at 64, 128 and 192, giving
							// three frames, and the trailing 8 bytes are ignored.
							gpsDataSize = (int)(gpsDataSize / _gpsDataBuf.Length) * _gpsDataBuf.Length;
							int rdsize = 0;
							do
							{
								rdsize += (int)(reader.GetBytes(0, rdsize, _gpsDataBuf, 0, _gpsDataBuf.Length));
                                var tmp_gps_data_frame = (gps_data_frame)RawSerialize.RawToStruct(_gpsDataBuf, typeof(gps_data_frame));
                                // Among frames with a valid time, each one whose timestamp is not
                                // later than the previous valid one adds to incorrectPoints,
                                // across row boundaries too; the frame is kept either way.
                                if (tmp_gps_data_frame.is_time_correct())
                                { 
                                    uint timestamp = tmp_gps_data_frame.utc_time_stamp;
                                    if (timestamp <= lastCorrectTime)
                                        ++incorrectPoints;
                                    lastCorrectTime = timestamp;
                                }
                                gpsDataFrames.Add(tmp_gps_data_frame);
							} while (rdsize < gpsDataSize);
						}
					}
					
					// NOTE: try remove unnecessary field
					if (gpsDataFrames.Count >= 10)
					{
						// Only the last ten frames are scanned; the first of them stamped after
						// endTime is removed along with every frame after it. Lists shorter than
						// ten frames are not trimmed.
						for (int i = gpsDataFrames.Count - 10; i < gpsDataFrames.Count; i++)
						{
							if (gpsDataFrames[i].utc_time_stamp > endTime)
							{
								gpsDataFrames.RemoveRange(i, gpsDataFrames.Count - i);
								break;
							}
						}
					}
				}
			}
			
			return gpsDataFrames;
		}
		
		object GetDeviceData(IMEI imei, string dataName)
		{
			// The column name goes into the SQL text instead of being bound as a parameter, so
			// dataName must name a real column of devices_data.
			string sql = string.Format(
				"SELECT {0} FROM devices_data WHERE device_imei = :device_imei LIMIT 1;", dataName);
			
			Object res = null;
			using (var cmd = new NpgsqlCommand(sql, _dbConn))
			{
				cmd.Parameters.Add("device_imei", NpgsqlDbType.Varchar).Value = imei.ToString();
				res = cmd.ExecuteScalar();
			}
			
			return res;
		}
		
		void SetDeviceData(IMEI imei, string dataName, object data, NpgsqlDbType dataType)
		{
			// The existence check decides between insert and update: no row gives null and an
			// insert, while an existing row returns a value, or DBNull for a NULL column, and
			// takes the update path.
			if (GetDeviceData(imei, dataName) == null)
			{
				string sql = string.Format(
					"INSERT INTO devices_data (device_imei, {0}) VALUES(:device_imei, :data);", dataName);
				
				using (var cmd = new NpgsqlCommand(sql, _dbConn))
				{
					cmd.Parameters.Add("device_imei", NpgsqlDbType.Varchar).Value = imei.ToString();
					cmd.Parameters.Add("data", dataType).Value = data;
					cmd.ExecuteNonQuery();
				}
			}
			else
			{
				string sql = string.Format(
					"UPDATE devices_data SET {0} = :data WHERE device_imei = :device_imei;", dataName);
				
				using (var cmd = new NpgsqlCommand(sql, _dbConn))
				{
					cmd.Parameters.Add("data", dataType).Value = data;
					cmd.Parameters.Add("device_imei", NpgsqlDbType.Varchar).Value = imei.ToString();
					cmd.ExecuteNonQuery();
				}
			}
		}

		public float GetFuelConsumption(IMEI imei)
		{
			// Returns 0 when the device has no devices_data row.
			Object data = GetDeviceData(imei, "fuel_consumption_on_100km");
			if (data != null)
				return (float)data;
			return 0;
		}
		
		public void SetFuelConsumption(IMEI imei, float fuel_consumption_on_100km)
		{
			SetDeviceData(imei, "fuel_consumption_on_100km", fuel_consumption_on_100km, NpgsqlDbType.Real);
		}
		
		public Ur03DeviceConfig GetDeviceConfig(IMEI imei)
		{
			string sql = "SELECT user_device_config FROM devices WHERE device_imei = :device_imei LIMIT 1;";

			string text = null;
			
			using (var cmd = new NpgsqlCommand(sql, _dbConn))
			{
				cmd.Parameters.Add("device_imei", NpgsqlDbType.Varchar).Value = imei.ToString();
				// The text comes from user_device_config; if the Ur03DeviceConfig constructor
				// rejects it with ArgumentException, null is returned.
				text = (string)cmd.ExecuteScalar();
			}
			
			Ur03DeviceConfig deviceConfig = null;
			try
			{
				deviceConfig = new Ur03DeviceConfig(text);
			}
			catch (ArgumentException)
			{}
			
			return deviceConfig;
		}
		
		public void SetDeviceConfig(IMEI imei, Ur03DeviceConfig deviceConfig)
		{
			string sql = "UPDATE devices SET user_device_config = :user_device_config WHERE device_imei = :device_imei;";

			using (var cmd = new NpgsqlCommand(sql, _dbConn))
			{
				cmd.Parameters.Add("user_device_config", NpgsqlDbType.Varchar).Value = deviceConfig.ToString();
				cmd.Parameters.Add("device_imei", NpgsqlDbType.Varchar).Value = imei.ToString();
				cmd.ExecuteNonQuery();
			}
		}
		
		public void ReinitDevice(IMEI imei)
		{
			string sql = "UPDATE devices SET reinit_status = :reinit_status WHERE device_imei = :device_imei;";

			using (var cmd = new NpgsqlCommand(sql, _dbConn))
			{
				// Sets reinit_status to 1, which GetDeviceList reports as Reinit being true.
				cmd.Parameters.Add("reinit_status", NpgsqlDbType.Integer).Value = 1;
				cmd.Parameters.Add("device_imei", NpgsqlDbType.Varchar).Value = imei.ToString();
				cmd.ExecuteNonQuery();
			}
		}
		
		public gps_data_frame GetLastVisiblePoint(IMEI imei)
		{
			// Picks the newest row for the device whose visible_points column is nonzero, then
			// scans its frames and returns the last one that reports itself visible; it returns
			// null if no frame does, or if the blob is shorter than one frame.
			string sql = "SELECT gps_data FROM gps_data WHERE " +
			             "id = (SELECT MAX(id) FROM gps_data WHERE device_imei = :device_imei " +
			                    "AND visible_points <> 0) LIMIT 1;";
			
			gps_data_frame gpsDataFrame = null;
			
			using (var cmd = new NpgsqlCommand(sql, _dbConn))
			{
				cmd.Parameters.Add("device_imei", NpgsqlDbType.Varchar).Value = imei.ToString();
				
				using (var reader = cmd.ExecuteReader())
				{
					if (reader.HasRows && reader.Read() && !reader.IsDBNull(0))
					{
						// NOTE: load data by small portions
						int gpsDataSize = (int)(reader.GetBytes(0, 0, null, 0, 0));
                        if (gpsDataSize < _gpsDataBuf.Length)
                        {
                            return gpsDataFrame;
                        }
						gpsDataSize = (int)(gpsDataSize / _gpsDataBuf.Length) * _gpsDataBuf.Length;
						int rdsize = 0;
						do
						{
							rdsize += (int)(reader.GetBytes(0, rdsize, _gpsDataBuf, 0, _gpsDataBuf.Length));
                            var tmp_gps_data_frame = (gps_data_frame)RawSerialize.RawToStruct(_gpsDataBuf, typeof(gps_data_frame));
                            if (tmp_gps_data_frame.is_visible_point())
                            {
                                gpsDataFrame = tmp_gps_data_frame;
                            }
						} while (rdsize < gpsDataSize);
					}
				}
			}
			
			return gpsDataFrame;
		}

		#endregion Public_Method

		#region Private_Var

		private NpgsqlConnectionStringBuilder _dbConnStringBuilder = new NpgsqlConnectionStringBuilder();
		private NpgsqlConnection _dbConn = new NpgsqlConnection();
		// Additional buffer for get track
		private readonly byte[] _gpsDataBuf = new byte[System.Runtime.InteropServices.Marshal.SizeOf(typeof(gps_data_frame))];
		/// <summary>
		/// Connect always opens this database, replacing any database name set on the builder
		/// before.
		/// </summary>
		private const string _dbName = "pelmenia03";
		
		#endregion Private_Var

		#region Public_Property

		public event DbCallbackEventHandler DbCallbackEvent;

		#endregion Public_Property

		public Ur03DataBase()
		{
		}

		public void Dispose()
		{
			Disconnect();
		}
	}
}
