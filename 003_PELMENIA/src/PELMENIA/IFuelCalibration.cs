using System.Collections.Generic;

namespace PELMENIA
{
    /// <summary>
    /// Maps raw fuel-sensor readings to tank volume in litres. Every operation has two forms, one
    /// for a numeric-ID device and one for an IMEI device, matching the two kinds of track.
    /// </summary>
    public interface IFuelCalibration
    {
        /// <summary>
        /// Подключиться к базе без явного задания параметров подключения
        /// </summary>
        /// <returns></returns>
        bool AutoConnect();

        /// <summary>
        /// Проверка подключения к БД
        /// </summary>
        /// <returns></returns>
        bool IsConnected();

        /// <summary>
        /// Отключение от БД
        /// </summary>
        void Disconnect();

        /// <summary>
        /// Получить данные калибровки
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        List<System.Drawing.Point> GetCalData(int id);

        /// <summary>
        /// Получить данные калибровки
        /// </summary>
        /// <param name="imei"></param>
        /// <returns></returns>
        List<System.Drawing.Point> GetCalData(IMEI imei);

        /// <summary>
        /// Установить данные калибровки
        /// </summary>
        /// <param name="id"></param>
        /// <param name="points"></param>
        void SetCalData(int id, List<System.Drawing.Point> points);

        /// <summary>
        /// Установить данные калибровки
        /// </summary>
        /// <param name="imei"></param>
        /// <param name="points"></param>
        void SetCalData(IMEI imei, List<System.Drawing.Point> points);

        /// <summary>
        /// Проверка на существование данных калибровки
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        bool IsCalDataExist(int id);

        /// <summary>
        /// Проверка на существование данных калибровки
        /// </summary>
        /// <param name="imei"></param>
        /// <returns></returns>
        bool IsCalDataExist(IMEI imei);

        /// <summary>
        /// Перевод сигнальных значений в объем топлива в баке (литры)
        /// </summary>
        /// <param name="id"></param>
        /// <param name="hw_unit"></param>
        /// <returns></returns>
        int ConvertValue(int id, int hw_unit);

        /// <summary>
        /// Перевод сигнальных значений в объем топлива в баке (литры)
        /// </summary>
        /// <param name="imei"></param>
        /// <param name="hw_unit"></param>
        /// <returns></returns>
        int ConvertValue(IMEI imei, int hw_unit);
        

    }
}
