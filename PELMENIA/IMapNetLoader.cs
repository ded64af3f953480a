using System.Drawing;

namespace PELMENIA
{
    /// <summary>
    /// Adapts a network tile source to the application's map; tiles are addressed by mercator point
    /// and zoom.
    /// </summary>
    public interface IMapNetLoader
    {
        /// <summary>
        /// Interface for data adapting between network map and application map universal representation
        /// </summary>
        Image GetMapBlockFromNetwork(MercatorPoint mercatorPoint, int zoom);

        /// <summary>
        /// Passed by ref, so the loader can change the shared map state.
        /// </summary>
        void OnMapChange(ref GMap.MapInfo mapInfo);

        void Abort();
    }
}
