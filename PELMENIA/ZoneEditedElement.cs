/*
 * Draws and moves the selected vertex of the zone being edited. UpdateSelectedPointOnMouseMove
 * converts mouse window coordinates to WGS84 and overwrites that vertex in the zone's point list.
 * DrawOnMap draws the edges to its neighbours, a dot on the vertex and a white label with its
 * coordinates. Both require ZoneHelper.EditedZone to be non-null and PointIndexInZoneList to hold
 * a valid index; the mouse-move method throws otherwise. DrawOnMap caches the zone in
 * _currentZone, which WgsIndexToPoint and WgsPointCount read, so those helpers work only once
 * DrawOnMap has run.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing;

namespace PELMENIA
{
  public class ZoneEditedElement : IMapDraw
  {
    #region Fields

    private ZoneHelper _zoneHelper;
    private Zone _currentZone;

    private Pen _editedElementPen;
    private Brush _editedElementPointBrush;

    private Font _font = new Font(FontFamily.GenericSansSerif,10,FontStyle.Bold);

    /// <summary>
    /// Индекс точки в коллекции точек _currentZone.WGSPoints. -1 - если в данный момент ничего не выбрано
    /// </summary>
    private Int32 _pointIndexInZoneList = -1;

    #endregion

    #region Constructor

    /// <summary>
    /// All three arguments are mandatory; a null throws ArgumentNullException before any field is
    /// set.
    /// </summary>
    public ZoneEditedElement( ZoneHelper zoneHelper, Pen editedElementPen, Brush editedElementPointBrush )
    {
      if ( null == zoneHelper )
        throw new ArgumentNullException( "zoneHelper" );

      if ( null == editedElementPen )
        throw new ArgumentNullException( "editedElementPen" );

      if ( null == editedElementPointBrush )
        throw new ArgumentNullException( "editedElementPointBrush" );

      _zoneHelper = zoneHelper;
      _editedElementPen = editedElementPen;
      _editedElementPointBrush = editedElementPointBrush;
    }

    #endregion

    #region Свойства

    /// <summary>
    /// Индекс точки в коллекции точек _currentZone.WGSPoints. -1 - если индекс неверный.
    /// </summary>
    public Int32 PointIndexInZoneList
    {
      get { return _pointIndexInZoneList; }
      set { _pointIndexInZoneList = value; }
    }

    #endregion

    #region Методы

    public void UpdateSelectedPointOnMouseMove( Int32 mouseX, Int32 mouseY )
    {
      Zone zone = _zoneHelper.EditedZone;
      if ( null == zone )
        throw new AccessViolationException( "_zoneHelper.EditedZone" );

      // The index has to be set first; the default of −1 throws here.
      if ( _pointIndexInZoneList < 0 || _pointIndexInZoneList >= zone.WgsPoints.Count )
        throw new ArgumentOutOfRangeException( "_pointIndexInZoneList" );

      WGS84Point wgsPoint = Program.MF.Map.WindowPointToWGS84Point( mouseX, mouseY );
      // Writes straight into the zone's own list, so the moved vertex becomes part of the edited
      // zone at once.
      zone.WgsPoints[ _pointIndexInZoneList ] = wgsPoint;
    }

    public void DrawOnMap( Graphics graphics )
    {
      _currentZone = _zoneHelper.EditedZone;
      if ( null == _currentZone )
        throw new AccessViolationException( "_zoneHelper.EditedZone" );

      Point thisPoint = WgsIndexToPoint( _pointIndexInZoneList );
      // Neighbours wrap around only when the zone has more than two points: in a 4-point zone,
      // index 0 gets index 3 as its previous point. In a 2-point zone, index 0 gets Point.Empty,
      // so only one edge is drawn.
      Point prevPoint = _pointIndexInZoneList > 0 ? WgsIndexToPoint( _pointIndexInZoneList - 1 ) : ( WgsPointCount > 2 ? WgsIndexToPoint( WgsPointCount - 1 ) : Point.Empty );
      Point nextPoint = _pointIndexInZoneList < WgsPointCount - 1 ? WgsIndexToPoint( _pointIndexInZoneList + 1 ) : ( WgsPointCount > 2 ? WgsIndexToPoint( 0 ) : Point.Empty );
      graphics.SmoothingMode = OptForm.Settings.Antialiasing ? SmoothingMode.AntiAlias : SmoothingMode.HighSpeed;

      // Point.Empty stands for "no neighbour", so one, two or no edges are drawn from the vertex.
      if ( !prevPoint.IsEmpty && !nextPoint.IsEmpty )
      {
        graphics.DrawLine( _editedElementPen, prevPoint, thisPoint );
        graphics.DrawLine( _editedElementPen, thisPoint, nextPoint );
      }
      else if ( !prevPoint.IsEmpty )
      {
        graphics.DrawLine( _editedElementPen, prevPoint, thisPoint );
      }
      else if ( !nextPoint.IsEmpty )
      {
        graphics.DrawLine( _editedElementPen, thisPoint, nextPoint );
      }


      // A radius of 5 gives a 10×10 dot centred on the vertex.
      Int32 pointSize = 5;
      graphics.FillEllipse( _editedElementPointBrush, new Rectangle( thisPoint.X - pointSize, thisPoint.Y - pointSize, pointSize * 2, pointSize * 2 ) );
      // Antialiasing is switched back off after the dot, so the label and later drawing on this
      // Graphics use HighSpeed.
      graphics.SmoothingMode = SmoothingMode.HighSpeed;

      // выводим координаты:
      String text = Util.LatLonToString( "; ", _currentZone.WgsPoints[ _pointIndexInZoneList ] );

      // The width comes from measuring the text on the map picture box with this font, minus 5 px.
      Int32 width = Util.GetStringWidth( text, Program.MF.MapPictureBox, _font ) - 5;
      Int32 height = _font.Height;
      Point[] rectPoints = new Point[ 4 ];
      // The label box starts one font height to the right of and above the vertex, so it does not
      // cover the dot.
      rectPoints[ 0 ] = new Point( thisPoint.X + _font.Height, thisPoint.Y - _font.Height );
      rectPoints[ 1 ] = new Point( rectPoints[ 0 ].X + width, rectPoints[ 0 ].Y );
      rectPoints[ 2 ] = new Point( rectPoints[ 1 ].X, rectPoints[ 1 ].Y + height );
      rectPoints[ 3 ] = new Point( rectPoints[ 0 ].X, rectPoints[ 0 ].Y + height );

      // The white box sits behind the text so the coordinates stay readable over the map.
      graphics.FillPolygon( Brushes.White, rectPoints );
      graphics.DrawString( text, _font, _editedElementPointBrush, rectPoints[ 0 ] );
    }

    #endregion

    #region Private implementation

    private Point WgsIndexToPoint( Int32 index )
    {
      // Reads _currentZone, which DrawOnMap sets, and converts the stored WGS84 point to window
      // coordinates.
      return Program.MF.Map.WGS84PointToWindowPoint( _currentZone.WgsPoints[ index ] );
    }

    #endregion

    #region Свойства

    private Int32 WgsPointCount
    {
      get { return _currentZone.WgsPoints.Count; }
    }

    #endregion
  }
}
