using System.Drawing;

namespace PELMENIA
{
    /// <summary>
    /// Вспомогательный класс для управления картой
    /// </summary>
    static class MapConst
    {
        /// <summary>
        /// размер тайла карты
        /// </summary>
        public const int MapBlockSize = 256;

        /// <summary>
        /// Число пи 
        /// </summary>
        public const double PI = 3.14159265358979323846;

        /// <summary>
        /// максимальная широта для проекции Меркатора
        /// </summary>
        public const double MaxMercatorLat = 85.05;

        /// <summary>
        /// максимальная долгота для проекции Меркатора
        /// </summary>
        public const double MaxMercatorLon = 180.0;

        /// <summary>
        /// максимальный зум карты
        /// </summary>
        public const int MaxMapZoom = 17;

        /// <summary>
        /// минимальный зум карты
        /// </summary>
        public const int MinMapZoom = 0;

        /// <summary>
        /// Масштаб карты по умолчанию
        /// </summary>
        public const int DefaultMapZoom = 0;

        /// <summary>
        /// Размер окна, при подходе к которому, автоматически сдвигается карта
        /// </summary>
        public const int MapMoveBorderSize = 50;

        /// <summary>
        /// Размер зоны выбора точки по экранным пикселам
        /// </summary>
        public const int TrackItemSelectZone = 10;
    }

    /// <summary>
    /// Структура для отображения 
    /// </summary>
    public struct MapCenterBlockInfo
    {
        public MercatorPoint mrc_bl_n;      // Меркаторовский тайл для нумерации
        public MercatorPoint mrc_bl_center_pt;  // Середина левого верхнего тайла
        public Point w_pos;                 // позиция верхнего левого угла тайла на экране
    }

    public enum MapSource
    {
        /// <summary>
        /// None is first, so a default MapSource value means that no source is chosen.
        /// </summary>
        None,
        Source0,
        Source1,
        Source2,
        Source3,
        /// <summary>
        /// SourceEnd is a sentinel marking the end of the list, not a real source. New sources must
        /// go before it.
        /// </summary>
        SourceEnd
    };

    /// <summary>
    /// Статус путевой точки
    /// </summary>
    public enum WPOINT_STATUS
    {
        /// <summary>
        /// DEFAULT is first, so a zero-initialised waypoint status means DEFAULT.
        /// </summary>
        DEFAULT,
        LOST_SATELLITES,
        SENSORS_CHANGE,
        POWER_OFF
    };
}
