namespace PELMENIA
{
    //-----------------------------------------------------------------
    /// <summary>
    /// Google hybrid maps (satellite with labels) over http (maps.google.com); the address names
    /// no layer version.
    /// </summary>
    //-----------------------------------------------------------------
    public class MapNetLoaderGHybrid : MapNetLoaderOpenStreet
    {
        public MapNetLoaderGHybrid()
            : base("gh_request_timeout", "0123", "http://mt{0}.google.com/vt/lyrs=y&hl=ru&x={2}&y={3}&z={1}", "http://maps.google.ru/")
        {
        }
    }
}
