/*
 * Builds one row of an HTML-oriented report from a GPS point: its local date, a coordinate string
 * and a map link chosen by the configured map source, plus a description. The description is
 * either taken as given or joined with a formatted duration. Records sort by point time stamp and
 * then by the caller's index.
 */
using System;
using drarorio;
using System.Globalization;

namespace PELMENIA
{
  public class reportAttentionRecord : IComparable<reportAttentionRecord>
  {
    /// <summary>
    /// Style given by the constructors that take no style argument.
    /// </summary>
    private const string default_record_style = "default";
    private int m_index;
    private uint m_time_stamp;
    public string record_style;
    public DateTime date;
    public string coord;
    public string desc;
    public string iframe_link;
    /// <summary>
    /// Set only by the constructor that takes it; every other constructor leaves it at 0.
    /// </summary>
    public int change_fuel;
    
    public reportAttentionRecord(gps_data_frame pt, int index, string description)
    {
      record_style = default_record_style;
      FillFromPoint(pt, index);
      SetDesc(description);
    }

    public reportAttentionRecord(gps_data_frame pt, int index, string description, string style)
    {
      record_style = style;
      FillFromPoint(pt, index);
      SetDesc(description);
    }
    
    public reportAttentionRecord(gps_data_frame pt, int index, string description, uint time_in_sec)
    {
      record_style = default_record_style;
      FillFromPoint(pt, index);
      SetDescFromTime(description, time_in_sec);
    }

    public reportAttentionRecord(gps_data_frame pt, int index, string description, uint time_in_sec, string style)
    {
      record_style = style;
      FillFromPoint(pt, index);
      SetDescFromTime(description, time_in_sec);
    }

    public reportAttentionRecord(gps_data_frame pt, int index, string description, string style, int change_fuel)
    {
      record_style = style;
      FillFromPoint(pt, index);
      SetDesc(description);
      this.change_fuel = change_fuel;
    }
    
    public int CompareTo(reportAttentionRecord other)
    {
      // Subtracting as uint and casting to int yields a signed difference. For example, 100 minus
      // 105 wraps to 4294967291, which casts to -5.
      int d = (int)(m_time_stamp - other.m_time_stamp);
      // If either stamp is below the valid-time threshold, the time stamps are not compared and
      // the order falls back to the index alone.
      if ((m_time_stamp < ur_time.MIN_UR_CORRECT_TIME) || (other.m_time_stamp < ur_time.MIN_UR_CORRECT_TIME))
      {
        d = 0;
      }
      if (0 != d)
      {
        return d;
      }
      // Ties, including the fallback case, are broken by creation index.
      return m_index - other.m_index;
    }

    private void FillFromPoint(gps_data_frame pt, int index)
    {
      m_index = index;
      m_time_stamp = pt.utc_time_stamp;
      // A point without a correct time gets DateTime.MinValue, so the date can still be shown but
      // means nothing.
      if (pt.is_time_correct())
      {
        date = pt.utc_time.ToLocalTime();
      }
      else
      {
        date = DateTime.MinValue;
      }
      if (pt.is_visible_point())
      {
        // The "<br>" argument is passed to Util.LatLonToString for HTML output, using the point's
        // latitude and longitude fields rather than the degree values used in the links.
        coord = Util.LatLonToString("<br>", pt.latitude, pt.longitude);
        switch (Headers.MapNetSource)
        {
          case MapSource.Source0:
            if (OptForm.Settings.ReportShowMap)
            {
              // Invariant culture and F6 keep the URL decimal separator a dot with six decimals in
              // any locale.
              iframe_link = string.Format(CultureInfo.InvariantCulture, @"<iframe width=""425"" height=""350"" frameborder=""0"" scrolling=""no"" marginheight=""0"" marginwidth=""0"" src=""http://maps.google.ru/maps?f=q&amp;source=s_q&amp;hl=ru&amp;geocode=&amp;q={0:F6},{1:F6}&amp;ie=UTF8&amp;z=16&amp;output=embed""></iframe><br><small><a href=""http://maps.google.ru/maps?f=q&amp;source=embed&amp;hl=ru&amp;geocode=&amp;q={0:F6},{1:F6}&amp;ie=UTF8&amp;z=14"" style=""color:#0000FF;text-align:left"">Посмотреть увеличенную карту</a></small>", pt.latitude_deg, pt.longitude_deg);
            }
            else
            {
              iframe_link = string.Format(CultureInfo.InvariantCulture, @"<a href=""http://maps.google.ru/maps?f=q&amp;source=embed&amp;hl=ru&amp;geocode=&amp;q={0:F6},{1:F6}&amp;ie=UTF8&amp;z=16"" style=""color:#0000FF;text-align:left"">Посмотреть карту</a>", pt.latitude_deg, pt.longitude_deg);
            }
            break;
          case MapSource.Source1:
            iframe_link = string.Format(CultureInfo.InvariantCulture, @"<a href=""http://maps.yandex.ru/?text={0:F6}%2C{1:F6}"" style=""color:#0000FF;text-align:left"">Посмотреть карту</a>", pt.longitude_deg, pt.latitude_deg);
            break;
          case MapSource.Source2:
            iframe_link = string.Format(CultureInfo.InvariantCulture, @"<a href=""http://www.openstreetmap.org/?lat={0:F6}&lon={1:F6}&zoom=16&layers=M"" style=""color:#0000FF;text-align:left"">Посмотреть карту</a>", pt.latitude_deg, pt.longitude_deg);
            break;
          default:
            // An unknown source gives a record with coordinates but no link.
            iframe_link = null;
            break;
        }
      }
      else
      {
        // An invisible point gets neither coordinates nor a link.
        coord = null;
        iframe_link = null;
      }
    }
    
    private void SetDesc(string description)
    {
      desc = description;
    }

    private void SetDescFromTime(string description, uint time_in_sec)
    {
      // Produces "description: time", with the seconds formatted by Util.SecondsToCorrectString.
      desc = string.Format("{0}: {1}", description, Util.SecondsToCorrectString(time_in_sec)); 
    }
  }

}
