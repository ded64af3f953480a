using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Runtime.InteropServices;
using Npgsql;
using NpgsqlTypes;
using drarorio;


namespace PELMENIA
{
    // класс предназначен для работы с базой данных ОРМА-03-2
    internal class Ur03DataBase2 : IUr03DataBase, IDisposable, IDbMgr
    {
        private const string _dbName = "pelmenia03_v2";                                // имя базы данных
        private Npgsql.NpgsqlConnectionStringBuilder _dbConnStringBuilder;         // строка подключения к БД
        private Npgsql.NpgsqlConnection _dbConn;                                   // соединение с БД
        private Npgsql.NpgsqlConnection _dbNotifyConn;                             // соединение с БД (для нотификаций)
        private readonly byte[] _gpsDataBuf;                                       // буфер данных, считываемых из БД
        private readonly AutoResetEvent _notifyEvent;                              // сигнальный объект для передачи оповещения из обработчика асинронного оповещения
        private Thread _notifyThread;                                              // поток оповещений
        private readonly bool _notifyEnabled;                                      // оповещения посредством уведомлений

        public event DbCallbackEventHandler DbCallbackEvent;                       // событие - наступление законченного события

        public Ur03DataBase2()
        {
            _dbConnStringBuilder = new NpgsqlConnectionStringBuilder();            // создать объект строки подключения к БД
            _dbConn = new NpgsqlConnection();                                      // создать объект соединения с БД
            _dbNotifyConn = new NpgsqlConnection();                                // создать объект соединения с БД

            // The buffer is exactly one marshalled frame in size; all frame parsing depends on
            // this length.
            _gpsDataBuf = new byte[Marshal.SizeOf(typeof(gps_data_frame))];        // создать буфер данных, считываемых из БД
            _notifyEvent = new AutoResetEvent(false);                              // создать сигнальный объект

            // включить оповещения посредством уведомлений и запустить поток оповещений
            _notifyEnabled = true;
            // The parameterless constructor always enables notifications, so the check is always
            // true here.
            if (_notifyEnabled)
                StartNotifyThread();
        }

        public Ur03DataBase2(bool notifyOn)
        {
            _dbConnStringBuilder = new NpgsqlConnectionStringBuilder();            // создать объект строки подключения к БД
            _dbConn = new NpgsqlConnection();                                      // создать объект соединения с БД
            _dbNotifyConn = new NpgsqlConnection();                                // создать объект соединения с БД

            _gpsDataBuf = new byte[Marshal.SizeOf(typeof(gps_data_frame))];        // создать буфер данных, считываемых из БД
            _notifyEvent = new AutoResetEvent(false);                              // создать сигнальный объект

            // включить, если необходимо, оповещения посредством уведомлений и запустить поток оповещений
            _notifyEnabled = notifyOn;
            if (_notifyEnabled)
                StartNotifyThread();
        }

        /// <summary>
        /// Aborts the notification thread before closing the connections so it cannot raise the
        /// event against a closing connection.
        /// </summary>
        public void Dispose()
        {
            // если поток оповещений запущен - прервать его
            if (_notifyThread != null && _notifyThread.IsAlive)
                _notifyThread.Abort();

            // закрыть соединения с базой
            Disconnect();
        }

        private void StartNotifyThread()
        {
            // создать и запустить в фоновом режиме поток оповещений
            _notifyThread = new Thread(this.NotifyThread);
            // Marked as background so that the endless loop does not keep the process alive on
            // exit.
            _notifyThread.IsBackground = true;
            _notifyThread.Start();
        }

        /// <summary>
        /// Only signals the event; the handler runs on the notification connection's thread and
        /// must not touch the main connection.
        /// </summary>
        private void OnNotification(object sender, NpgsqlNotificationEventArgs e)
        {
            // отправить сигнал в поток оповещений
            _notifyEvent.Set();
        }

        /// <summary>
        /// Runs for the life of the process as a background thread; an auto-reset event merges
        /// bursts of notifications into one event, and the sleep afterwards caps the event rate to
        /// one per configured interval.
        /// </summary>
        private void NotifyThread()
        {
            // бесконечный цикл
            while (true)
            {
                // ждать получения сигнала
                _notifyEvent.WaitOne();

                // если установлен обработчик события и соединение с БД установлено
                if (DbCallbackEvent != null && IsConnected())
                    // инициировать событие
                    DbCallbackEvent(null, string.Empty);

                // передачу извещений осуществлять не чаще, чем это определено в настройках
                Thread.Sleep(OptForm.Settings.PelmeniaDeviceListUpdateTimeoutSec * 1000);
            }
        }

