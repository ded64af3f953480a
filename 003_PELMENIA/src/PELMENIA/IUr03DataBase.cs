using System;
using System.Collections.Generic;

namespace PELMENIA
{
    /// <summary>
    /// Интерфейс для работы с базой данных УР-03
    /// </summary>
    interface IUr03DataBase : IDisposable
    {
        /// <summary>
        /// Установка данных для подключения на сервер
        /// </summary>
        /// <param name="host">Хост</param>
        /// <param name="port">Порт</param>
        /// <param name="userName">Имя пользователя в базе</param>
        /// <param name="password">Пароль пользователя в базе</param>
        void SetAuthData(string host, int port, string userName, string password);

        /// <summary>
        /// (Пере-) инициализировать БД
        /// </summary>
        void AutoConnect();

        /// <summary>
        /// Соединиться с БД
        /// </summary>
        void Connect();

        /// <summary>
        /// Отключиться от БД
        /// </summary>
        void Disconnect();

        /// <summary>
        /// Проверка подключения к БД
        /// </summary>
        /// <returns></returns>
        bool IsConnected();

        /// <summary>
        /// Проверка подключения к ГНС
        /// </summary>
        /// <returns></returns>
        bool IsSubsystemOnline();

        /// <summary>
        /// Проверка наличия устройства в БД
        /// </summary>
        /// <param name="imei">IMEI устройства</param>
        /// <returns>Устройство в БД/нет</returns>
        bool IsDeviceExist(IMEI imei);

        /// <summary>
        /// Получение описания устройства
        /// </summary>
        /// <param name="imei">IMEI устройства</param>
        /// <returns>описание устройства</returns>
        string GetDeviceDesc(IMEI imei);

        /// <summary>
        /// Установка имени устройства
        /// </summary>
        /// <param name="imei">IMEI устройства</param>
        /// <param name="name">Имя устройства</param>
        void SetDeviceName(IMEI imei, string name);

        /// <summary>
        /// Установка описания устройства
        /// </summary>
        /// <param name="imei">IMEI устройства</param>
        /// <param name="desc">Описание устройства</param>
        void SetDeviceDesc(IMEI imei, string desc);

        /// <summary>
        /// Удаление устройства из базы для пространства (user_name) отображения треков
        /// </summary>
        /// <param name="imei">IMEI устройства для удаления</param>
        void DeleteDevice(IMEI imei);

        /// <summary>
        /// Получить пронумерованный список УР-03.
        /// </summary>
        /// <returns>список УР-03</returns>
        List<Ur03Device> GetDeviceList();

        /// <summary>
        /// Получить координаты и высоту с целого трека УР-03
        /// </summary>
        /// <param name="imei">IMEI УР-03</param>
        /// <param name="beginTimeLoc">Время начала отображения трека</param>
        /// <param name="endTimeLoc">Время окончания отображения трека</param>
        /// <returns>последовательность точек трека</returns>
        List<gps_data_frame> GetGPSData(IMEI imei, DateTime beginTimeLoc, DateTime endTimeLoc, ref uint incorrectPoints);

        /// <summary>
        /// Запрос расхода топлива
        /// </summary>
        /// <param name="imei">IMEI УР-03</param>
        /// <returns>расход топлива на 100 кило-метро-часов</returns>
        float GetFuelConsumption(IMEI imei);

        /// <summary>
        /// Установка расхода топлива
        /// </summary>
        /// <param name="imei">IMEI УР-03</param>
        /// <param name="fuelOn100Km">расход топлива на 100 кило-метро-часов</param>
        void SetFuelConsumption(IMEI imei, float fuelOn100Km);

        /// <summary>
        /// Получение конфигурации устройства
        /// </summary>
        /// <param name="imei">IMEI устройства</param>
        /// <returns>конфигурация устройства</returns>
        Ur03DeviceConfig GetDeviceConfig(IMEI imei);

        /// <summary>
        /// Установка конфигурации устройства
        /// </summary>
        /// <param name="imei">IMEI устройства</param>
        /// <param name="config">конфигурация устройства</param>
        void SetDeviceConfig(IMEI imei, Ur03DeviceConfig config);


        /// <summary>
        /// Переинициализировать устройство на ГНС (то есть бросить запрос "Инициализация" на УДС). 
        /// Если устройства не существует, то ничего не делать.
        /// </summary>
        /// <param name="imei"></param>
        void ReinitDevice(IMEI imei);

        /// <summary>
        /// Получить последнюю НЕПУСТУЮ GPS-координату устройства
        /// </summary>
        /// <param name="imei">IMEI устройства</param>
        /// <returns>Последняя видимая точка</returns>
        gps_data_frame GetLastVisiblePoint(IMEI imei);

        /// <summary>
        /// Событие, извещающее о сторонних событиях в БД.
        /// </summary>
        event DbCallbackEventHandler DbCallbackEvent;
    }

    /// <summary>
    /// Обработчик для события 
    /// </summary>
    /// <param name="imei">IMEI устройства, по которому произошло событие</param>
    /// <param name="cmd">команда, пришедшая по перифирии</param>
    delegate void DbCallbackEventHandler(IMEI imei, string cmd);
}
