using System.Drawing;

namespace PELMENIA
{
    /// <summary>
    /// ƒанный интерфейс реализуетс¤ тем классом который хочет быть нарисованыим на карте
    /// например трэки, домашнее положение и т.п.
    /// </summary>
    public interface IMapDraw
    {
        /// <summary>
        /// Called with the map's Graphics so each implementer draws its own overlay, such as a
        /// track or home position.
        /// </summary>
        void DrawOnMap(Graphics graphics);
    }
}
