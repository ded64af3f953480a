namespace PELMENIA
{
    /// <summary>
    /// Delegate definition for track loading statistics callback
    /// </summary>
    /// <param name="allPointCount">‘актическое количество вообще полученных точек</param>
    /// <param name="visiblePointCount">‘актическое количество точек полученных в результате трансформации allPointCount. “очки удал¤ютс¤ в зависимотсти от значений угла поворота относительно предыдущей и следующей точки</param>
    /// <param name="filteredPointCount">‘актическое количество точек полученных в результате трансформации visiblePointCount. “очки удал¤ютс¤ в зависимотсти от WindowMercatorOffset</param>
    public delegate void TrackSetCallback( int allPointCount, int visiblePointCount, int filteredPointCount, int trackDistance, string deviceName );
}