        /// <summary>
        /// Ends when Disconnect closes the notification connection.
        /// </summary>
        private void WaitNotifications()
        {
            try
            {
                while (true)
                    _dbNotifyConn.Wait();
            }
            catch (Exception)
            {
            }
        }

        public void SetAuthData(string host, int port, string userName, string password)
        {
            // задать параметры соединения с БД
            _dbConnStringBuilder.Host = host;
            _dbConnStringBuilder.Port = port;
            _dbConnStringBuilder.Username = userName;
            _dbConnStringBuilder.Password = password;
        }

        public void AutoConnect()
        {
            // задать параметры подключения к БД из настроек и подключиться
            SetAuthData(OptForm.Settings.DbServer, OptForm.Settings.DbPort,
                OptForm.Settings.DbUser, OptForm.Settings.DbPassword);
            Connect();
        }

        public void Connect()
        {
            // задать параметры соединения с БД
            _dbConnStringBuilder.Database = _dbName;
            // Pooling is off so that closing really ends the session; the notification connection
            // relies on its own live session to keep its listen subscription.
            _dbConnStringBuilder.Pooling = false;

            // установить соединение с БД
            _dbConn.ConnectionString = _dbConnStringBuilder.ConnectionString;

            // если нотификации включены - создать соединение для нотификаций
            if (_notifyEnabled)
            {
                _dbNotifyConn.ConnectionString = _dbConnStringBuilder.ConnectionString;
                // Each call to Connect adds the handler again, so repeated connects raise several
                // signals per server notification; the auto-reset event folds them into one
                // wakeup.
                _dbNotifyConn.Notification += this.OnNotification;
            }

            // подключиться к базе
            try
            {
                _dbConn.Open();
                if (_notifyEnabled)
                    _dbNotifyConn.Open();
            }
            catch (Exception exception)
            {
                // Every failure while opening either connection is rewrapped with its message so
                // callers handle one exception type; if the main connection opened but the
                // notification one failed, the main one stays open.
                throw new CommonDbException(exception.Message, exception);
            }

            // если нотификации включены - подписаться на нотификации из БД
            if (_notifyEnabled)
            {
                // получить символьное представление md5-хэша имени пользователя БД для нотификаций
                var md5 = Util.md5(OptForm.Settings.DbUser, Encoding.UTF8).ToUpper();

                // создать и выполнить sql-команду для подписки на нотификации (с именем N)
                using (var command = new NpgsqlCommand(string.Format("listen N{0};", md5), _dbNotifyConn))
                    command.ExecuteNonQuery();

                // Npgsql raises Notification only while a thread waits on the idle connection
                new Thread(WaitNotifications) { IsBackground = true }.Start();
            }
        }

        public void Disconnect()
        {
            // если нотификации включены - закрыть соединение с БД для нотификаций
            if (_notifyEnabled)
                _dbNotifyConn.Close();

            // закрыть соединение с БД
            _dbConn.Close();
        }

        /// <summary>
        /// Any state other than closed or broken, including connecting or executing, is reported as
        /// connected.
        /// </summary>
        public bool IsConnected()
        {
            // вернуть результат проверки состояния соединения с БД
            return !(_dbConn.State == System.Data.ConnectionState.Broken ||
                _dbConn.State == System.Data.ConnectionState.Closed);
        }

        /// <summary>
        /// Server errors are swallowed and reported as offline, unlike the other queries, which let
        /// NpgsqlException reach the caller.
        /// </summary>
        public bool IsSubsystemOnline()
        {
            try
            {
                // создать команду для выполнения запроса состояния подсистемы
                using (var command = new NpgsqlCommand("select is_gpsd_online();", _dbConn))
                {
                    // выполнить запрос, получить ответ
                    var result = command.ExecuteScalar();

                    // в случае успешной обработки запроса
                    if (result is bool)
                        // вернуть результат разбора ответа сервера
                        return (bool)result;
                }
            }
            catch (NpgsqlException)
            { }

            // из-за ошибок или при неучне ответа вернуть состояние "недоступность подсистемы"
            return false;
        }

