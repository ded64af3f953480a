namespace PELMENIA
{
    //-----------------------------------------------------------------
    /// <summary>
    /// Yandex maps over http (maps.yandex.ru). The tile numbers come from MapUtil's ellipsoidal
    /// formulas, which this source uses.
    /// </summary>
    //-----------------------------------------------------------------
    public class MapNetLoaderY : MapNetLoaderOpenStreet
    {
        public MapNetLoaderY()
            : base("y_request_timeout", "1234", "http://vec0{0}.maps.yandex.net/tiles?l=map&v=" + Headers.MapLayersVersionY + "&x={2}&y={3}&z={1}", "http://maps.yandex.ru/")
        {
        }
    }
}
