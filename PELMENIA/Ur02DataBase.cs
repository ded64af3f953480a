/*
 * Wraps one shared PostgreSQL connection to the pelmenia02 database and runs all device, route and
 * command-queue queries through it. Connect builds the connection string from OptForm settings and
 * opens the connection. Every other method uses that same connection and expects it to be open.
 * Device rows in devices are read and written by id, per-device values live in devices_data, and
 * packed GPS frames are read from gps_data. Commands are queued into command_list keyed by
 * lower-cased command and uid, and replies are taken from answer_list and removed once read.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using Npgsql;
using NpgsqlTypes;
using drarorio;

namespace PELMENIA
{
    public static class Ur02DataBase
    {        
        /// <summary>
        /// Used by AddDevice and UpdateDeviceNameAndDesc in place of a null or empty name; it is
        /// translated once, when the class is first used.
        /// </summary>
        public static readonly string DefaultDeviceName = Language.Translate("NewDevice");
        
        public static readonly string DefaultDeviceDesc = String.Empty;

        /// <summary>
        /// A single builder and connection are shared by every method; Connect reassigns the
        /// connection string each time it is called.
        /// </summary>
        private static NpgsqlConnectionStringBuilder _dbConnStringBuilder = new NpgsqlConnectionStringBuilder();

        private static NpgsqlConnection _dbConn = new NpgsqlConnection();

        private const string _dbName = "pelmenia02";

        //Ограничение максимального кол-ва поддерживаемых аппаратов
        private const int m_min_device_id = 1;
        /// <summary>
        /// Only ids from 1 to 255 are listed by SafeLoadDeviceList, and FindFreeDeviceID returns -1
        /// rather than an id above 255.
        /// </summary>
        private const int m_max_device_id = 255;

        //Подключает к БД СУБ УР-02
        public static void Connect()
        {
            _dbConnStringBuilder.Host = OptForm.Settings.DbServer;
            _dbConnStringBuilder.Port = OptForm.Settings.DbPort;
            _dbConnStringBuilder.Database = _dbName;
            _dbConnStringBuilder.Username = OptForm.Settings.DbUser;
            _dbConnStringBuilder.Password = OptForm.Settings.DbPassword;
            // With pooling off, Disconnect closes the physical connection instead of returning it
            // to a pool.
            _dbConnStringBuilder.Pooling = false;
            _dbConn.ConnectionString = _dbConnStringBuilder.ConnectionString;

            try
            {
                _dbConn.Open();
            }
            catch (Exception ex)
            {
                // Any failure to open is rethrown as CommonDbException with the original kept as
                // the inner exception, so callers catch one type.
                throw new CommonDbException(ex.Message, ex);
            }
        }

        //Отключается от БД СУБ УР-02
        public static void Disconnect()
        {
            _dbConn.Close();
        }

        //Проверяет состояние соединения с БД СУБ УР-02
        public static bool IsConnected()
        {
            // States such as Connecting, Executing or Fetching also count as connected; only
            // Broken and Closed do not.
            return _dbConn.State != System.Data.ConnectionState.Broken && _dbConn.State != System.Data.ConnectionState.Closed;
        }

        //Проверяет состояние подключения к подсистеме ориентирования
        public static bool IsSubsystemOnline()
        {
            String sql = "SELECT version FROM db_version LIMIT 1;";

            try
            {
                using (NpgsqlCommand cmd = new NpgsqlCommand(sql, _dbConn))
                {
                    object result = cmd.ExecuteScalar();

                    if (result != null && result is string)
                    {
                        return ((string)result == "1.0.0.0") ? true : false;
                    }
                }
            }
            catch (NpgsqlException)
            {
                // Only NpgsqlException is turned into false; other exception types reach the
                // caller.
                return false;
            }

            return false;
        }

        //Проверяет наличие устройства в БД
        public static bool DeviceIsExist(int device_id)
        {
            String sql = "SELECT device_id FROM devices WHERE device_id = :device_id LIMIT 1;";

            using (NpgsqlCommand cmd = new NpgsqlCommand(sql, _dbConn))
            {
                cmd.Parameters.Add("device_id", NpgsqlDbType.Integer).Value = device_id;

                // ExecuteScalar returns null only when no row matches, so any found row means the
                // device exists.
                if (cmd.ExecuteScalar() != null)
                {
                    return true;
                }
            }

            return false;
        }

        //Возвращает описание устройства
        public static string GetDeviceDesc(int device_id)
        {        
            String sql = "SELECT device_desc FROM devices WHERE device_id = :device_id LIMIT 1;";

            using (NpgsqlCommand cmd = new NpgsqlCommand(sql, _dbConn))
            {
                cmd.Parameters.Add("device_id", NpgsqlDbType.Integer).Value = device_id;

                object result = cmd.ExecuteScalar();

                // No row gives null and a NULL description gives DBNull; neither is a string, so
                // both fall through to the translated not-found text formatted with the id, which
                // callers receive like an ordinary description.
                if (result is string)
                {
                    return (string)result;                        
                }
            }

            return String.Format(Language.Translate("DeviceWithIdNotFound"), device_id);
        }

        //Обновляет имя и описание устройства
        public static void UpdateDeviceNameAndDesc(int device_id, string device_name, string device_desc)
        {
            // Null or empty inputs are replaced by the class defaults, so the row never gets a
            // null name or description.
            if (String.IsNullOrEmpty(device_name))
            {
                device_name = DefaultDeviceName;
            }

            if (String.IsNullOrEmpty(device_desc))
            {
                device_desc = DefaultDeviceDesc;
            }

            String sql = "UPDATE devices SET device_name = :device_name, device_desc = :device_desc WHERE device_id = :device_id;";

            using (NpgsqlCommand cmd = new NpgsqlCommand(sql, _dbConn))
            {
                cmd.Parameters.Add("device_name", NpgsqlDbType.Varchar).Value = device_name;
                cmd.Parameters.Add("device_desc", NpgsqlDbType.Text).Value = device_desc;
                cmd.Parameters.Add("device_id", NpgsqlDbType.Integer).Value = device_id;
                // If no row has this id, the update changes nothing and no error is raised.
                cmd.ExecuteNonQuery();
            }
            
        }

        //ID первого свободного устройства
        public static int FindFreeDeviceID()
        {
            int free_id = -1;
            // First looks for a free id just below an existing one. With ids {1, 3}, the candidate
            // 3-1=2 is absent, so 2 is returned. Rows with id 1 are excluded, so 0 is never
            // produced.
            string sql = "SELECT MIN(device_id-1) FROM devices WHERE ((device_id-1) <> ALL (SELECT device_id FROM devices)) AND device_id > 1;";

            using (NpgsqlCommand cmd = new NpgsqlCommand(sql, _dbConn))
            {
                object result = cmd.ExecuteScalar();

                // When nothing matches, MIN yields NULL, which ExecuteScalar returns as DBNull.
                // The is int test therefore also filters the empty case and falls through to the
                // next query.
                if (result != null && result is int)
                {
                    free_id = (int)result;
                    
                    if (free_id > m_max_device_id)
                    {
                        return -1;
                    }
                    else
                    {
                        return free_id;                        
                    }
                }                
            }

            // Otherwise takes the smallest free id just above an existing one. With ids {1, 2},
            // 2+1=3 is the first absent value, giving 3. With ids 1..255 all used, it yields 256
            // and the method returns -1.
            sql = "SELECT MIN(device_id+1) FROM devices WHERE ((device_id+1) <> ALL (SELECT device_id FROM devices))";

            using (NpgsqlCommand cmd = new NpgsqlCommand(sql, _dbConn))
            {
                object result = cmd.ExecuteScalar();

                if (result != null && result is int)
                {
                    free_id = (int)result;

                    if (free_id > m_max_device_id)
                    {
                        return -1;
                    }
                    else
                    {
                        return free_id;
                    }
                }                
            }

            // Reached only when devices is empty, since any row makes the second query's MIN
            // non-NULL, so the first device gets id 1.
            return m_min_device_id;
        }

        /// <summary>
        /// The id is used exactly as given; FindFreeDeviceID is the method here that yields an
        /// unused one. Null or empty text is replaced by the defaults.
        /// </summary>
        public static void AddDevice(int device_id, string device_name, string device_desc)
        {
            if (String.IsNullOrEmpty(device_name))
            {
                device_name = DefaultDeviceName;
            }

            if (String.IsNullOrEmpty(device_desc))
            {
                device_desc = DefaultDeviceDesc;
            }

            String sql = "INSERT INTO devices (device_id, device_name, device_desc) VALUES(:device_id, :device_name, :device_desc);";

            using (NpgsqlCommand cmd = new NpgsqlCommand(sql, _dbConn))
            {
                cmd.Parameters.Add("device_id", NpgsqlDbType.Integer).Value = device_id;
                cmd.Parameters.Add("device_name", NpgsqlDbType.Varchar).Value = device_name;
                cmd.Parameters.Add("device_desc", NpgsqlDbType.Text).Value = device_desc;
                cmd.ExecuteNonQuery();
            }                        
        }
                
        /// <summary>
        /// Removes the device row, then its GPS data, then its devices_data row, each as a separate
        /// command with the same id. If one statement throws, the later ones are not run.
        /// </summary>
        public static void DeleteDevice(int device_id)
        {
            List<string> sql_list = new List<string>();
            sql_list.Add("DELETE FROM devices WHERE device_id = :device_id;");
            sql_list.Add("DELETE FROM gps_data WHERE device_id = :device_id;");
            sql_list.Add("DELETE FROM devices_data WHERE device_id = :device_id;");

            foreach (String sql in sql_list)
            {
                using (NpgsqlCommand cmd = new NpgsqlCommand(sql, _dbConn))
                {
                    cmd.Parameters.Add("device_id", NpgsqlDbType.Integer).Value = device_id;
                    cmd.ExecuteNonQuery();
                }
            }
        }
           
        //Заполнение списка устройств
        private delegate void LoadDeviceListDelegate(Multilist list);        
        /// <summary>
        /// Can be called from any thread. Creating the handle first lets InvokeRequired report the
        /// control's owning thread. A call from another thread re-enters itself on that thread
        /// through the blocking Invoke and then returns.
        /// </summary>
        public static void SafeLoadDeviceList(Multilist list)
        {
            if (!list.IsHandleCreated)
            {
                list.CreateControl();
            }

            if (list.InvokeRequired)
            {
                list.Invoke(new LoadDeviceListDelegate(Ur02DataBase.SafeLoadDeviceList), new object[] { list });
                return;
            }
            
            try
            {
                // BeginUpdate, paired with EndUpdate in the finally block, keeps the list from
                // redrawing for each item and ends the update even when the query throws.
                list.BeginUpdate();

                list.Clear();

                // Only ids within 1..255 are read, ordered by name and then by id.
                string sql = "SELECT device_id, device_status, device_settings, device_name FROM devices WHERE device_id >= :min AND device_id <= :max ORDER BY device_name, device_id;";

                using (NpgsqlCommand cmd = new NpgsqlCommand(sql, _dbConn))
                {
                    cmd.Parameters.Add("min", NpgsqlDbType.Integer).Value = m_min_device_id;
                    cmd.Parameters.Add("max", NpgsqlDbType.Integer).Value = m_max_device_id;

                    using (NpgsqlDataReader dataReader = cmd.ExecuteReader())
                    {
                        while (dataReader.Read())
                        {
                            if (!dataReader.IsDBNull(0))
                            {                                
                                ur02device_data device_data = new ur02device_data();
                                device_data.device_id = dataReader.GetInt32(0);
                                device_data.device_status = (ur02device_status)dataReader.GetInt32(1);
                                // A settings string that the config constructor rejects with
                                // ArgumentException is ignored, leaving device_config at its
                                // default, so the device is still listed.
                                try
                                {
                                    device_data.device_config = new ur02device_config(dataReader.GetString(2));
                                }
                                catch (System.ArgumentException)
                                {
                                }
                                device_data.device_name = dataReader.GetString(3);                                

                                MultilistItem multilist_item = new MultilistItem(device_data.device_name, device_data, new List<DescItem>());
                                
                                //Добавляем описание к элементу
                                bool it_is_in_the_los = false;
                                // uds_autonomy, uds_in_the_LOS and
                                // uds_reception_of_navigation_data each add a status line, the
                                // last two in green; any other status adds none.
                                switch (device_data.device_status)
                                {
                                    case ur02device_status.uds_autonomy: multilist_item.desc.Add(new DescItem(Language.Translate("Autonomy")));
                                        break;
                                    case ur02device_status.uds_in_the_LOS: multilist_item.desc.Add(new DescItem(Language.Translate("InTheLOS"), Brushes.White, Brushes.Green));
                                        it_is_in_the_los = true;
                                        break;
                                    case ur02device_status.uds_reception_of_navigation_data: multilist_item.desc.Add(new DescItem(Language.Translate("ReceptionOfNavigationData"), Brushes.White, Brushes.Green));
                                        it_is_in_the_los = true;
                                        break;
                                    default:
                                        break;
                                }                                
                                multilist_item.desc.Add(new DescItem(String.Format(Language.Translate("DeviceID"), device_data.device_id)));

                                // Flagged devices are each inserted at the top, in front of the
                                // previous one, so they appear in reverse query order. Flagged
                                // devices A then B show as B, A above all others, which keep name
                                // order.
                                if (it_is_in_the_los)
                                {
                                    list.InsertItem(0, multilist_item);
                                }
                                else
                                {
                                    list.AddItem(multilist_item);
                                }
                            }
                        }
                    }
                }

            }
            finally
            {
                list.EndUpdate();
            }

            // With no devices, a single placeholder item with the translated empty-list text is
            // added and selected.
            if (list.ItemsCount == 0)
            {
                list.AddItem(new MultilistItem(Language.Translate("ListOfDevicesEmpty")));
                list.SelectedIndex = 0;
            }  
        }

        /// <summary>
        /// Sized to exactly one gps_data_frame's marshalled size; GetGPSData reuses it to copy each
        /// frame out of a blob before converting it.
        /// </summary>
        private static readonly byte[] _gpsDataBuf = new byte[Marshal.SizeOf(typeof(gps_data_frame))];

        //Возвращает последовательность GPS-данных для устройства
        public static List<gps_data_frame> GetGPSData(int deviceId, DateTime beginTimeLoc, DateTime endTimeLoc, ref uint incorrectPoints)
        {
            // incorrectPoints counts frames whose time is correct but not later than the previous
            // correctly timed frame; such frames are still returned.
            incorrectPoints = 0;
            
            Program.MF.setTopMessageLabelText(Language.Translate("LoadingRoute"), true);            

            // Local bounds are converted to UTC and then to UR time. Each bound is then raised to
            // MIN_UR_CORRECT_TIME, so neither lies before the earliest valid time.
            uint beginTime = ur_time.UTCDateTimeToURTime(beginTimeLoc.ToUniversalTime());
            uint endTime = ur_time.UTCDateTimeToURTime(endTimeLoc.ToUniversalTime());

            if (beginTime < ur_time.MIN_UR_CORRECT_TIME)
            {
                beginTime = ur_time.MIN_UR_CORRECT_TIME;
            }
            if (endTime < ur_time.MIN_UR_CORRECT_TIME)
            {
                endTime = ur_time.MIN_UR_CORRECT_TIME;
            }

            List<gps_data_frame> gps_data_list = new List<gps_data_frame>();

            // Selects every row of the device whose id lies between the lowest and highest id of
            // rows stamped inside the window, in id order. Rows in that id range are returned even
            // when their own time_stamp falls outside the window. With no rows in the window, both
            // subqueries are NULL and nothing is returned.
            string sql = "SELECT gps_data FROM gps_data WHERE device_id = :device_id AND id >= (SELECT MIN(id) FROM gps_data WHERE device_id = :device_id AND time_stamp >= :begin_time AND time_stamp <= :end_time)"
                        +" AND id <= (SELECT MAX(id) FROM gps_data WHERE device_id = :device_id AND time_stamp >= :begin_time AND time_stamp <= :end_time)"
                        +" ORDER BY id;";

            using (NpgsqlCommand cmd = new NpgsqlCommand(sql, _dbConn))
            {
                cmd.Parameters.Add("device_id", NpgsqlDbType.Integer).Value = deviceId;
                cmd.Parameters.Add("begin_time", NpgsqlDbType.Bigint).Value = (long)beginTime;
                cmd.Parameters.Add("end_time", NpgsqlDbType.Bigint).Value = (long)endTime;

                using (NpgsqlDataReader dataReader = cmd.ExecuteReader())
                {
                    uint last_time = 0;
                    
                    while (dataReader.Read())
                    {
                        if (!dataReader.IsDBNull(0))
                        {                            
                            // Calling GetBytes with a null buffer returns the blob's total length
                            // without copying anything.
                            int data_len = (int)dataReader.GetBytes(0, 0, null, 0, 0);
                                                        
                            // A blob shorter than one frame stops reading at once. Only the frames
                            // gathered so far are returned, and later rows and the trailing trim
                            // below are skipped.
                            if (data_len < _gpsDataBuf.Length)
                            {
                                return gps_data_list;
                            }
                            
                            // The length is rounded down to whole frames: a blob of 2.5 frames
                            // yields 2 frames, and the leftover half is ignored.
                            data_len = (data_len / _gpsDataBuf.Length) * _gpsDataBuf.Length;
                            int bytes_count = 0;                                               
                            do
                            {
                                // Each pass copies the next frame-sized chunk, starting at offset
                                // bytes_count, into the shared buffer and converts it.
                                bytes_count += (int)dataReader.GetBytes(0, bytes_count, _gpsDataBuf, 0, _gpsDataBuf.Length);
                                gps_data_frame frame = (gps_data_frame)RawSerialize.RawToStruct(_gpsDataBuf, typeof(gps_data_frame));

                                if (frame.is_time_correct())
                                {
                                    uint cur_time = frame.utc_time_stamp;
                                    
                                    if( cur_time <= last_time )
                                    {
                                        ++incorrectPoints;
                                    }

                                    last_time = cur_time;
                                }

                                gps_data_list.Add(frame);
                            }
                            while( bytes_count < data_len );
                        }
                    }

                    //Если последние точки вне интервала отображения пути - удаляем их
                    if(gps_data_list.Count >= 10)
                    {
                        // Only the last ten frames are examined. At the first one stamped after
                        // endTime, it and all frames after it are removed. For example, with 100
                        // frames, if index 95 is late then 95..99 go and 95 remain. Lists with
                        // fewer than ten frames are not trimmed.
                        for(int i=gps_data_list.Count-10; i<gps_data_list.Count; ++i)
                        {
                            if(gps_data_list[i].utc_time_stamp > endTime)
                            {
                                gps_data_list.RemoveRange(i, gps_data_list.Count - i);
                                break;
                            }
                        }                        
                    }
                }
            }

            return gps_data_list;
        }

        /// <summary>
        /// The column name is inserted into the SQL text, while the id is bound as a parameter.
        /// Returns null when the device has no devices_data row, and DBNull when the column is
        /// NULL.
        /// </summary>
        private static object GetDeviceData(int device_id, string data_name)
        {
            string sql = String.Format("SELECT {0} FROM devices_data WHERE device_id = :device_id LIMIT 1;", data_name);

            object result = null;

            using (NpgsqlCommand cmd = new NpgsqlCommand(sql, _dbConn))
            {
                cmd.Parameters.Add("device_id", NpgsqlDbType.Integer).Value = device_id;
                result = cmd.ExecuteScalar();
            }

            return result;
        }

        private static void SetDeviceData(int device_id, string data_name, object data, NpgsqlDbType data_type)
        {
            object result = GetDeviceData(device_id, data_name);

            string sql;

            // Inserts only when there is no row at all. An existing row with a NULL value returns
            // DBNull, not null, and is updated instead.
            if (result == null)
            {
                sql = String.Format("INSERT INTO devices_data (device_id, {0}) VALUES(:device_id, :data);", data_name);

                using (NpgsqlCommand cmd = new NpgsqlCommand(sql, _dbConn))
                {
                    cmd.Parameters.Add("device_id", NpgsqlDbType.Integer).Value = device_id;
                    cmd.Parameters.Add("data", data_type).Value = data;
                    cmd.ExecuteNonQuery();
                }
            }
            else
            {
                sql = String.Format("UPDATE devices_data SET {0} = :data WHERE device_id = :device_id;", data_name);

                using (NpgsqlCommand cmd = new NpgsqlCommand(sql, _dbConn))
                {
                    cmd.Parameters.Add("data", data_type).Value = data;
                    cmd.Parameters.Add("device_id", NpgsqlDbType.Integer).Value = device_id;
                    cmd.ExecuteNonQuery();
                }
            }
        }
        
        public static float GetFuelConsumption(int device_id)
        {
            object result = GetDeviceData(device_id, "fuel_consumption_on_100km");

            // A real column reads back as float; no row or a NULL value gives 0.
            if (result is float)
            {
                return (float)result;
            }

            return 0;
        }

        public static void SetFuelConsumptionOn100km(int device_id, float fuel_consumption_on_100km)
        {
            SetDeviceData(device_id, "fuel_consumption_on_100km", fuel_consumption_on_100km, NpgsqlDbType.Real);            
        }

        /// <summary>
        /// Same as the three-argument overload with null data, so the row gets empty data.
        /// </summary>
        public static bool CommandListAddCommand(string command, string uid)
        {
            return CommandListAddCommand(command, uid, null);
        }

        /// <summary>
        /// Queues a command for the given uid unless the same lower-cased command is already queued
        /// for it. In that case nothing is written and false is returned. Null data is stored as an
        /// empty string.
        /// </summary>
        public static bool CommandListAddCommand(string command, string uid, string data)
        {
            // A null or empty command or uid throws ArgumentException before any query runs.
            if (String.IsNullOrEmpty(command) || String.IsNullOrEmpty(uid))
            {
                throw new ArgumentException();
            }
            
            string sql = "SELECT id FROM command_list WHERE command = :command AND uid = :uid LIMIT 1;";

            using (NpgsqlCommand cmd = new NpgsqlCommand(sql, _dbConn))
            {
                cmd.Parameters.Add("command", NpgsqlDbType.Varchar).Value = command.ToLower();
                cmd.Parameters.Add("uid", NpgsqlDbType.Varchar).Value = uid;

                if (cmd.ExecuteScalar() != null)
                {
                    return false;
                }
            }

            sql = "INSERT INTO command_list (command, uid, data) VALUES(:command, :uid, :data);";
            using (NpgsqlCommand cmd = new NpgsqlCommand(sql, _dbConn))
            {
                cmd.Parameters.Add("command", NpgsqlDbType.Varchar).Value = command.ToLower();
                cmd.Parameters.Add("uid", NpgsqlDbType.Varchar).Value = uid;
                cmd.Parameters.Add("data", NpgsqlDbType.Varchar).Value = (data != null ? data : String.Empty);
                cmd.ExecuteNonQuery();
            }
            
            return true;
        }

        /// <summary>
        /// Looks up a reply by lower-cased answer and uid. On a match, data receives the value,
        /// every matching row is deleted so the reply is consumed once, and true is returned.
        /// Otherwise data is left unchanged and false is returned.
        /// </summary>
        public static bool AnswerListGetAnswer(string answer, string uid, ref string data)
        {
            if (String.IsNullOrEmpty(answer) || String.IsNullOrEmpty(uid))
            {
                throw new ArgumentException();
            }

            string sql = "SELECT data FROM answer_list WHERE answer = :answer AND uid = :uid LIMIT 1;";

            using (NpgsqlCommand cmd = new NpgsqlCommand(sql, _dbConn))
            {
                cmd.Parameters.Add("answer", NpgsqlDbType.Varchar).Value = answer.ToLower();
                cmd.Parameters.Add("uid", NpgsqlDbType.Varchar).Value = uid;

                object result = cmd.ExecuteScalar();

                // A NULL data column comes back as DBNull and counts as no answer, leaving the row
                // in place.
                if (result != null && result is string)
                {                    
                    data = (string)result;

                    sql = "DELETE FROM answer_list WHERE answer = :answer AND uid = :uid;";
                    using (NpgsqlCommand cmd2 = new NpgsqlCommand(sql, _dbConn))
                    {
                        cmd2.Parameters.Add("answer", NpgsqlDbType.Varchar).Value = answer.ToLower();
                        cmd2.Parameters.Add("uid", NpgsqlDbType.Varchar).Value = uid;
                        cmd2.ExecuteNonQuery();
                    }
                                        
                    return true;
                }
            }

            return false;
        }

        public static ur02device_config GetDeviceConfig(int device_id)
        {
            string device_settings = null;
            
            string sql = "SELECT device_settings FROM devices WHERE device_id = :device_id LIMIT 1;";

            using (NpgsqlCommand cmd = new NpgsqlCommand(sql, _dbConn))
            {
                cmd.Parameters.Add("device_id", NpgsqlDbType.Integer).Value = device_id;
                device_settings = (string)cmd.ExecuteScalar();
            }

            ur02device_config device_config = null;

            try
            {
                // Returns null when the config constructor rejects the stored settings with
                // ArgumentException.
                device_config = new ur02device_config(device_settings);
            }
            catch (System.ArgumentException)
            {
            }

            return device_config;
        }

        public static void SetDeviceConfig(int device_id, ur02device_config device_config)
        {
            string sql = "UPDATE devices SET device_settings = :device_settings WHERE device_id = :device_id;";

            using (NpgsqlCommand cmd = new NpgsqlCommand(sql, _dbConn))
            {
                // The config is stored as the text from to_string, which is the string the config
                // constructor reads in GetDeviceConfig and SafeLoadDeviceList.
                cmd.Parameters.Add("device_settings", NpgsqlDbType.Varchar).Value = device_config.to_string();
                cmd.Parameters.Add("device_id", NpgsqlDbType.Integer).Value = device_id;
                cmd.ExecuteNonQuery();
            }
        }
        
        private static char[] m_device_settings_split_chars = new char[]{';', ',', '|', ' ', '\t'};

        private static string[] m_cverify_messages = new string[]{
            Language.Translate("CanNotSendAuthorizationRequest"),
            Language.Translate("UnableToRouteAuthentication")
        };
    }
}