        public bool IsDeviceExist(IMEI imei)
        {
            // создать команду для выполнения запроса наличия устройства, создать и добавить необходимые параметры
            using (var command = new NpgsqlCommand("select user_device_exist(:imei);", _dbConn))
            {
                command.Parameters.Add("imei", NpgsqlDbType.Varchar).Value = imei.ToString();

                // выполнить запрос, получить ответ
                var result = command.ExecuteScalar();

                // в случае успешной обработки запроса
                if (result is bool)
                    // вернуть результат разбора ответа сервера
                    return (bool)result;
            }

            // в случае ошибок вернуть отсутствие устройства в списке
            return false;
        }

        public string GetDeviceDesc(IMEI imei)
        {
            // создать команду для выполнения запроса имени устройства
            using (var command = new NpgsqlCommand("select user_get_device_desc(:imei);", _dbConn))
            {
                // создать и добавить необходимые параметры
                command.Parameters.Add("imei", NpgsqlDbType.Varchar).Value = imei.ToString();

                // выполнить запрос, получить ответ
                var result = command.ExecuteScalar();

                // в случае успешной обработки запроса
                if (result is string)
                    // вернуть результат разбора ответа сервера
                    return (string)result;
            }

            // в случае ошибок вернуть отсутствие имени
            return null;
        }

        public void SetDeviceName(IMEI imei, string name)
        {
            // проверить корректность имени и, при необходимости, скорректировать
            if (string.IsNullOrEmpty(name))
                name = string.Empty;

            // создать команду для выполнения запроса установки имени устройства
            using (var command = new NpgsqlCommand("select user_set_device_name(:imei, :dev_name);", _dbConn))
            {
                // создать и добавить необходимые параметры
                command.Parameters.Add("imei", NpgsqlDbType.Varchar).Value = imei.ToString();
                command.Parameters.Add("dev_name", NpgsqlDbType.Text).Value = name;

                // выполнить запрос, не получая ответ
                command.ExecuteNonQuery();
            }
        }

        public void SetDeviceDesc(IMEI imei, string desc)
        {
            // проверить корректность описания и, при необходимости, скорректировать
            if (string.IsNullOrEmpty(desc))
                desc = string.Empty;

            // создать команду для выполнения запроса установки описания устройства
            using (var command = new NpgsqlCommand("select user_set_device_desc(:imei, :dev_desc);", _dbConn))
            {
                // создать и добавить необходимые параметры
                command.Parameters.Add("imei", NpgsqlDbType.Varchar).Value = imei.ToString();
                command.Parameters.Add("dev_desc", NpgsqlDbType.Text).Value = desc;

                // выполнить запрос, не получая ответ
                command.ExecuteNonQuery();
            }
        }

