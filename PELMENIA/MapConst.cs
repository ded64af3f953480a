namespace PELMENIA
{
    internal static class MapConst
    {
        /// <summary>
        /// Map tiles are square, 256 by 256 pixels.
        /// </summary>
        public const int MapBlockSize = 256;
        public const double PI = 3.1415926535897932384626433832795;

        /// <summary>
        /// Maximum mercator projection latitude.
        /// </summary>
        public const double MaxMercatorLat = 85.05;


        /// <summary>
        /// Maximum mercator projection longditude.
        /// </summary>
        public const double MaxMercatorLon = 180.0;

        /// <summary>
        /// Maximum and minimum zoom levels
        /// </summary>
        public const int MaxMapZoom = 17;
        public const int MinMapZoom = 0;
        public const int DefaultMapZoom = 0;

        /// <summary>
        /// Border size used when moving the map.
        /// </summary>
        public const int MapMoveBorderSize = 50;

        /// <summary>
        /// Selection zone size around a chosen track point.
        /// </summary>
        public const int TrackItemSelectZone = 10;      // ќбласть около точки выбора объекта на трэке по которой происходит нахождение точек которые там только и есть
    }
}
