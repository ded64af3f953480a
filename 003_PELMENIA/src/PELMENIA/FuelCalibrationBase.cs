using System;
using System.Collections.Generic;
using System.Drawing;
using System.Data;
using Npgsql;

namespace PELMENIA
{
    /// база калибровок датчиков уровня топлива
    internal abstract class FuelCalibrationBase : IFuelCalibration
    {
        // имя таблицы БД откалиброванных датчиков уровня топлива
        protected const string _dbTable = "fuel_level_calibration";     
        // количество единиц аппаратного датчика на шаг таблиц
        private const int _alignHardwareUnits = 16;                      

        // параметры соединения с БД
        protected string _dbName;                                       
        // параметры сплайн-интерполяции
        protected int _steps;
        protected float _tension;

        protected NpgsqlConnectionStringBuilder _dbConnStringBuilder = new NpgsqlConnectionStringBuilder();
        protected NpgsqlConnection _dbConn = new NpgsqlConnection();

        // кэш калибровок датчиков уровня топлива ur02
        protected Dictionary<int, List<Point>> _ur02Cache = new Dictionary<int, List<Point>>();          
        // кэш калибровок датчиков уровня топлива ur03
        protected Dictionary<IMEI, List<Point>> _ur03Cache = new Dictionary<IMEI, List<Point>>();        

        /// конструктор
        public FuelCalibrationBase(int steps, float tension)
        { 
            _steps = steps;
            _tension = tension;
        }

        /// интерполяция точек всех калибровок датчиков 
        protected void InterpolationAllPoints()
        {
            // The loop iterates over a copy because assigning to _ur02Cache while enumerating it
            // would throw; the same holds for the ur03 copy below.
            Dictionary<int, List<Point>> tempUr02Cache = new Dictionary<int, List<Point>>(_ur02Cache);
            foreach (var item in tempUr02Cache)
                _ur02Cache[item.Key] = Interpolation(item.Value);

            Dictionary<IMEI, List<Point>> tempUr03Cache = new Dictionary<IMEI, List<Point>>(_ur03Cache);
            foreach (var item in tempUr03Cache)
                _ur03Cache[item.Key] = Interpolation(item.Value);
        }

        /// интерполяция точек заданной калибровки датчика
        protected List<Point> Interpolation(List<Point> points)
        {
            // Capacity is only a hint; the spline output length depends on GeneratePoints. With 10
            // points and 8 steps the list starts at 80 slots.
            List<Point> newPoints = new List<Point>(points.Count * _steps);//создание нового массива точек калибровки

            //интерполяция точек в массив интерполяции
            global::Interpolation.CardinalSpline.GeneratePoints(newPoints, points, _steps, _tension);

            return newPoints;
        }

        /// автоматическое соединение с БД
        public bool AutoConnect()
        {
            // An open connection is reused as is, so settings changed later take effect only after
            // Disconnect.
            if (IsConnected())
                return true;

            _dbConnStringBuilder.Host = OptForm.Settings.DbServer;
            _dbConnStringBuilder.Port = OptForm.Settings.DbPort;
            _dbConnStringBuilder.UserName = OptForm.Settings.DbUser;
            _dbConnStringBuilder.Password = OptForm.Settings.DbPassword;
            _dbConnStringBuilder.Database = _dbName;
            // Pooling is off, so Close really ends the session instead of returning it to a pool.
            _dbConnStringBuilder.Pooling = false;
            _dbConnStringBuilder.SyncNotification = false;

            _dbConn.ConnectionString = _dbConnStringBuilder.ConnectionString;
            try
            {
                _dbConn.Open();
                // The caches are filled only here, after a successful open; a failure in table
                // selection or loading closes the connection and reports false.
                if (IsConnected()) ChooseOrCreateTable();
            }
            catch
            {
                _dbConn.Close();
                return false;
            }

            return true;
        }

        /// закрытие соединения с БД
        public void Disconnect()
        {
            _dbConn.Close();
        }

        /// проверка установки соединения с БД
        public bool IsConnected()
        {
            // Connecting, Executing and Fetching states also count as connected, not just Open.
            return _dbConn.State != ConnectionState.Broken
                && _dbConn.State != ConnectionState.Closed;
        }