        public void DeleteDevice(IMEI imei)
        {
            // создать команду для выполнения запроса удаления устройства
            using (var command = new NpgsqlCommand("select user_delete_device(:imei);", _dbConn))
            {
                // создать и добавить необходимые параметры
                command.Parameters.Add("imei", NpgsqlDbType.Varchar).Value = imei.ToString();

                // выполнить запрос, не получая ответ
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Rows with a null or unparsable IMEI are skipped silently; a bad config string leaves
        /// both config fields unset while the rest of the device is still filled in.
        /// </summary>
        public List<Ur03Device> GetDeviceList()
        {
            // создать объект списка устройств
            var deviceList = new List<Ur03Device>();

            // создать команду для выполнения запроса списка устройств
            using (var command = new NpgsqlCommand("select * from user_device_list;", _dbConn))
            {
                // выполнить запрос, получая неограниченное число ответов
                using (var reader = command.ExecuteReader())
                    while (reader.Read())
                        if (!reader.IsDBNull(0))
                        {
                            // создать объект устройства
                            var device = new Ur03Device();

                            // разобрать информацию из ответа сервера
                            try
                            {
                                // An IMEI that fails to parse throws ArgumentException, and
                                // continue moves to the next row without adding a device.
                                device.Imei = new IMEI(reader.GetString(0));
                            }
                            catch (ArgumentException)
                            {
                                continue;
                            }

                            // если в результате разбора не было ошибок
                            if (device.Imei != null)
                            {
                                device.Reinit = (reader.GetInt32(1) != 0);
                                device.Online = (reader.GetInt32(2) != 0);
                                // The text columns are read without a null check, so a null in any
                                // of them throws out of the whole list.
                                device.AuthWarningText = reader.GetString(3);
                                try
                                {
                                    device.UsrConfig = new Ur03DeviceConfig(reader.GetString(4));
                                    // If the user config parses but this one throws, UsrConfig
                                    // stays set and DevConfig stays at its default.
                                    device.DevConfig = new Ur03DeviceConfig(reader.GetString(5));
                                }
                                catch (ArgumentException)
                                { }
                                device.Name = reader.GetString(6);
                                device.FwVersion = reader.GetString(7);

                                // если на устройстве время установлено корректно
                                if (!reader.IsDBNull(8))
                                    // получить время его последнего выхода на связь
                                    device.LastOnlineTimeUTC = reader.GetDateTime(8);

                                // добавить считанное устройство в список
                                deviceList.Add(device);
                            }
                        }
            }

            // вернуть список устройств
            return deviceList;
        }

        public List<gps_data_frame> GetGPSData(IMEI imei,
            DateTime beginTimeLoc, DateTime endTimeLoc, ref uint incorrectPoints)
        {
            // обнулить число точек с некорректным временем
            incorrectPoints = 0;

            // получить границы запрашиваемого интервала в ОРМА-формате
            var beginTimeUTC_PELMENIA = ur_time.UTCDateTimeToURTime(beginTimeLoc.ToUniversalTime());
            var endTimeUTC_PELMENIA = ur_time.UTCDateTimeToURTime(endTimeLoc.ToUniversalTime());
            // Both bounds are raised to the lowest valid device time, so a range lying wholly
            // before it becomes a zero-width request at that minimum.
            if (beginTimeUTC_PELMENIA < ur_time.MIN_UR_CORRECT_TIME)
                beginTimeUTC_PELMENIA = ur_time.MIN_UR_CORRECT_TIME;
            if (endTimeUTC_PELMENIA < ur_time.MIN_UR_CORRECT_TIME)
                endTimeUTC_PELMENIA = ur_time.MIN_UR_CORRECT_TIME;

            // создать объект списка GPS-точек
            var pointList = new List<gps_data_frame>();

            // создать команду для выполнения запроса списка GPS-точек
            using (var command = new NpgsqlCommand("select user_get_gps_data(:imei, :begin_time, :end_time);", _dbConn))
            {
                // создать и добавить необходимые параметры
                command.Parameters.Add("imei", NpgsqlDbType.Varchar).Value = imei.ToString();
                // The device time values are widened to long because the server function takes
                // bigint parameters.
                command.Parameters.Add("begin_time", NpgsqlDbType.Bigint).Value = (long)beginTimeUTC_PELMENIA;
                command.Parameters.Add("end_time", NpgsqlDbType.Bigint).Value = (long)endTimeUTC_PELMENIA;

                // выполнить запрос, получая неограниченное число ответов
                using (var reader = command.ExecuteReader())
                {
                    // временная метка последней дополнительной точки
                    uint prevAdditTimeStampPELMENIA = 0;

                    // A single row can hold several frames packed back to back; each row is sliced
                    // into frame-sized chunks of the shared buffer, and leftover bytes beyond the
                    // last whole frame are dropped.
                    while (reader.Read())
                        if (!reader.IsDBNull(0))
                        {
                            // получить длину бинарных данных
                            var length = (int)reader.GetBytes(0, 0, null, 0, 0);

                            // если размер блока меньше размера одного фрейма - ошибка
                            if (length < _gpsDataBuf.Length)
                                // вернуть неполную коллекцию точек
                                return pointList;

                            // округлить размер данных до целого числа фреймов
                            length = length / _gpsDataBuf.Length * _gpsDataBuf.Length;

                            var idx = 0;
                            do
                            {
                                // получить блок бинарных данных и разобрать найденные в нем данные фреймов
                                idx += (int)reader.GetBytes(0, idx, _gpsDataBuf, 0, _gpsDataBuf.Length);
                                // The buffer is shared by every call on this instance, so the
                                // frame must be converted before the next read overwrites it;
                                // concurrent calls on one instance would mix frames.
                                var pnt = (gps_data_frame)RawSerialize.RawToStruct(_gpsDataBuf, typeof(gps_data_frame));

                                // если время точки корректно
                                if (pnt.is_time_correct())
                                {
                                    // получить данные о времени для точки
                                    var curTimeStampPELMENIA = pnt.utc_time_stamp;

                                    // если время точки меньше времени предыдущей - увеличить счетчик некорректных точек
                                    if (curTimeStampPELMENIA <= prevAdditTimeStampPELMENIA)
                                        incorrectPoints++;

                                    // сохранить время точки для сравнительного анализа
                                    prevAdditTimeStampPELMENIA = curTimeStampPELMENIA;
                                }

                                // добавить точку в коллекцию
                                pointList.Add(pnt);
                            } while (idx < length);
                        }

                    // из-за возможного переполнения времени устройства искать в конце граничное время
                    if (pointList.Count >= 10)
                        for (var idx = pointList.Count - 10; idx < pointList.Count; idx++)
                            if (pointList[idx].utc_time_stamp > endTimeUTC_PELMENIA)
                            {
                                // точки за границей времени считать бракованными и исключить из коллекции
                                pointList.RemoveRange(idx, pointList.Count - idx);
                                // Leaves after the first hit, since the cut already removed every
                                // later index and the loop bound has changed.
                                break;
                            }
                }
            }

            // возвратить список GPS-данных
            return pointList;
        }

        /// <summary>
        /// Any non-float result, including a null from the server, is reported as zero.
        /// </summary>
        public float GetFuelConsumption(IMEI imei)
        {
            // создать команду для выполнения запроса расхода топлива устройства
            using (var command = new NpgsqlCommand("select user_get_fuel_consumption(:imei);", _dbConn))
            {
                // создать и добавить необходимые параметры
                command.Parameters.Add("imei", NpgsqlDbType.Varchar).Value = imei.ToString();

                // выполнить запрос, получить ответ
                var result = command.ExecuteScalar();

                // в случае успешной обработки запроса
                if (result is float)
                    // вернуть результат разбора ответа сервера
                    return (float)result;
            }

            // в случае ошибок вернуть нулевое значение
            return 0;
        }

        public void SetFuelConsumption(IMEI imei, float fuelOn100Km)
        {
            // создать команду для выполнения запроса установки расхода топлива устройства
            using (var command = new NpgsqlCommand("select user_set_fuel_consumption(:imei, :fuel_on_100km);", _dbConn))
            {
                // создать и добавить необходимые параметры
                command.Parameters.Add("imei", NpgsqlDbType.Varchar).Value = imei.ToString();
                command.Parameters.Add("fuel_on_100km", NpgsqlDbType.Real).Value = fuelOn100Km;

                // выполнить запрос, не получая ответ
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Returns null both when the server gives no string and when the string fails to parse.
        /// </summary>
        public Ur03DeviceConfig GetDeviceConfig(IMEI imei)
        {
            // строка с конфигурацией устройства
            var configStr = default(string);

            // создать объект конфигурации
            var devConfig = default(Ur03DeviceConfig);

            // создать команду для выполнения запроса установки конфигурации устройства
            using (var command = new NpgsqlCommand("select user_get_device_config(:imei);", _dbConn))
            {
                // создать и добавить необходимые параметры
                command.Parameters.Add("imei", NpgsqlDbType.Varchar).Value = imei.ToString();

                // выполнить запрос, получить ответ
                var result = command.ExecuteScalar();

                // в случае успешной обработки запроса
                if (result is string)
                    // разобрать строку с текстом конфигурации устройства
                    configStr = (string)result;
                else
                    // вернуть отсутствие конфигурации устройства
                    return devConfig;
            }

            // создать объект конфигурации устройства
            try
            {
                devConfig = new Ur03DeviceConfig(configStr);
            }
            catch (ArgumentException)
            { }

            // вернуть объект конфигурации устройства
            return devConfig;
        }

        public void SetDeviceConfig(IMEI imei, Ur03DeviceConfig deviceConfig)
        {
            // создать команду для выполнения запроса установки конфигурации устройства
            using (var command = new NpgsqlCommand("select user_set_device_config(:imei, :usr_config);", _dbConn))
            {
                // создать и добавить необходимые параметры
                command.Parameters.Add("imei", NpgsqlDbType.Varchar).Value = imei.ToString();
                // The config is sent as its string form; a null deviceConfig throws here before
                // anything is sent.
                command.Parameters.Add("usr_config", NpgsqlDbType.Text).Value = deviceConfig.ToString();

                // выполнить запрос, не получая ответ
                command.ExecuteNonQuery();
            }
        }

        public void ReinitDevice(IMEI imei)
        {
            // создать команду для выполнения запроса установки флага перезапуска устройства
            using (var command = new NpgsqlCommand("select user_reinit_device(:imei);", _dbConn))
            {
                // создать и добавить необходимые параметры
                command.Parameters.Add("imei", NpgsqlDbType.Varchar).Value = imei.ToString();

                // выполнить запрос, не получая ответ
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Asks the server for one record, but that field can hold several frames; the last visible
        /// frame in it wins, and null comes back when there is none or the field is too short.
        /// </summary>
        public gps_data_frame GetLastVisiblePoint(IMEI imei)
        {
            // поинт по умолчанию
            gps_data_frame resultPnt = null;

            // создать команду для выполнения запроса последних видимых GPS-точек
            using (var command = new NpgsqlCommand("select user_get_last_visible_gps_records(:imei, 1);", _dbConn))
            {
                // создать и добавить необходимые параметры
                command.Parameters.Add("imei", NpgsqlDbType.Varchar).Value = imei.ToString();

                // выполнить запрос, получая неограниченное число ответов
                using (var reader = command.ExecuteReader())
                    if (reader.HasRows && reader.Read())
                        if (!reader.IsDBNull(0))
                        {
                            // получить длину бинарных данных
                            var length = (int)reader.GetBytes(0, 0, null, 0, 0);

                            // если размер блока меньше размера одного фрейма - ошибка
                            if (length < _gpsDataBuf.Length)
                                // вернуть точку по умолчанию и выйти
                                return resultPnt;

                            // округлить размер данных до целого числа фреймов
                            length = length / _gpsDataBuf.Length * _gpsDataBuf.Length;

                            var idx = 0;
                            do
                            {
                                // получить блок бинарных данных и разобрать найденные в нем данные фреймов
                                idx += (int)reader.GetBytes(0, idx, _gpsDataBuf, 0, _gpsDataBuf.Length);
                                var pnt = (gps_data_frame)RawSerialize.RawToStruct(_gpsDataBuf, typeof(gps_data_frame));

                                // если точка видима - запомнить ее (результатом станет последняя видимая)
                                if (pnt.is_visible_point())
                                    resultPnt = pnt;
                            } while (idx < length);
                        }
            }

            // возвращаем нужную точку
            return resultPnt;
        }

        /// <summary>
        /// Same layout as the user list but with a description column at index 7, which shifts
        /// firmware version and last online time one column further.
        /// </summary>
        public List<Ur03Device> dbMgrGetDeviceList()
        {
            // создать объект списка устройств
            var deviceList = new List<Ur03Device>();

            // создать команду для выполнения запроса списка устройств
            using (var command = new NpgsqlCommand("select * from db_mgr_device_list;", _dbConn))
            {
                // выполнить запрос, получая неограниченное число ответов
                using (var reader = command.ExecuteReader())
                    while (reader.Read())
                        if (!reader.IsDBNull(0))
                        {
                            // создать объект устройства
                            var device = new Ur03Device();

                            // разобрать информацию из ответа сервера
                            try
                            {
                                device.Imei = new IMEI(reader.GetString(0));
                            }
                            catch (ArgumentException)
                            {
                                continue;
                            }

                            // если в результате разбора не было ошибок
                            if (device.Imei != null)
                            {
                                device.Reinit = (reader.GetInt32(1) != 0);
                                device.Online = (reader.GetInt32(2) != 0);
                                device.AuthWarningText = reader.GetString(3);
                                try
                                {
                                    device.UsrConfig = new Ur03DeviceConfig(reader.GetString(4));
                                    device.DevConfig = new Ur03DeviceConfig(reader.GetString(5));
                                }
                                catch (ArgumentException)
                                { }
                                device.Name = reader.GetString(6);
                                device.Desc = reader.GetString(7);
                                device.FwVersion = reader.GetString(8);

                                // если на устройстве время установлено корректно
                                if (!reader.IsDBNull(9))
                                    // получить время его последнего выхода на связь
                                    device.LastOnlineTimeUTC = reader.GetDateTime(9);

                                // добавить считанное устройство в список
                                deviceList.Add(device);
                            }
                        }
            }

            // вернуть список устройств
            return deviceList;
        }

        public List<string> dbMgrGetUserList()
        {
            // создать объект списка пользователей
            var userList = new List<string>();

            // создать команду для выполнения запроса списка пользователей
            using (var command = new NpgsqlCommand("select * from db_mgr_user_list;", _dbConn))
            {
                // выполнить запрос, получая неограниченное число ответов
                using (var reader = command.ExecuteReader())
                    while (reader.Read())
                        if (!reader.IsDBNull(0))
                            // добавить считанную строку в список
                            userList.Add(reader.GetString(0));
            }

            // вернуть список пользователей
            return userList;
        }

        public void dbMgrCreateUser(string userName, string userPassword, int connLimit)
        {
            // создать команду для выполнения запроса создания пользователя
            using (var command = new NpgsqlCommand("select db_mgr_create_user(:user_name, :user_password, :conn_limit);", _dbConn))
            {
                // создать и добавить необходимые параметры
                command.Parameters.Add("user_name", NpgsqlDbType.Name).Value = userName;
                command.Parameters.Add("user_password", NpgsqlDbType.Text).Value = userPassword;
                command.Parameters.Add("conn_limit", NpgsqlDbType.Integer).Value = connLimit;

                // выполнить запрос, не получая ответ
                command.ExecuteNonQuery();
            }
        }

        public void dbMgrDeleteUser(string userName)
        {
            // создать команду для выполнения запроса удаления пользователя
            using (var command = new NpgsqlCommand("select db_mgr_delete_user(:user_name);", _dbConn))
            {
                // создать и добавить необходимые параметры
                command.Parameters.Add("user_name", NpgsqlDbType.Name).Value = userName;

                // выполнить запрос, не получая ответ
                command.ExecuteNonQuery();
            }
        }

        public List<Ur03Device> dbMgrGetUserDeviceList(string userName)
        {
            // создать объект списка устройств
            var deviceList = new List<Ur03Device>();

            // создать команду для выполнения запроса списка устройств
            using (var command = new NpgsqlCommand("select * from db_mgr_get_user_device_list(:user_name);", _dbConn))
            {
                // создать и добавить необходимые параметры
                command.Parameters.Add("user_name", NpgsqlDbType.Name).Value = userName;

                // выполнить запрос, получая неограниченное число ответов
                using (var reader = command.ExecuteReader())
                    while (reader.Read())
                        if (!reader.IsDBNull(0))
                        {
                            // создать объект устройства
                            var device = new Ur03Device();

                            // разобрать информацию из ответа сервера
                            try
                            {
                                device.Imei = new IMEI(reader.GetString(0));
                            }
                            catch (ArgumentException)
                            {
                                continue;
                            }

                            // если в результате разбора не было ошибок
                            if (device.Imei != null)
                            {
                                device.Reinit = (reader.GetInt32(1) != 0);
                                device.Online = (reader.GetInt32(2) != 0);
                                device.AuthWarningText = reader.GetString(3);
                                try
                                {
                                    device.UsrConfig = new Ur03DeviceConfig(reader.GetString(4));
                                    device.DevConfig = new Ur03DeviceConfig(reader.GetString(5));
                                }
                                catch (ArgumentException)
                                { }
                                device.Name = reader.GetString(6);
                                device.Desc = reader.GetString(7);
                                device.FwVersion = reader.GetString(8);

                                // если на устройстве время установлено корректно
                                if (!reader.IsDBNull(9))
                                    // получить время его последнего выхода на связь
                                    device.LastOnlineTimeUTC = reader.GetDateTime(9);

                                // добавить считанное устройство в список
                                deviceList.Add(device);
                            }
                        }
            }

            // вернуть список устройств
            return deviceList;
        }

        public void dbMgrAddDeviceToUser(string userName, IMEI imei)
        {
            // создать команду для выполнения запроса добавления устройства пользователю
            using (var command = new NpgsqlCommand("select db_mgr_add_device_to_user(:user_name, :imei);", _dbConn))
            {
                // создать и добавить необходимые параметры
                command.Parameters.Add("user_name", NpgsqlDbType.Name).Value = userName;
                command.Parameters.Add("imei", NpgsqlDbType.Varchar).Value = imei.ToString();

                // выполнить запрос, не получая ответ
                command.ExecuteNonQuery();
            }
        }

        public void dbMgrDeleteDeviceFromUser(string userName, IMEI imei)
        {
            // создать команду для выполнения запроса удаления устройства от пользователя
            using (var command = new NpgsqlCommand("select db_mgr_delete_device_from_user(:user_name, :imei);", _dbConn))
            {
                // создать и добавить необходимые параметры
                command.Parameters.Add("user_name", NpgsqlDbType.Name).Value = userName;
                command.Parameters.Add("imei", NpgsqlDbType.Varchar).Value = imei.ToString();

                // выполнить запрос, не получая ответ
                command.ExecuteNonQuery();
            }
        }

        public void dbMgrSetUserPassword(string userName, string newUserPassword)
        {
            // создать команду для выполнения запроса установки пароля пользователя
            using (var command = new NpgsqlCommand("select db_mgr_set_user_password(:user_name, :new_user_password);", _dbConn))
            {
                // создать и добавить необходимые параметры
                command.Parameters.Add("user_name", NpgsqlDbType.Name).Value = userName;
                command.Parameters.Add("new_user_password", NpgsqlDbType.Text).Value = newUserPassword;

                // выполнить запрос, не получая ответ
                command.ExecuteNonQuery();
            }
        }

        public int dbMgrGetUserConnLimit(string userName)
        {
            // создать команду для выполнения запроса ограничения кол-ва соединений пользователя
            using (var command = new NpgsqlCommand("select db_mgr_get_user_conn_limit(:user_name);", _dbConn))
            {
                // создать и добавить необходимые параметры
                command.Parameters.Add("user_name", NpgsqlDbType.Name).Value = userName;

                // выполнить запрос, получить ответ
                var result = command.ExecuteScalar();
                // Minus one marks a missing or non-integer result, so it cannot be mixed up with a
                // real limit.
                return (result is int) ? (int)result : -1;
            }
        }

        public void dbMgrSetUserConnLimit(string userName, int newConnLimit)
        {
            // создать команду для выполнения запроса установки ограничения кол-ва соединений пользователя
            using (var command = new NpgsqlCommand("select db_mgr_set_user_conn_limit(:user_name, :new_conn_limit);", _dbConn))
            {
                // создать и добавить необходимые параметры
                command.Parameters.Add("user_name", NpgsqlDbType.Name).Value = userName;
                command.Parameters.Add("new_conn_limit", NpgsqlDbType.Integer).Value = newConnLimit;

                // выполнить запрос, не получая ответ
                command.ExecuteNonQuery();
            }
        }

        public bool dbMgrGetAdminPri(string userName)
        {
            // создать команду для выполнения запроса прав администратора пользователя
            using (var command = new NpgsqlCommand("select db_mgr_get_admin_pri(:user_name);", _dbConn))
            {
                // создать и добавить необходимые параметры
                command.Parameters.Add("user_name", NpgsqlDbType.Name).Value = userName;

                // выполнить запрос, получить ответ
                var result = command.ExecuteScalar();
                // A missing or non-boolean result counts as having no admin rights.
                return (result is bool) ? (bool)result : false;
            }
        }

        public void dbMgrSetAdminPri(string userName, bool adminPri)
        {
            // создать команду для выполнения запроса установки прав администратора пользователя
            using (var command = new NpgsqlCommand("select db_mgr_set_admin_pri(:user_name, :adm_pri);", _dbConn))
            {
                // создать и добавить необходимые параметры
                command.Parameters.Add("user_name", NpgsqlDbType.Name).Value = userName;
                command.Parameters.Add("adm_pri", NpgsqlDbType.Boolean).Value = adminPri;

                // выполнить запрос, не получая ответ
                command.ExecuteNonQuery();
            }
        }
    }
}
