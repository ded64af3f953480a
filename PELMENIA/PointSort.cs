/*
 * Orders Points by X or by Y, chosen once in the constructor. The other coordinate is ignored, so
 * points that tie on the chosen axis compare equal.
 */
using System.Collections.Generic;
using System.Drawing;

namespace PELMENIA
{
  public class PointSort : IComparer<Point>
  {
    public enum Mode
    {
      X,
      Y
    }

    private Mode currentMode;

    public PointSort( Mode mode )
    {
      this.currentMode = mode;
    }

    public int Compare( Point point1, Point point2 )
    {
      // Compares with < and > instead of subtracting coordinates, so extreme values cannot
      // overflow the result.
      if ( currentMode == Mode.X )
      {
        if ( point1.X > point2.X )
          return ( 1 );
        else if ( point1.X < point2.X )
          return ( -1 );
        else
          return ( 0 );
      }
      else
      {
        if ( point1.Y > point2.Y )
          return ( 1 );
        else if ( point1.Y < point2.Y )
          return ( -1 );
        else
          return ( 0 );
      }
    }
  }
}
