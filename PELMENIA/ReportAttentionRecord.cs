/*
 * Builds one report entry from a GPS frame. It stores the local time, coordinate text for HTML,
 * and map HTML chosen by the current map source. The description is either kept as given or
 * suffixed with a formatted duration. Entries sort by GPS time stamp and then by their index. When
 * either time stamp is below ur_time.MIN_UR_CORRECT_TIME, only the indices decide the order.
 */
using System;
using System.Windows.Forms;
using System.Globalization;
using drarorio;

namespace PELMENIA
{
  public class reportAttentionRecord : IComparable<reportAttentionRecord>
  {
    private const String default_record_style = "default";
    private Int32 m_index;
    private UInt32 m_time_stamp;

    public String record_style, desc, iframe_link;
    public DateTime date;
    public String coord;
    public Int32 change_fuel;

    public reportAttentionRecord( gps_data_frame pt, Int32 index, String description )
    {
      record_style = default_record_style;
      FillFromPoint( pt, index );
      SetDesc( description );
    }

    public reportAttentionRecord( gps_data_frame pt, Int32 index, String description, String style )
    {
      record_style = style;
      FillFromPoint( pt, index );
      SetDesc( description );
    }

    public reportAttentionRecord( gps_data_frame pt, Int32 index, String description, UInt32 time_in_sec )
    {
      record_style = default_record_style;
      FillFromPoint( pt, index );
      SetDescFromTime( description, time_in_sec );
    }

    public reportAttentionRecord( gps_data_frame pt, Int32 index, String description, UInt32 time_in_sec, string style )
    {
      record_style = style;
      FillFromPoint( pt, index );
      SetDescFromTime( description, time_in_sec );
    }

    /// <summary>
    /// This is the only constructor that sets change_fuel; every other constructor leaves it at 0.
    /// </summary>
    public reportAttentionRecord( gps_data_frame pt, Int32 index, String description, String style, Int32 change_fuel )
    {
      record_style = style;
      FillFromPoint( pt, index );
      SetDesc( description );
      this.change_fuel = change_fuel;
    }

    public Int32 CompareTo( reportAttentionRecord other )
    {
      // Unsigned subtraction wraps and is then cast back to int: 100 − 200 wraps to 4294967196,
      // which (int) turns into −100.
      Int32 diff = (int)( this.m_time_stamp - other.m_time_stamp );

      // A time stamp below the minimum is treated as unusable, so the comparison falls through to
      // the index.
      if ( this.m_time_stamp < ur_time.MIN_UR_CORRECT_TIME || other.m_time_stamp < ur_time.MIN_UR_CORRECT_TIME )
        diff = 0;

      if ( 0 != diff ) return diff;

      // With equal or unusable stamps, the lower index sorts first.
      return ( this.m_index - other.m_index );
    }

    private void FillFromPoint( gps_data_frame pt, Int32 index )
    {
      m_index = index;
      m_time_stamp = pt.utc_time_stamp;
      // DateTime.MinValue marks a frame whose time failed is_time_correct.
      if ( pt.is_time_correct() )
        this.date = pt.utc_time.ToLocalTime();
      else
        this.date = DateTime.MinValue;

      if ( pt.is_visible_point() )
      {
        // The "<br>" separator puts latitude and longitude on separate lines in the HTML report.
        this.coord = Util.LatLonToString( "<br>", pt.latitude, pt.longitude );

        switch ( Headers.MapNetSource )
        {
          case MapSource.Source0:  // GOOGLE
            {
              // With ReportShowMap on, an embedded map iframe plus a link is produced; otherwise
              // only a link.
              if ( OptForm.Settings.ReportShowMap )
              {
                // InvariantCulture keeps a decimal point in the F6 coordinates (for example
                // 55.751244), so the URL stays valid under cultures that use a comma.
                this.iframe_link = string.Format( CultureInfo.InvariantCulture,
                @"<iframe width=""425"" height=""350"" frameborder=""0"" scrolling=""no"" marginheight=""0"" marginwidth=""0"" src=""http://maps.google.ru/maps?f=q&amp;source=s_q&amp;hl=ru&amp;geocode=&amp;q={0:F6},{1:F6}&amp;ie=UTF8&amp;z=16&amp;output=embed""></iframe><br><small><a href=""http://maps.google.ru/maps?f=q&amp;source=embed&amp;hl=ru&amp;geocode=&amp;q={0:F6},{1:F6}&amp;ie=UTF8&amp;z=14"" style=""color:#0000FF;text-align:left"">Посмотреть увеличенную карту</a></small>",
                pt.latitude_deg, pt.longitude_deg );
              }
              else
              {
                this.iframe_link = string.Format( CultureInfo.InvariantCulture,
                @"<a href=""http://maps.google.ru/maps?f=q&amp;source=embed&amp;hl=ru&amp;geocode=&amp;q={0:F6},{1:F6}&amp;ie=UTF8&amp;z=16"" style=""color:#0000FF;text-align:left"">Посмотреть карту</a>",
                pt.latitude_deg, pt.longitude_deg );
              }
              break;
            }
          case MapSource.Source1:   // YANDEX
            {
              // This link takes longitude first, then latitude.
              this.iframe_link = string.Format( CultureInfo.InvariantCulture,
                @"<a href=""http://maps.yandex.ru/?text={0:F6}%2C{1:F6}"" style=""color:#0000FF;text-align:left"">Посмотреть карту</a>",
                pt.longitude_deg, pt.latitude_deg );

              break;
            }
          case MapSource.Source2: // OPEN_STREET
            {
              this.iframe_link = string.Format( CultureInfo.InvariantCulture,
                @"<a href=""http://www.openstreetmap.org/?lat={0:F6}&lon={1:F6}&zoom=16&layers=M"" style=""color:#0000FF;text-align:left"">Посмотреть карту</a>",
                pt.latitude_deg, pt.longitude_deg );
              break;
            }
          default:
            {
              // An unrecognised map source yields no link, though coord is still filled.
              this.iframe_link = null;
              break;
            }
        }
      }
      else
      {
        // A point that fails is_visible_point gets neither coordinate text nor a link.
        this.coord = null;
        this.iframe_link = null;
      }
    }

    private void SetDesc( String description )
    {
      this.desc = description;
    }

    private void SetDescFromTime( String description, UInt32 time_in_sec )
    {
      // A description of "Stop" becomes "Stop: " followed by Util.SecondsToCorrectString's text
      // for time_in_sec.
      this.desc = string.Format( "{0}: {1}", description, Util.SecondsToCorrectString( time_in_sec ) );
    }
  }
}