        /// получение калибровки ur02
        public abstract List<Point> GetCalData(int id);

        /// получение калибровки ur03
        public abstract List<Point> GetCalData(IMEI imei);

        /// получение калибровочных точек из БД
        protected virtual List<Point> GetDataPoints(string sql)
        {
            NpgsqlCommand cmd = new NpgsqlCommand(sql, _dbConn);

            // обработка полученной выборки точек калибровки
            List<Point> points = new List<Point>();
            // Columns are read by position: 0 is the hardware unit, 1 is litres, so the query must
            // select them in that order.
            using (NpgsqlDataReader dr = cmd.ExecuteReader())
            {
                while (dr.Read())
                {
                    int hw_unit = dr.GetInt32(0);
                    int value = dr.GetInt32(1);

                    points.Add(new Point(hw_unit, value));
                }
            }

            return points;
        }

        /// добавление калибровки ur02
        public abstract void SetCalData(int id, List<Point> points);

        /// добавление калибровки ur03
        public virtual void SetCalData(IMEI imei, List<Point> points)
        {
            // A spline and the linear lookup both need at least two points.
            if (points.Count < 2)
                throw new Exception(Language.Translate("NoPoints"));

            if (_ur03Cache.ContainsKey(imei))
                _ur03Cache[imei] = Interpolation(points);
            else
                _ur03Cache.Add(imei, Interpolation(points));
            

            // The cache is updated before the database write, so if the command fails the cache
            // holds data the table does not.
            string sql = GetQueryForUpdateDataImei(points, imei);

            NpgsqlCommand cmd = new NpgsqlCommand(sql, _dbConn);
            cmd.ExecuteNonQuery();
        }

        /// получение строки запроса для обновления калибровки ur03
        protected abstract string GetQueryForUpdateDataImei(List<Point> points, IMEI imei);

        /// выбор таблицы калибровки из БД
        protected abstract void ChooseOrCreateTable();

        /// конвертация единиц аппаратного датчика id в литры
        public abstract int ConvertValue(int id, int hw_unit);

        /// конвертация единиц аппаратного датчика imei в литры
        public abstract int ConvertValue(IMEI imei, int hw_unit);

        /// вычисление топлива в литрах по единицам датчика
        protected virtual int CalculateFuel(List<Point> points, int hw_unit)
        {
            // Points are assumed sorted by X. A reading below the first point leaves A at (0,0); a
            // reading above the last leaves B at (0,0), and the formula then uses those zero
            // points.
            Point A, B;
            A = new Point();
            B = new Point();
          		
		    foreach (var item in points)
			    if(item.X == hw_unit)
				    //already known point
				    return item.Y;
			    else if(item.X > hw_unit) 
			    {
				    B = item;
				    break;
			    }
			    else
				    A = item;
    		
            //calculate distance to A&B points
		    return ((int)(B.Y - (((float)(B.X - hw_unit) / (B.X - A.X)) * (B.Y - A.Y))));
        }

        #region реализация интерфейса IFuelCalibration
        // проверка существования калибровки id
        public virtual bool IsCalDataExist(int id)
        {
            return _ur02Cache.ContainsKey(id);
        }

        // проверка существования калибровки imei
        public virtual bool IsCalDataExist(IMEI imei)
        {
            return _ur03Cache.ContainsKey(imei);
        }
        #endregion

        #region вспомогательные функции
        /// преобразование единиц аппаратного датчика sensor в hardware unit(единицы записываемые в пакеты)
        static public int HwSensorToHwUr(int value)
        {
            // One sensor unit equals 16 hardware units, so 5 becomes 80.
            return value * _alignHardwareUnits;
        }

        /// преобразование hardware unit в единицы аппаратного датчика sensor
        static public int HwUrToHwSensor(int value)
        {
            // Integer division truncates, so 95 becomes 5 and the conversion is not reversible for
            // values not divisible by 16.
            return value / _alignHardwareUnits;
        }
        #endregion
    }
}
