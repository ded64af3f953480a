/*
 * Holds a WGS84 position in radians, with degree conversion, a NaN "no position" form and exact
 * equality operators.
 */
using System;
using System.Runtime.InteropServices;

namespace PELMENIA
{
  /// <summary>
  /// Sequential layout keeps latitude before longitude in memory for marshalling.
  /// </summary>
  [Serializable, StructLayout(LayoutKind.Sequential)]
  /// <summary>
  /// Структура данных, описывающая координаты точки в формате WGS84.
  /// </summary>
  public struct WGS84Point
  {
    /// <summary>
    /// Широта в радианах
    /// </summary>
    public double latitude;
    /// <summary>
    /// Долгота в радианах
    /// </summary>
    public double longitude;

    public WGS84Point(bool NaN)
    {
      if (NaN)
      {
        latitude = double.NaN;
        longitude = double.NaN;
      }
      else
      {
        latitude = 0.0;
        longitude = 0.0;
      }
    }

    public WGS84Point(double _latitude, double _longitude)
    {
      latitude = _latitude;
      longitude = _longitude;
    }

    public double get_latitude_deg()
    {
      // Radians to degrees: π/2 gives 90.
      return latitude * 180.0 / Math.PI;
    } //get_latitude_deg

    public double get_longitude_deg()
    {
      return longitude * 180.0 / Math.PI;
    } //get_longitude_deg

    public bool IsNaN
    {
      get
      {
        // True when either coordinate is NaN.
        return double.IsNaN(latitude) || double.IsNaN(longitude);
      }
    }

    public static bool operator == (WGS84Point lhv, WGS84Point rhv)
    {
      // Exact floating-point comparison. Because NaN never equals NaN, two NaN points are not ==.
      return
        (lhv.latitude == rhv.latitude) &&
        (lhv.longitude == rhv.longitude);
    }

    public static bool operator !=(WGS84Point lhv, WGS84Point rhv)
    {
      return !(lhv == rhv);
    }

    public override bool Equals(object obj)
    {
      // Delegates to ValueType's Equals, not to the == operator above.
      return base.Equals(obj);
    }

    public override int GetHashCode()
    {
      return base.GetHashCode();
    }
  }
} //PELMENIA
