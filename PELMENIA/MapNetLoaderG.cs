namespace PELMENIA
{
    //-----------------------------------------------------------------
    /// <summary>
    /// Google maps over http (maps.google.com): the OpenStreetMap loader with Google's timeout key,
    /// mirrors (mt0 to mt3), address and referer.
    /// </summary>
    //-----------------------------------------------------------------
    public class MapNetLoaderG : MapNetLoaderOpenStreet
    {
        public MapNetLoaderG()
            // Placeholders: {0} mirror digit, {1} zoom, {2} tile x, {3} tile y.
            : base("g_request_timeout", "0123", "http://mt{0}.google.com/vt/lyrs=" + Headers.MapLayersVersionG + "&hl=ru&x={2}&y={3}&z={1}", "http://maps.google.ru/")
        {
        }
    }
}
