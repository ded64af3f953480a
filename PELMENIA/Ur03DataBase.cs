/*
 * Single-user tracker data access over one PostgreSQL connection to the pelmenia03 database.
 * SetAuthData fills the connection string builder and Connect opens _dbConn, which every query
 * method shares until Disconnect or Dispose closes it, so a connection must precede any query.
 * Device rows live in devices, per-device values in devices_data, and routes in gps_data as binary
 * blobs of packed gps_data_frame records. GetGPSData and GetLastVisiblePoint cut these blobs into
 * frames through one reusable buffer.
 */
namespace PELMENIA
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;
    using System.Text;

    using Npgsql;
    using NpgsqlTypes;

    using drarorio;

    class Ur03DataBase : IUr03DataBase, IDisposable
    {
        const string _dbName = "pelmenia03";

        NpgsqlConnectionStringBuilder _dbConnStringBuilder = new NpgsqlConnectionStringBuilder();
        NpgsqlConnection _dbConn = new NpgsqlConnection();
        /// <summary>
        /// Holds exactly one frame's bytes: each frame of a blob is copied in here and then turned
        /// into a gps_data_frame, so the reading loops step through blobs in chunks of this size.
        /// </summary>
        readonly byte[] _gpsDataBuf = new byte[Marshal.SizeOf(typeof(gps_data_frame))];

        public event DbCallbackEventHandler DbCallbackEvent;

        public void Dispose()
        {
            Disconnect();
        }

        public void SetAuthData(string host, int port, string userName, string password)
        {
            _dbConnStringBuilder.Host = host;
            _dbConnStringBuilder.Port = port;
            _dbConnStringBuilder.Username = userName;
            _dbConnStringBuilder.Password = password;
        }

        /// <summary>
        /// Takes host, port, user and password from OptForm.Settings, then opens the connection.
        /// </summary>
        public void AutoConnect()
        {
            SetAuthData(OptForm.Settings.DbServer, OptForm.Settings.DbPort, OptForm.Settings.DbUser, OptForm.Settings.DbPassword);
            Connect();
        }

        /// <summary>
        /// Database name and disabled pooling are set on every call, overriding whatever the
        /// builder held; any failure to open surfaces as CommonDbException carrying the original
        /// message and inner exception.
        /// </summary>
        public void Connect()
        {
            _dbConnStringBuilder.Database = _dbName;
            _dbConnStringBuilder.Pooling = false;

            _dbConn.ConnectionString = _dbConnStringBuilder.ConnectionString;

            try
            {
                _dbConn.Open();
            }
            catch (Exception ex)
            {
                throw new CommonDbException(ex.Message, ex);
            }
        }

        public void Disconnect()
        {
            _dbConn.Close();
        }

        /// <summary>
        /// Open, Connecting, Executing and Fetching all count as connected; only Closed and Broken
        /// give false.
        /// </summary>
        public bool IsConnected()
        {
            return _dbConn.State != System.Data.ConnectionState.Broken && _dbConn.State != System.Data.ConnectionState.Closed;
        }

        public bool IsSubsystemOnline()
        {
            try
            {
                using (NpgsqlCommand command = new NpgsqlCommand("SELECT version FROM db_version LIMIT 1;", _dbConn))
                {
                    object version = command.ExecuteScalar();

                    if (version is string)
                        return (string)version == "1.0.0.0";
                }
            }
            catch (NpgsqlException)
            {
            }

            return false;
        }

        public bool IsDeviceExist(IMEI imei)
        {
            string query = "SELECT id FROM devices WHERE device_imei = :device_imei LIMIT 1;";

            using (NpgsqlCommand command = new NpgsqlCommand(query, _dbConn))
            {
                command.Parameters.Add("device_imei", NpgsqlDbType.Varchar).Value = imei.ToString();

                // ExecuteScalar gives null only when no row matched, so any matching row counts as
                // the device existing.
                if (command.ExecuteScalar() != null)
                    return true;
            }

            return false;
        }

        public string GetDeviceDesc(IMEI imei)
        {
            string query = "SELECT device_desc FROM devices WHERE device_imei = :device_imei LIMIT 1;";

            using (NpgsqlCommand command = new NpgsqlCommand(query, _dbConn))
            {
                command.Parameters.Add("device_imei", NpgsqlDbType.Varchar).Value = imei.ToString();

                object desc = command.ExecuteScalar();

                // A missing row or a NULL description is not a string, so both fall through to the
                // translated not-found text with the IMEI as its first placeholder.
                if (desc is string)
                    return (string)desc;
            }

            return string.Format(Language.Translate("DeviceImeiNotFound"), imei.ToString());
        }

        public void SetDeviceName(IMEI imei, string name)
        {
            string query = "UPDATE devices SET device_name = :device_name WHERE device_imei = :device_imei;";

            // Null becomes an empty string, so the column receives an empty name rather than a
            // null value.
            if (string.IsNullOrEmpty(name))
                name = string.Empty;

            using (NpgsqlCommand command = new NpgsqlCommand(query, _dbConn))
            {
                command.Parameters.Add("device_name", NpgsqlDbType.Varchar).Value = name;
                command.Parameters.Add("device_imei", NpgsqlDbType.Varchar).Value = imei.ToString();
                command.ExecuteNonQuery();
            }
        }

        public void SetDeviceDesc(IMEI imei, string desc)
        {
            string query = "UPDATE devices SET device_desc = :device_desc WHERE device_imei = :device_imei;";

            if (string.IsNullOrEmpty(desc))
                desc = string.Empty;

            using (NpgsqlCommand command = new NpgsqlCommand(query, _dbConn))
            {
                command.Parameters.Add("device_desc", NpgsqlDbType.Text).Value = desc;
                command.Parameters.Add("device_imei", NpgsqlDbType.Varchar).Value = imei.ToString();
                command.ExecuteNonQuery();
            }
        }

        public void DeleteDevice(IMEI imei)
        {
            List<string> queries = new List<string>();
            queries.Add("DELETE FROM devices WHERE device_imei = :device_imei;");
            queries.Add("DELETE FROM devices_data WHERE device_imei = :device_imei;");
            queries.Add("DELETE FROM gps_data WHERE device_imei = :device_imei;");

            // The three deletes run as separate commands in this order; if one throws, the later
            // tables keep that device's rows.
            foreach (string query in queries)
            {
                using (NpgsqlCommand command = new NpgsqlCommand(query, _dbConn))
                {
                    command.Parameters.Add("device_imei", NpgsqlDbType.Varchar).Value = imei.ToString();
                    command.ExecuteNonQuery();
                }
            }
        }

        public List<Ur03Device> GetDeviceList()
        {
            List<Ur03Device> devices = new List<Ur03Device>();

            using (NpgsqlCommand command = new NpgsqlCommand("SELECT device_imei, reinit_status, online_status, auth_warning, user_device_config, device_config, device_name FROM devices ORDER BY device_name, device_imei;", _dbConn))
            using (NpgsqlDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    // Rows whose IMEI is NULL, rejected by the IMEI constructor with
                    // ArgumentException, or yielding a null IMEI are skipped.
                    if (reader.IsDBNull(0))
                        continue;

                    Ur03Device device = new Ur03Device();

                    try
                    {
                        device.Imei = new IMEI(reader.GetString(0));
                    }
                    catch (ArgumentException)
                    {
                        continue;
                    }

                    if (object.ReferenceEquals(device.Imei, null))
                        continue;

                    // Status columns are integers and any nonzero value means true, matching the 1
                    // that ReinitDevice writes.
                    device.Reinit = reader.GetInt32(1) != 0;
                    device.Online = reader.GetInt32(2) != 0;
                    device.AuthWarningText = reader.GetString(3);

                    // A config string that fails to parse leaves UsrConfig, DevConfig or both
                    // unset, but the device is still listed; if only the second fails, UsrConfig
                    // keeps its parsed value.
                    try
                    {
                        device.UsrConfig = new Ur03DeviceConfig(reader.GetString(4));
                        device.DevConfig = new Ur03DeviceConfig(reader.GetString(5));
                    }
                    catch (ArgumentException)
                    {
                    }

                    device.Name = reader.GetString(6);
                    devices.Add(device);
                }
            }

            return devices;
        }

        public List<gps_data_frame> GetGPSData(IMEI imei, DateTime beginTimeLoc, DateTime endTimeLoc, ref uint incorrectPoints)
        {
            // The counter is reset so it reflects only this call; lastTime below is carried across
            // all rows, not reset per row.
            incorrectPoints = 0;

            if (Program.MF != null)
                Program.MF.setTopMessageLabelText(Language.Translate("WaitLoadingRoute"), true);

            // Local bounds are converted to UTC and then to device time, and values below
            // MIN_UR_CORRECT_TIME are raised to it, so a period ending before that floor still
            // queries from the floor.
            uint beginTime = ur_time.UTCDateTimeToURTime(beginTimeLoc.ToUniversalTime());
            uint endTime = ur_time.UTCDateTimeToURTime(endTimeLoc.ToUniversalTime());

            if (beginTime < ur_time.MIN_UR_CORRECT_TIME)
                beginTime = ur_time.MIN_UR_CORRECT_TIME;

            if (endTime < ur_time.MIN_UR_CORRECT_TIME)
                endTime = ur_time.MIN_UR_CORRECT_TIME;

            List<gps_data_frame> points = new List<gps_data_frame>();

            // Rows are filtered by their time_stamp column and ordered by id; frames inside a row
            // carry their own utc_time_stamp, which is checked separately below.
            using (NpgsqlCommand command = new NpgsqlCommand("SELECT gps_data FROM gps_data WHERE device_imei = :device_imei AND time_stamp >= :begin_time AND time_stamp <= :end_time ORDER BY id", _dbConn))
            {
                command.Parameters.Add("device_imei", NpgsqlDbType.Varchar).Value = imei.ToString();
                command.Parameters.Add("begin_time", NpgsqlDbType.Bigint).Value = (long)beginTime;
                command.Parameters.Add("end_time", NpgsqlDbType.Bigint).Value = (long)endTime;

                using (NpgsqlDataReader reader = command.ExecuteReader())
                {
                    uint lastTime = 0;

                    while (reader.Read())
                    {
                        if (reader.IsDBNull(0))
                            continue;

                        // GetBytes with a null buffer returns the blob's total length without
                        // copying.
                        int dataLength = (int)reader.GetBytes(0, 0, null, 0, 0);

                        // A blob shorter than one frame ends the whole read: the points gathered
                        // so far are returned at once, skipping later rows and the trim below.
                        if (dataLength < _gpsDataBuf.Length)
                            return points;

                        // Integer division drops any partial trailing frame; with a 40-byte frame,
                        // a 130-byte blob becomes 120, so three frames are read and ten bytes are
                        // ignored.
                        dataLength = dataLength / _gpsDataBuf.Length * _gpsDataBuf.Length;

                        int offset = 0;

                        do
                        {
                            // GetBytes returns the count copied, so offset advances by one frame
                            // per pass until it reaches the rounded length.
                            offset += (int)reader.GetBytes(0, offset, _gpsDataBuf, 0, _gpsDataBuf.Length);

                            gps_data_frame frame = (gps_data_frame)RawSerialize.RawToStruct(_gpsDataBuf, typeof(gps_data_frame));

                            // Only frames with a valid time take part in the order check, and
                            // every frame is kept regardless. A valid time at or below the
                            // previous valid one adds to incorrectPoints: times 100, 105, 103, 110
                            // count one.
                            if (frame.is_time_correct())
                            {
                                uint time = frame.utc_time_stamp;

                                if (time <= lastTime)
                                    incorrectPoints++;

                                lastTime = time;
                            }

                            points.Add(frame);
                        }
                        while (offset < dataLength);
                    }

                    // Only the last ten frames are checked; the first of them stamped after
                    // endTime is removed along with everything after it. With 15 frames and index
                    // 12 late, frames 12 to 14 go and 12 remain; with fewer than ten frames
                    // nothing is trimmed.
                    if (points.Count >= 10)
                    {
                        for (int i = points.Count - 10; i < points.Count; i++)
                        {
                            if (points[i].utc_time_stamp > endTime)
                            {
                                points.RemoveRange(i, points.Count - i);
                                break;
                            }
                        }
                    }
                }
            }

            return points;
        }

        /// <summary>
        /// Reads the column named by dataName, which becomes part of the SQL text, from the
        /// device's devices_data row. It returns null when the row is absent and DBNull when the
        /// column is NULL.
        /// </summary>
        object GetDeviceData(IMEI imei, string dataName)
        {
            string query = string.Format("SELECT {0} FROM devices_data WHERE device_imei = :device_imei LIMIT 1;", dataName);
            object data = null;

            using (NpgsqlCommand command = new NpgsqlCommand(query, _dbConn))
            {
                command.Parameters.Add("device_imei", NpgsqlDbType.Varchar).Value = imei.ToString();
                data = command.ExecuteScalar();
            }

            return data;
        }

        void SetDeviceData(IMEI imei, string dataName, object data, NpgsqlDbType dataType)
        {
            // Only a missing row gives null here, so a row with NULL in this column takes the
            // UPDATE branch; a first write inserts a row holding just the IMEI and this column.
            if (GetDeviceData(imei, dataName) == null)
            {
                string query = string.Format("INSERT INTO devices_data (device_imei, {0}) VALUES(:device_imei, :data);", dataName);

                using (NpgsqlCommand command = new NpgsqlCommand(query, _dbConn))
                {
                    command.Parameters.Add("device_imei", NpgsqlDbType.Varchar).Value = imei.ToString();
                    command.Parameters.Add("data", dataType).Value = data;
                    command.ExecuteNonQuery();
                }
            }
            else
            {
                string query = string.Format("UPDATE devices_data SET {0} = :data WHERE device_imei = :device_imei;", dataName);

                using (NpgsqlCommand command = new NpgsqlCommand(query, _dbConn))
                {
                    command.Parameters.Add("data", dataType).Value = data;
                    command.Parameters.Add("device_imei", NpgsqlDbType.Varchar).Value = imei.ToString();
                    command.ExecuteNonQuery();
                }
            }
        }

        public float GetFuelConsumption(IMEI imei)
        {
            object data = GetDeviceData(imei, "fuel_consumption_on_100km");

            // A missing row, a NULL column or a non-real value all give 0.
            if (data is float)
                return (float)data;

            return 0f;
        }

        public void SetFuelConsumption(IMEI imei, float fuel_consumption_on_100km)
        {
            SetDeviceData(imei, "fuel_consumption_on_100km", fuel_consumption_on_100km, NpgsqlDbType.Real);
        }

        /// <summary>
        /// Returns null when the stored text fails to parse with ArgumentException, so callers must
        /// handle a null config.
        /// </summary>
        public Ur03DeviceConfig GetDeviceConfig(IMEI imei)
        {
            string query = "SELECT user_device_config FROM devices WHERE device_imei = :device_imei LIMIT 1;";
            string config = null;

            using (NpgsqlCommand command = new NpgsqlCommand(query, _dbConn))
            {
                command.Parameters.Add("device_imei", NpgsqlDbType.Varchar).Value = imei.ToString();
                config = (string)command.ExecuteScalar();
            }

            Ur03DeviceConfig deviceConfig = null;

            try
            {
                deviceConfig = new Ur03DeviceConfig(config);
            }
            catch (ArgumentException)
            {
            }

            return deviceConfig;
        }

        public void SetDeviceConfig(IMEI imei, Ur03DeviceConfig deviceConfig)
        {
            string query = "UPDATE devices SET user_device_config = :user_device_config WHERE device_imei = :device_imei;";

            using (NpgsqlCommand command = new NpgsqlCommand(query, _dbConn))
            {
                // Only user_device_config is written, as the config's ToString text;
                // device_config, which GetDeviceList reads as DevConfig, is left as it is.
                command.Parameters.Add("user_device_config", NpgsqlDbType.Varchar).Value = deviceConfig.ToString();
                command.Parameters.Add("device_imei", NpgsqlDbType.Varchar).Value = imei.ToString();
                command.ExecuteNonQuery();
            }
        }

        public void ReinitDevice(IMEI imei)
        {
            string query = "UPDATE devices SET reinit_status = :reinit_status WHERE device_imei = :device_imei;";

            using (NpgsqlCommand command = new NpgsqlCommand(query, _dbConn))
            {
                // Sets the flag to 1, which GetDeviceList reports as Reinit true.
                command.Parameters.Add("reinit_status", NpgsqlDbType.Integer).Value = 1;
                command.Parameters.Add("device_imei", NpgsqlDbType.Varchar).Value = imei.ToString();
                command.ExecuteNonQuery();
            }
        }

        public gps_data_frame GetLastVisiblePoint(IMEI imei)
        {
            // The subquery picks this device's highest-id row with nonzero visible_points, so only
            // that one blob is scanned.
            string query = "SELECT gps_data FROM gps_data WHERE id = (SELECT MAX(id) FROM gps_data WHERE device_imei = :device_imei AND visible_points <> 0) LIMIT 1;";
            gps_data_frame lastPoint = null;

            using (NpgsqlCommand command = new NpgsqlCommand(query, _dbConn))
            {
                command.Parameters.Add("device_imei", NpgsqlDbType.Varchar).Value = imei.ToString();

                using (NpgsqlDataReader reader = command.ExecuteReader())
                {
                    // No row, a NULL blob or a blob shorter than one frame all return null.
                    if (reader.HasRows && reader.Read() && !reader.IsDBNull(0))
                    {
                        int dataLength = (int)reader.GetBytes(0, 0, null, 0, 0);

                        if (dataLength < _gpsDataBuf.Length)
                            return lastPoint;

                        dataLength = dataLength / _gpsDataBuf.Length * _gpsDataBuf.Length;

                        int offset = 0;

                        do
                        {
                            // Every frame in the blob is decoded, and the last one passing
                            // is_visible_point is kept; if none passes, null is returned.
                            offset += (int)reader.GetBytes(0, offset, _gpsDataBuf, 0, _gpsDataBuf.Length);

                            gps_data_frame frame = (gps_data_frame)RawSerialize.RawToStruct(_gpsDataBuf, typeof(gps_data_frame));

                            if (frame.is_visible_point())
                                lastPoint = frame;
                        }
                        while (offset < dataLength);
                    }
                }
            }

            return lastPoint;
        }
    }
}
