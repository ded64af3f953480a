/*
 * Turns the selected GPS track into an HTML trip report. InternalGenerateReport, reached through
 * GenerateReport, asks for a daily time window and cuts the track into per-day pieces. For each
 * piece it collects event records through GetPointsOfInterest, which looks for parking, satellite
 * loss, device status and sensor changes, zone crossings and fuel jumps. Mileage, fuel consumption
 * and ignition time are summed over the pieces and written with the events as HTML, which is then
 * saved and opened. The window fields must be set before SplitGpsFramesOnDay runs,
 * m_changes_level_fuel decides how many fuel checks run, and CheckStatus and CheckSensors share
 * one StringBuilder.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Diagnostics;
using System.Globalization;
using System.Drawing;

using Npgsql;
using NpgsqlTypes;
using PELMENIA.forms;

using drarorio;

namespace PELMENIA
{
  public static class ReportUtil
  {
    /// <summary>
    /// Orders frames by fuel_level from highest to lowest. After sorting a block, its first three
    /// entries are its largest readings and its last three its smallest; CheckValidateFuelMethodMMV
    /// depends on that layout.
    /// </summary>
    public class FuelComparer : IComparer<gps_data_frame>
    {
      public int Compare(drarorio.gps_data_frame x, drarorio.gps_data_frame y)
      {
        if (x.fuel_level > y.fuel_level)
          return -1;
        else if (x.fuel_level < y.fuel_level)
          return +1;
        else
          return 0;
      }
    }
    /// <summary>
    /// Start and end of the daily time-of-day window picked in ReportConfigForm.
    /// InternalGenerateReport stores them before SplitGpsFramesOnDay reads them, and a start later
    /// than the end means the window wraps past midnight.
    /// </summary>
    static TimeSpan m_pickup_time_start;
    static TimeSpan m_pickup_time_end;
    /// <summary>
    /// Evaluated once when the class is first initialised, so the caption keeps the language that
    /// was active at that moment.
    /// </summary>
    readonly static string m_default_caption = Language.Translate("ReportGenerator");
    /// <summary>
    /// Scratch buffer shared by CheckStatus and CheckSensors. Each truncates it to zero length
    /// before building and returns a new string, so the two calls must not overlap.
    /// </summary>
    static StringBuilder m_sensors_string_builder = new StringBuilder(512);
    /// <summary>
    /// Remembers whether the last GSM/GPRS status seen by CheckStatus was an error, so that only
    /// changes into and out of error are reported. Being static, it carries over between track
    /// pieces and between reports.
    /// </summary>
    static bool m_sim300_error_status = false;

    /// <summary>
    /// Set by InternalGenerateReport to the stored per-100 km consumption figure divided by 100.
    /// </summary>
    static double m_fuelConsumption = 0;
    /// <summary>
    /// Fuel validation depth chosen in ReportConfigForm. CheckDeviationFuel runs check number n
    /// only when this value is at least n, so 0 runs none and 5 runs all five before a deviating
    /// reading counts as a real fuel change.
    /// </summary>
    static int m_changes_level_fuel = 0;

    /// <summary>
    /// Builds the sorted event list for one track piece in three index scans (parking, satellite
    /// loss, then status and sensor changes), adds zone crossings and fuel jumps, sorts, and
    /// brackets the list with route start and end records. Each record keeps both the frame and its
    /// index. Expects a non-empty track, since track[0] and track[last_pos] are read without
    /// checks.
    /// </summary>
    private static List<reportAttentionRecord>
                                            GetPointsOfInterest(List<gps_data_frame> track,
                                                         double parking_radius,
                                                         uint min_parking_time_sec,
                                                         uint min_no_satellites_time_sec)
    {
      // While the scan runs, Program.MF is disabled, pending window messages are processed, and
      // its Map finishes loading. Each use is guarded, so the method also works when Program.MF is
      // null.
      if (Program.MF != null)
        Program.MF.Enabled = false;
      Application.DoEvents();
      if (Program.MF != null)
        Program.MF.Map.WaitMapLoading();

      if (Program.MF != null)
      {
        // The range allows one step per index in each of the three scans below.
        Program.MF.TSProgressBarSetRange(0, track.Count * 3);
        Program.MF.TSProgressBarShow(true, Language.Translate("PreparationOfTheReport"));
      }

      List<reportAttentionRecord> points_of_interest = new List<reportAttentionRecord>();

      // Index of the last frame. It is used for the end-of-route record and as the point where the
      // satellite-loss search falls back.
      int last_pos = track.Count - 1;
      // Running numbers appended to the parking and satellite-loss labels, so the start and end
      // records of the same episode share a number.
      int parking_no = 1;
      int lost_satellite_num = 1;

      for (int i = 0; i < track.Count; i++)
      {
        gps_data_frame curr_pt = track[i];
        if (Program.MF != null)
          Program.MF.TSProgressBarStep();

        // Parking can only begin at a frame with coordinates; each such frame anchors a candidate
        // parking spot.
        if (curr_pt.is_visible_point() == false)
          continue;
        uint parking_time = 0;
        // Scans forward while visible frames stay within parking_radius of the anchor frame, not
        // of the previous frame, so slow drift counts as parking only until it leaves the circle.
        // parking_time ends at the last frame still inside. Example: radius 50 m, frames at 0, 120
        // and 310 s inside and one at 400 s outside give parking_time 310, with j pointing at the
        // 400 s frame.
        int j = i + 1;
        while (j < track.Count)
        {
          gps_data_frame test_pt = track[j];
          if (test_pt.is_visible_point() == false)   // пропускаем точки без координат
          {
            j++;
            continue;
          }
          if (IsStoppedPoints(curr_pt, test_pt, parking_radius) == false)  // если точка выходит за радиус, выходим из цикла
            break;
          parking_time = test_pt.seconds - curr_pt.seconds;                // иначе вычисляем время стоянки и двигаемся дальше
          j++;
        }
        // If min_parking_time_sec is 0, every visible frame qualifies, even one with no neighbour
        // inside the radius.
        if (parking_time >= min_parking_time_sec)
        {
          if (j >= track.Count)   // попадаем сюда, если после отсечения всех точек без координат не осталось ни одной
            j = track.Count - 1;
          // The end record is track[j]: the first frame outside the radius, or the last frame when
          // the scan ran off the end. i = j then makes the outer loop resume after it, so parking
          // spots never overlap.
          points_of_interest.Add(new reportAttentionRecord(track[i], i, string.Format("{0} №{1}", Language.Translate("StartParking"), parking_no), parking_time, "parking"));
          points_of_interest.Add(new reportAttentionRecord(track[j], j, string.Format("{0} №{1}", Language.Translate("EndParking"), parking_no++), "parking"));
          i = j;
        }
      }

      for (int i = 0; i < track.Count; i++)
      {
        gps_data_frame curr_pt = track[i];
        if (Program.MF != null)
          Program.MF.TSProgressBarStep();
        // A satellite-loss episode starts at a frame with valid time but no coordinates; frames
        // without valid time cannot start one.
        if (curr_pt.is_time_correct() == false || curr_pt.is_visible_point() == true)
          continue;
        uint no_satellites_time = 0;
        int j = i + 1;
        // Duration runs to the next frame with coordinates. If none follows before the last frame,
        // the loop walks back from the end to the latest frame after i with valid time and
        // measures to it; if there is none, the duration stays 0 and j stays at last_pos. Example:
        // coordinates lost at 1000 s and back at 1700 s give 700 s.
        for (; j < track.Count; j++)
        {
          gps_data_frame test_pt = track[j];
          if (test_pt.is_visible_point() == true)
          {
            no_satellites_time = test_pt.seconds - curr_pt.seconds;
            break;
          }
          if (j == last_pos)
          {
            for (int z = j; z > i; z--)
            {
              if (track[z].is_time_correct() == true)
              {
                no_satellites_time = track[z].seconds - curr_pt.seconds;
                j = z;
                break;
              }
            }
            break;
          }
        }
        if (no_satellites_time >= min_no_satellites_time_sec)
        {
          points_of_interest.Add(new reportAttentionRecord(track[i], i, string.Format("{0} №{1}", Language.Translate("StartTheContinuedLossOfSatellites"), lost_satellite_num), no_satellites_time, "lost_satellite"));
          points_of_interest.Add(new reportAttentionRecord(track[j], j, string.Format("{0} №{1}", Language.Translate("EndTheContinuedLossOfSatellites"), lost_satellite_num++), "lost_satellite"));
        }
        // The index jumps to j even when the episode is too short to report, so frames inside a
        // gap are never tested as new starts.
        i = j;
      }

      // last_time_correct holds the latest frame with valid time, so a reset frame is reported at
      // that preceding valid time while keeping its own index. The two *_act_num variables
      // remember the frames already reported after an earlier reset, so consecutive resets before
      // the same first fix produce only one pair of follow-up records.
      gps_data_frame last_time_correct = null;
      int first_sat_act_num = -1;
      int coordinates_after_reset_act_num = -1;
      for (int i = 0; i < track.Count; i++)
      {
        gps_data_frame coord = track[i];
        if (Program.MF != null)
          Program.MF.TSProgressBarStep();
        if (coord.is_time_correct())
          last_time_correct = coord;

        string str = CheckStatus(coord);
        if (str != null)
        {
          if (coord.is_reset_point())
          {
            points_of_interest.Add(new reportAttentionRecord(last_time_correct != null ? last_time_correct : coord, i, str, "alert"));
            // After a reset, the first later frame with valid time is reported as the first
            // satellite fix, and the first visible frame after that as the first coordinates. Both
            // searches stop at their first hit.
            for (int j = i + 1; j < track.Count; j++)
            {
              if (!track[j].is_time_correct())
                continue;
              if (first_sat_act_num == j)
                break;
              first_sat_act_num = j;
              points_of_interest.Add(new reportAttentionRecord(track[j], j, Language.Translate("RecordedTheFirstSatelliteAfterReboot"), "found_satellite"));
              for (int k = j + 1; k < track.Count; k++)
              {
                if (!track[k].is_visible_point())
                  continue;
                if (coordinates_after_reset_act_num == k)
                  break;
                coordinates_after_reset_act_num = k;
                points_of_interest.Add(new reportAttentionRecord(track[k], k, Language.Translate("TheCoordinatesAfterReboot"), "found_satellite"));
                break;
              }
              break;
            }
          }
          else
            points_of_interest.Add(new reportAttentionRecord(coord, i, str, "other"));
        }

        // Sensor changes compare each frame with the next one, and the record is placed at the
        // later frame, where the change first appears.
        int nextIndex = i + 1;
        if (nextIndex < track.Count)
        {
          str = CheckSensors(coord, track[i + 1]);
          if (str != null)
            points_of_interest.Add(new reportAttentionRecord(track[nextIndex], nextIndex, str, "sensors"));
        }
      }

      // обрабатываем пересечения с геозонами
      ProcessZones(points_of_interest, track);

      // обрабатываем уровень топлива
      ProcessFuel(points_of_interest, track);

      // Sort uses reportAttentionRecord's own ordering. The route start and end records are added
      // afterwards, so they stay first and last whatever that ordering does.
      points_of_interest.Sort();
      points_of_interest.Insert(0, new reportAttentionRecord(track[0], 0, Language.Translate("TheRouteStarts")));
      points_of_interest.Add(new reportAttentionRecord(track[last_pos], last_pos, Language.Translate("EndOfRoute")));

      if (Program.MF != null)
      {
        Program.MF.TSProgressBarShow(false, null);
        Program.MF.Enabled = true;
      }

      return points_of_interest;
    }

    // Обработка бордюра на случай дребезга
    private static void ProcessFuel(List<reportAttentionRecord> pointsOfInterest, List<gps_data_frame> track)
    {
      // Walks the track in windows of about 300 s plus two frames. When CheckDeviationFuel finds
      // no real change in a window, the loop moves on to the frame after it. Otherwise
      // CheckDeviationFuel cuts the window just before the first rejected reading, and
      // CalculateFuelLevel measures the jump from there, moving endPosition to the far extreme of
      // the jump so the next window starts after it. Each jump becomes one sensors record carrying
      // the signed change.
      const int durationSecond = 300;

      // The increment sets startPosition to endPosition and then adds one, so consecutive windows
      // do not share a frame. An empty track skips the loop.
      for (int startPosition = 0, endPosition; startPosition < track.Count; startPosition = endPosition, startPosition++)
      {
        // найдем конечную позицию уровня топлива через заданное кол-во сек.
        endPosition = GetEndPosition(track, startPosition, durationSecond);

        // добавим к конечной позиции запас 2 позиции
        endPosition = endPosition + 2 >= track.Count ? track.Count - 1 : endPosition + 2;

        //  проверяем отклонения уровня топлива от среднего за интервал (startPosition, endPosition)
        if (CheckDeviationFuel(track, startPosition > 0 ? startPosition - 1 : 0, ref endPosition))
          continue;

        int fuelPositionMin;
        int fuelPositionMax;

        // fuelLevel is positive for a rise (minimum before maximum) and zero or negative
        // otherwise. Its sign picks which extreme is the "from" value in the description below.
        int fuelLevel = CalculateFuelLevel(track, ref endPosition, out fuelPositionMin, out fuelPositionMax);

        string fuelDescription = Language.Translate("TheDramaticChangeInTheLevelOfFuel") + " ";

        // With calibration data for the device (keyed by IMEI on UR03 tracks and by device ID
        // otherwise), the change is recomputed from converted values. The format arguments give
        // the integer part and hundredths of the value divided by 1000; for example, 45678 yields
        // 45 and 67.
        if (TrackHelper.IsUR03Track && Db.FuelCalibration.IsCalDataExist(TrackHelper.CurrentDeviceIMEI))
        {
          int fuelMinConv = Db.FuelCalibration.ConvertValue(TrackHelper.CurrentDeviceIMEI, track[fuelLevel > 0 ? fuelPositionMin : fuelPositionMax].fuel_level);
          int fuelMaxConv = Db.FuelCalibration.ConvertValue(TrackHelper.CurrentDeviceIMEI, track[fuelLevel > 0 ? fuelPositionMax : fuelPositionMin].fuel_level);
          fuelLevel = fuelMaxConv - fuelMinConv;
          fuelDescription += string.Format(Language.Translate("MaskFromToLiters"), fuelMinConv / 1000, (fuelMinConv % 1000) / 10, fuelMaxConv / 1000, (fuelMaxConv % 1000) / 10);
        }
        else if (!TrackHelper.IsUR03Track && Db.FuelCalibration.IsCalDataExist(TrackHelper.CurrentDeviceID))
        {
          int fuelMinConv = Db.FuelCalibration.ConvertValue(TrackHelper.CurrentDeviceID, track[fuelLevel > 0 ? fuelPositionMin : fuelPositionMax].fuel_level);
          int fuelMaxConv = Db.FuelCalibration.ConvertValue(TrackHelper.CurrentDeviceID, track[fuelLevel > 0 ? fuelPositionMax : fuelPositionMin].fuel_level);
          fuelLevel = fuelMaxConv - fuelMinConv;
          fuelDescription += string.Format(Language.Translate("MaskFromToLiters"), fuelMinConv / 1000, (fuelMinConv % 1000) / 10, fuelMaxConv / 1000, (fuelMaxConv % 1000) / 10);
        }
        else
        {
          // Without calibration data, the raw readings pass through
          // FuelCalibrationBase.HwUrToHwSensor and are reported in the units it yields.
          int fuelMin = FuelCalibrationBase.HwUrToHwSensor(track[fuelLevel > 0 ? fuelPositionMin : fuelPositionMax].fuel_level);
          int fuelMax = FuelCalibrationBase.HwUrToHwSensor(track[fuelLevel > 0 ? fuelPositionMax : fuelPositionMin].fuel_level);
          fuelLevel = fuelMax - fuelMin;
          fuelDescription += string.Format(Language.Translate("MaskFromToUE"), fuelMin, fuelMax);
        }
        // The record is anchored at the minimum reading for both rises and drops. Its last
        // argument becomes change_fuel, which GetTrackFuelConsumption sums when it is positive.
        pointsOfInterest.Add(new reportAttentionRecord(track[fuelPositionMin], fuelPositionMin, fuelDescription, "sensors", fuelLevel));
      }
    }

    // Получить последнюю позицию смещения времени
    private static int GetEndPosition(List<gps_data_frame> track, int startPosition, int durationSecond)
    {
      // Returns the last index reached within durationSecond of startPosition. It stops one frame
      // before the first frame at or past that span, or before the first frame whose time goes
      // backwards. A start beyond the list is clamped to the last index, which needs a non-empty
      // track. Example: 300 s with frames at 0, 100, 200 and 310 s returns index 2.
      if (track.Count <= startPosition)
        startPosition = track.Count - 1;

      DateTime startTime = track[startPosition].utc_time;

      for (int endPosition = startPosition + 1; endPosition < track.Count; endPosition++)
      {
        DateTime endTime = track[endPosition].utc_time;
        DateTime prevTime = track[endPosition - 1].utc_time;

        TimeSpan offsetTime = endTime - startTime;
        // The hours, minutes and seconds are taken from durationSecond, so 300 gives 0:05:00 and
        // 900 gives 0:15:00. A drop in time between neighbours also ends the window.
        if (offsetTime >= new TimeSpan(durationSecond / 60 / 60 % 60, durationSecond / 60 % 60, durationSecond % 60) || prevTime > endTime)
        {// позиция смещения времени
          return endPosition - 1;
        }
      }
      // вернем последнюю позицию в истории
      return track.Count - 1;
    }

    // Расчет изменения уровня топлива на интервале
    private static int CalculateFuelLevel(List<gps_data_frame> track, ref int startPosition, out int fuelPositionMin, out int fuelPositionMax)
    {
      // Measures one fuel jump starting at startPosition. It takes a fresh 300 s window plus two
      // frames, steps back one frame, and finds the lowest and highest non-defective readings;
      // minimum before maximum means a rise. FoundPositionFuelLevelHeightEnd then extends the
      // window while the trend continues. The result is the end reading minus the minimum for a
      // rise, or minus the maximum for a drop. startPosition returns pointing at the far extreme.
      // Example: a window of 500, 510, 900, 905 followed by a final 910 gives a rise of 410.
      int endPosition = GetEndPosition(track, startPosition, 300);
      endPosition = endPosition + 2 >= track.Count ? track.Count - 1 : endPosition + 2;

      startPosition = startPosition - (startPosition > 0 ? 1 : 0);

      fuelPositionMin = FoundPositionFuelLevelMin(track, startPosition, endPosition);
      fuelPositionMax = FoundPositionFuelLevelMax(track, startPosition, endPosition);

      // Equal positions (a flat window) count as a drop, which yields a change of 0 unless a sharp
      // drop follows.
      bool fuelHeight = fuelPositionMin < fuelPositionMax;

      endPosition = FoundPositionFuelLevelHeightEnd(track, fuelHeight, endPosition);

      if (fuelHeight)
      {
        // If the extension did not pass the window's extreme, endPosition falls back to that
        // extreme, so the change is measured to it.
        if (track[endPosition].fuel_level > track[fuelPositionMax].fuel_level)
          fuelPositionMax = endPosition;
        else
          endPosition = fuelPositionMax;
      }
      else if (track[fuelPositionMin].fuel_level > track[endPosition].fuel_level)
        fuelPositionMin = endPosition;
      else
        endPosition = fuelPositionMin;

      int fuelLevel = track[endPosition].fuel_level - (fuelHeight ? track[fuelPositionMin].fuel_level : track[fuelPositionMax].fuel_level);

      startPosition = fuelHeight ? fuelPositionMax : fuelPositionMin;

      return fuelLevel;
    }

    // Определение начала обьема бункера
    private static int FoundPositionFuelLevelMin(List<gps_data_frame> track, int startPosition, int endPosition)
    {
      // Returns the first index of the strictly lowest reading in [startPosition, endPosition],
      // skipping readings that CheckDefectiveFuel rejects. startPosition itself is the initial
      // candidate and is not tested.
      int location = startPosition;
      for (int i = startPosition + 1; i <= endPosition; i++)
      {
        if (track[location].fuel_level > track[i].fuel_level && !CheckDefectiveFuel(track, i))
          location = i;
      }

      return location;
    }

    // Определение конца обьема бункера
    private static int FoundPositionFuelLevelMax(List<gps_data_frame> track, int startPosition, int endPosition)
    {
      // Mirror of FoundPositionFuelLevelMin for the highest reading, with the same rule that
      // startPosition is taken untested.
      int location = startPosition;
      for (int i = startPosition + 1; i <= endPosition; i++)
      {
        if (track[location].fuel_level < track[i].fuel_level && !CheckDefectiveFuel(track, i))
          location = i;
      }
      return location;
    }

    // Расчет среднего топлива
    private static int CalculateAverageFuel(List<gps_data_frame> track, int startPosition, int endPosition)
    {
      // Integer mean of the readings from startPosition + 1 to endPosition; the first index is
      // excluded. A defective reading is counted and replaced by the one after it, which is added
      // without its own test, and a defective last reading is dropped. Example: start 0, end 4,
      // readings 100, 0, 102, 104 at indices 1 to 4 give (100+102+104)/3 = 102. An inverted range,
      // or one with no usable readings, yields 0.
      if (CorrectTrackPosition(track, ref startPosition, ref endPosition) == false)
        return 0;

      int fuelLevelSum = 0;
      int numberDefectivePosition = 0;
      for (int i = startPosition + 1; i <= endPosition; i++)
      {
        if (CheckDefectiveFuel(track, i))
        {
          numberDefectivePosition++;
          if (i >= endPosition)
            break;
          i++;
        }

        fuelLevelSum += track[i].fuel_level;
      }

      int numberPosition = endPosition - startPosition - numberDefectivePosition;
      if (numberPosition == 0)
        return 0;

      return fuelLevelSum / numberPosition;
    }

    // Определение конца обьема бункера
    private static int FoundPositionFuelLevelHeightEnd(List<gps_data_frame> track, bool fuelHeight, int endPosition)
    {
      // Extends a jump past endPosition while it keeps going, and returns the last index that
      // still belongs to it, or the last track index when it runs to the end. A rise continues
      // while readings do not fall; a defective reading is bridged by comparing the previous
      // reading with the one after it and jumping over it. A drop continues only while each step
      // falls by more than the sensor tolerance, so a slow decline ends it.
      for (endPosition = endPosition + 1; endPosition < track.Count; endPosition++)
      {
        if (fuelHeight)
        {
          // пропускаем дефектную позицию для высоты уровня топлива
          int nextPosition = endPosition;
          bool defective = CheckDefectiveFuel(track, endPosition);
          if (defective)
            nextPosition += nextPosition + 1 < track.Count ? 1 : 0;

          // Equal readings keep a rise going; only a strictly lower reading ends it.
          if (track[endPosition - 1].fuel_level > track[nextPosition].fuel_level)
            break;

          if (defective)
            endPosition = nextPosition;
        }
        else
        {
          double currentDeviation = CalculateDeviation(track[endPosition - 1].fuel_level, track[endPosition].fuel_level);
          bool sharpDrop = currentDeviation > gps_data_frame.sensors_const.MAX_FUEL_SENSOR_TOLERANCE_FRACTION;
          if (!sharpDrop || (track[endPosition - 1].fuel_level <= track[endPosition].fuel_level))
            break;
        }
      }
      return (endPosition < track.Count ? endPosition : track.Count) - 1;
    }

    // Проверяет достоверность замеров с датчиков топлива
    private static bool CheckDeviationFuel(List<gps_data_frame> track, int startPosition, ref int endPosition)
    {
      // Returns true when the window [startPosition, endPosition] holds no real fuel change. That
      // is the case when every reading lies within the sensor tolerance of the window average, or
      // when each outlier is dismissed by a check enabled through m_changes_level_fuel. On the
      // first outlier that no check dismisses, it returns false and moves endPosition to the frame
      // before it, or to startPosition + 1 when the outlier is the first frame. An inverted range
      // also counts as no change.
      if (CorrectTrackPosition(track, ref startPosition, ref endPosition) == false)
        return true;

      // Получим среднее значение топлива заданного интервала для того чтоб проверить отклонения топлива
      int averageFuel = CalculateAverageFuel(track, startPosition, endPosition);

      // CalculateDeviation gives the absolute difference divided by the integer mean of the two
      // values, or 0 when that mean is 0. For example, average 1000 and reading 1200 give 200 /
      // 1100 ≈ 0.18. The average comes from CalculateAverageFuel, which excludes startPosition,
      // yet every position from startPosition on is tested.
      for (int position = startPosition; position <= endPosition; position++)
      {
        // Вычислим отклоения от среднего значения топлива для каждой позиции
        double currentDeviation = CalculateDeviation(averageFuel, track[position].fuel_level);

        // если вычисленное отклонение топлива для текущей позиции больше допустимого,
        // значит показания на данной позиции дребезжат
        if (currentDeviation > gps_data_frame.sensors_const.MAX_FUEL_SENSOR_TOLERANCE_FRACTION)
        {

          //1.////проверка на дефектную точку
          // если изменен уровень обработки уровня топлива
          if (m_changes_level_fuel >= 1)
          {
            // Checks run in order 1 to 5. The first one that returns true dismisses the outlier
            // and the scan moves on to the next position.
            if (CheckDefectiveFuel(track, position))
              continue;
          }

          //2.////методом анализа точек вблизи
          // если изменен уровень обработки уровня топлива
          if (m_changes_level_fuel >= 2)
          {
            if (CheckValidateFuelMethodAnalysisPointsNear(track, position))
              continue;
          }

          //3.////методом ММВ (минимум-максимум-среднее)
          // если изменен уровень обработки уровня топлива
          if (m_changes_level_fuel >= 3)
          {
            if (CheckValidateFuelMethodMMV(track, position))
              continue;
          }

          //4.////методом поиска ближайшего значения
          // если изменен уровень обработки уровня топлива
          if (m_changes_level_fuel >= 4)
          {
            if (CheckValidateFuelMethodSearchNearestValue(track, position))
              continue;
          }

          //5.////методом скользящего среднего
          // если изменен уровень обработки уровня топлива
          if (m_changes_level_fuel >= 5)
          {
            if (CheckValidateFuelMethodStepMeanValue(track, position))
              continue;
          }

          //////если все проверки не проводят на достоверность топлива для конкретной точки,
          //////значит игнорируем позицию со слишком большими амплитудами уровнями топлива
          if (startPosition == position)
            endPosition = startPosition + 1;
          else
          {
            // The pre-decrement only changes the loop variable just before returning, so the
            // effect is endPosition = position − 1.
            endPosition = position == 0 ? 0 : --position;
          }

          return false;
        }
      }
      return true;
    }

    /// <summary>
    /// Clamps both indices into [0, Count − 1] and returns false when the start then lies after the
    /// end. Callers treat false as an empty range.
    /// </summary>
    private static bool CorrectTrackPosition(List<gps_data_frame> track, ref int startPosition, ref int endPosition)
    {
      // обрабатываем входные параметры
      startPosition = startPosition < 0 ? 0 : startPosition;
      endPosition = endPosition < 0 ? 0 : endPosition;

      if (track.Count <= startPosition)
        startPosition = track.Count - 1;
      if (track.Count <= endPosition)
        endPosition = track.Count - 1;

      if (startPosition > endPosition)
        return false;

      return true;
    }

    //! метод построения графика по методу k-ближайших соседей с областью покрытия
    private static bool CheckValidateFuelMethodLR(List<gps_data_frame> track, int position)
    {
      // Dismisses an outlier when the readings just before it and just after it agree. Because
      // CalculateAverageFuel skips its first index, each side's average covers only two readings.
      // Failing that, it searches the frames reached within 900 s after position, mirrored onto
      // the left: it finds the left reading nearest the right-hand average and the right reading
      // nearest the left-hand average. It dismisses if either matches within tolerance.
      int averageFuelLeftSide = CalculateAverageFuel(track, position - 3, position - 1);
      int averageFuelRightSide = CalculateAverageFuel(track, position + 1, position + 3);
      if (CalculateDeviation(averageFuelLeftSide, averageFuelRightSide) < gps_data_frame.sensors_const.MAX_FUEL_SENSOR_TOLERANCE_FRACTION)
        return true;

      int durationSecond = (900); // длительность в секундах

      // Получим конечную позицию заданного смещения времени
      int endPosition = GetEndPosition(track, position, durationSecond) - position;

      // сместимся вправо или влево на конечную позицию смещения времени
      int startPositionLeft = position - endPosition - 1;
      int startPositionRight = position + endPosition + 1;

      startPositionLeft = (startPositionLeft < 0) ? 0 : startPositionLeft;
      startPositionRight = (track.Count <= startPositionRight) ? track.Count - 1 : startPositionRight;

      // выполним поиск ближайших значений топлива
      startPositionLeft = SearchPositionNearestValue(track, averageFuelRightSide, startPositionLeft, position - 1);
      startPositionRight = SearchPositionNearestValue(track, averageFuelLeftSide, position + 1, startPositionRight);

      // Вычислим отклонения
      double deviationLeftSide = CalculateDeviation(track[startPositionLeft].fuel_level, averageFuelRightSide);
      double deviationRightSide = CalculateDeviation(averageFuelLeftSide, track[startPositionRight].fuel_level);

      return (deviationLeftSide < gps_data_frame.sensors_const.MAX_FUEL_SENSOR_TOLERANCE_FRACTION) || (deviationRightSide < gps_data_frame.sensors_const.MAX_FUEL_SENSOR_TOLERANCE_FRACTION);
    }

    /// <summary>
    /// Dismisses an outlier when a five-frame block from the far left and one from the far right of
    /// a window around position have matching averages. The window reaches as many frames on each
    /// side as GetEndPosition finds within 900 s ahead, plus one, clamped to the track. The blocks
    /// move inward five frames per round while they stay clear of position, so position itself is
    /// never averaged.
    /// </summary>
    private static bool CheckValidateFuelMethodStepMeanValue(List<gps_data_frame> track, int position)
    {
      int durationSecond = (900); // длительность в секундах

      // Получим конечную позицию заданного интервала
      int endPosition = GetEndPosition(track, position, durationSecond) - position;

      // сместимся вправо или влево на конечную позицию смещения времени
      int startPositionLeft = position - endPosition - 1;
      int startPositionRight = position + endPosition + 1;

      startPositionLeft = (startPositionLeft < 0) ? 0 : startPositionLeft;
      startPositionRight = (track.Count <= startPositionRight) ? track.Count - 1 : startPositionRight;

      const int stepPosition = 5;

      while ((startPositionLeft + stepPosition < position) && (position < startPositionRight - stepPosition))
      {
        int averageFuelLeftSide = CalculateAverageFuel(track, startPositionLeft, startPositionLeft + stepPosition);
        int averageFuelRightSide = CalculateAverageFuel(track, startPositionRight - stepPosition, startPositionRight);
        double deviation = CalculateDeviation(averageFuelLeftSide, averageFuelRightSide);
        if (deviation < gps_data_frame.sensors_const.MAX_FUEL_SENSOR_TOLERANCE_FRACTION)
          return true;
        // сдвигаем на один интервал вперёд
        startPositionLeft += stepPosition;
        startPositionRight -= stepPosition;
      }

      return false;
    }

    //! метод построения графика по методу k-ближайших соседей
    private static bool CheckValidateFuelMethodSearchNearestValue(List<gps_data_frame> track, int position)
    {
      // Searches the frames to the left (as many as fall within 900 s to the right) for the
      // reading closest to the outlier's own value. On the right it takes only the next frame. The
      // outlier is dismissed when those two readings agree within tolerance, meaning its level is
      // echoed both before it and right after it.
      int durationSecond = (900); // длительность в секундах

      // Получим конечную позицию заданного интервала
      int endPosition = GetEndPosition(track, position, durationSecond) - position;

      // сместимся влево на конечную позицию смещения времени
      int startPositionLeft = position - endPosition - 1;
      int startPositionRight = position + 1;

      startPositionLeft = (startPositionLeft < 0) ? 0 : startPositionLeft;
      startPositionRight = (track.Count <= startPositionRight) ? track.Count - 1 : startPositionRight;

      // выполним поиск ближайших значений топлива
      startPositionLeft = SearchPositionNearestValue(track, track[position].fuel_level, startPositionLeft, position - 1);
      startPositionRight = SearchPositionNearestValue(track, track[position].fuel_level, position + 1, startPositionRight);

      // Вычислим отклонения
      double deviation = CalculateDeviation(track[startPositionLeft].fuel_level, track[startPositionRight].fuel_level);

      return deviation < gps_data_frame.sensors_const.MAX_FUEL_SENSOR_TOLERANCE_FRACTION;
    }

    // пишем метод для поиска позиции со значением топлива ближайшего к искомому значению в пределах заданного интервала
    private static int SearchPositionNearestValue(List<gps_data_frame> track, int searchValue, int startPosition, int endPosition)
    {
      // Returns the first index in the clamped range whose reading has the smallest relative
      // deviation from searchValue. For an inverted range it returns the clamped start without
      // searching.
      if (CorrectTrackPosition(track, ref startPosition, ref endPosition) == false)
        return startPosition;

      int position = startPosition;
      for (int i = startPosition + 1; i <= endPosition; i++)
      {
        double deviationi = CalculateDeviation(track[i].fuel_level, searchValue);
        double deviation = CalculateDeviation(track[position].fuel_level, searchValue);
        if (deviationi < deviation)
          position = i;
      }
      return position;
    }

    // пишем метод определения дефектной позиции
    private static bool CheckDefectiveFuel(List<gps_data_frame> track, int position)
    {
      // A zero reading is always defective. Otherwise only frames with two neighbours on each side
      // are tested. A reading is defective when it differs from the previous one by more than 0.3
      // of their mean while the readings one or two steps away on both sides agree within
      // tolerance, i.e. an isolated spike. Example: 1000, 1000, 400, 1000, 1000 marks the 400,
      // since 600 / 700 ≈ 0.86 exceeds 0.3 and its neighbours match exactly.
      if (track[position].fuel_level == 0)
        return true;

      if ((track.Count <= position + 2) || (position < 2))
        return false;

      double deviation = CalculateDeviation(track[position - 1].fuel_level, track[position].fuel_level);
      bool dangerousPoint = deviation > 0.3;

      if (dangerousPoint == true)
      {
        double deviation11 = CalculateDeviation(track[position - 1].fuel_level, track[position + 1].fuel_level);
        double deviation22 = CalculateDeviation(track[position - 2].fuel_level, track[position + 2].fuel_level);
        dangerousPoint &= ((deviation11 < gps_data_frame.sensors_const.MAX_FUEL_SENSOR_TOLERANCE_FRACTION) || (deviation22 < gps_data_frame.sensors_const.MAX_FUEL_SENSOR_TOLERANCE_FRACTION));    // проверка для остановки
      }

      return dangerousPoint;
    }

    //! метод анализа точек вблизи
    private static bool CheckValidateFuelMethodAnalysisPointsNear(List<gps_data_frame> track, int position)
    {
      // Compares the average of readings position−11 to position−2 with that of position+3 to
      // position+12, since CalculateAverageFuel skips each range's first index, and dismisses the
      // outlier when they agree. Tracks shorter than 20 frames dismiss every outlier. Near the
      // start, or on a track of exactly 20 frames, the first 20 frames are used; near the end, the
      // last 20. Equality with the tolerance also dismisses here.
      int leftPosition = position - 10 - 2;
      int rightPosition = position + 10 + 2;
      int averageValueLeft = 0;
      int averageValueRight = 0;

      // Получим среднее значение топлива заданного интервала для того чтоб проверить отклонения топлива
      if ((leftPosition < 0) || (track.Count <= 20))
      {// если на левой или на 20 точке с начала, то вычислим среднее значение топлива из первых 10 точек
        if (track.Count < 20)
          return true;

        averageValueLeft = CalculateAverageFuel(track, 0, 10);
        averageValueRight = CalculateAverageFuel(track, 10, 20);
      }
      else
      {
        if (track.Count <= rightPosition)
        {// если до точки осталось меньше 10 значит вычислим среднее для последних 20 точек(10 слева + 10 справа)
          averageValueLeft = CalculateAverageFuel(track, track.Count - 20, track.Count - 10);
          averageValueRight = CalculateAverageFuel(track, track.Count - 10, track.Count - 1);
        }
        else
        {
          averageValueLeft = CalculateAverageFuel(track, leftPosition, position - 2);
          averageValueRight = CalculateAverageFuel(track, position + 2, rightPosition);
        }
      }

      double deviation = CalculateDeviation(averageValueLeft, averageValueRight);

      return deviation <= (gps_data_frame.sensors_const.MAX_FUEL_SENSOR_TOLERANCE_FRACTION);
    }

    //! Пишем реализацию разделения интервала на три равнозначных интервала, ищем минимум, максимум и среднее значение в каждом интервале
    //! и потом сравниваем на интервале минимум между интервалом 3, то есть сравниваем первый, второй, третий интервал между собой,
    //! а потом второй, третий, четверный интервал между собой. Если везде отконение не больше 5%, пишем, что показания верные для каждого
    //! интервала и вывести окончательную линию.
    //! на первом этапе
    private static bool CheckValidateFuelMethodMMV(List<gps_data_frame> track, int position)
    {
      // Compares blocks of nine frames on either side of position. After sorting each block from
      // highest to lowest reading, it averages the top, middle and bottom thirds, and dismisses
      // the outlier as soon as one third agrees with the same third of the other block. Each round
      // uses blocks nine frames farther out. The number of rounds is (frames within 300 s ahead %
      // 9) + 1, so 12 frames give 4 rounds.
      int durationSecond = (300);      // длительность времени в секундах

      int positionLeft = 0;
      int positionRight = 0;
      int midLeftValue = 0;
      int midRightValue = 0;
      double deviation = 0;

      // Получим конечную позицию заданного интервала
      int endPosition = GetEndPosition(track, position, durationSecond) - position;

      int intervalMinMaxSize = ((endPosition % 9) + 1); // размер одного интервала

      // смещаем границы интервала, чтобы проверить интервал на достоверность из трёх равнозначных интервалов
      for (int offsetPosition = 1; offsetPosition <= intervalMinMaxSize; offsetPosition++)
      {
        // создадим два интервала данных содержащих точки топлива
        List<gps_data_frame> firstInterval = new List<gps_data_frame>();
        List<gps_data_frame> secondInterval = new List<gps_data_frame>();

        // вычислим границы интервала вокруг дребезжащей или дефектной позиции
        if (position < 9 * offsetPosition)
          position = 9 * offsetPosition;
        if (position + 9 * offsetPosition >= track.Count)
          position = track.Count - 9 * offsetPosition - 1;
        if (position < 9 * offsetPosition)
          break;

        // сформируем два интервала по 9 точек каждый
        // первый левый и второй правый
        for (int i = position - (9 * offsetPosition); i < position - 9 * (offsetPosition - 1); i++)
        {
          firstInterval.Add(track[i]);
        }

        // сортируем массив значений в первом интервале
        firstInterval.Sort(new FuelComparer());

        // In the first round the right block begins at position itself, so the outlier is part of
        // it; the left block ends just before position.
        for (int i = position + 9 * (offsetPosition - 1); i < position + 9 * offsetPosition; i++)
        {
          secondInterval.Add(track[i]);
        }

        // сортируем массив значений во втором интервале
        secondInterval.Sort(new FuelComparer());

        // в каждом интервале ищем три равнозначных интервала
        // и вычисляем модуль медианы на каждом равнозначном интервале
        for (int startStepInterval = 0; startStepInterval < 9; startStepInterval += 3)
        {
          int sumLeftValue = 0;
          int sumRightValue = 0;
          for (int stepInterval = startStepInterval; stepInterval < startStepInterval + 3; stepInterval++)
          {
            // сложим значения с левого интервала
            sumLeftValue += firstInterval[stepInterval].fuel_level;
            sumRightValue += secondInterval[stepInterval].fuel_level;
          }
          // вычислим среднее слева и справа
          midLeftValue = sumLeftValue / 3;
          midRightValue = sumRightValue / 3;

          deviation = CalculateDeviation(midLeftValue, midRightValue);
          if (deviation < gps_data_frame.sensors_const.MAX_FUEL_SENSOR_TOLERANCE_FRACTION)
            return true;
        }
      }
      return false;
    }

    // Расчет отклонения
    private static double CalculateDeviation(int value1, int value2)
    {
      // Выберем минимальное значение  2-х данных
      int minValue = value1 < value2 ? value1 : value2;

      // Выберем максимальное значение 2-х данных
      int maxValue = value1 > value2 ? value1 : value2;

      // Сложим два значения
      int sumValue = value1 + value2;

      // Вычислим среднее арифметическое между этими двумя значениями
      int averageValue = sumValue / 2;

      // Вычислим отклонение значений топлива от среднего топлива
      return averageValue != 0 ? (double)(maxValue - minValue) / averageValue : 0;
    }

    /// <summary>
    /// Checks each pair of consecutive frames with coordinates against every enabled zone linked to
    /// the current device (by IMEI on UR03 tracks, by device ID otherwise). When the two points
    /// fall on different sides of the zone boundary, an enter or leave record is added at the later
    /// frame. A visible frame with no visible frame after it ends the scan.
    /// </summary>
    private static void ProcessZones(List<reportAttentionRecord> pointsOfInterest, List<gps_data_frame> track)
    {
      // Zones are loaded by the main window only.
      if (GlobalZoneHelper.zoneHelper == null)
        return;
      // The loop advances one index at a time and skips a frame without coordinates at i − 1, so
      // each consecutive visible pair is examined exactly once.
      for (int i = 1; i < track.Count; i++)
      {
        if (track[i - 1].is_visible_point())
        {
          gps_data_frame gf = null;
          gps_data_frame currGps = track[i - 1];
          int j;
          for (j = i; j < track.Count; j++)
          {
            if (track[j].is_visible_point())
            {
              gf = track[j];
              break;
            }
          }
          if (gf == null)
            return;

          foreach (Zone zone in GlobalZoneHelper.zoneHelper.CurrentZoneList)
          {
            if (!zone.Enabled)
              continue;

            if (TrackHelper.IsUR03Track)
            {
              if (!zone.Ur03DeviceList.Contains(TrackHelper.CurrentDeviceIMEI))
                continue;
            }
            else
            {
              if (!zone.Ur02DeviceList.Contains(TrackHelper.CurrentDeviceID))
                continue;
            }

            // With working days, the later frame's local weekday must be enabled, and its local
            // time of day must lie between the local times of day of the zone's start and end,
            // inclusive. Without working days, its UTC time must lie in the zone's absolute UTC
            // range.
            if (zone.WorkingTime.Enabled)
            {
              DateTime time = gf.utc_time;
              DateTime local_time = gf.utc_time.ToLocalTime();
              DateTime zone_time_start = zone.WorkingTime.TimeBeginUTC.ToLocalTime();
              DateTime zone_time_end = zone.WorkingTime.TimeEndUTC.ToLocalTime();

              if (zone.WorkingTime.UseWorkingDays)
              {
                if (zone.WorkingTime.WorkingDays[local_time.DayOfWeek] == true &&
                    local_time.TimeOfDay >= zone_time_start.TimeOfDay &&
                    local_time.TimeOfDay <= zone_time_end.TimeOfDay)
                {
                  // времея входит в рабочее время.
                }
                else
                  continue;
              }
              else
              {
                if (time < zone.WorkingTime.TimeBeginUTC || time > zone.WorkingTime.TimeEndUTC)
                  continue;
              }

            }

            WGS84Point point0 = new WGS84Point(currGps.latitude, currGps.longitude);
            WGS84Point point1 = new WGS84Point(gf.latitude, gf.longitude);

            bool inside0 = zone.IsPointInside(point0);
            bool inside1 = zone.IsPointInside(point1);
            if (inside0 != inside1)
            {
              string status = string.Format(inside0 ? Language.Translate("LeaveTheZone") : Language.Translate("EnteredTheZone"), zone.ToString());
              pointsOfInterest.Add(new reportAttentionRecord(gf, j, status, "zones"));
            }
          }
        }
      }
    }

    /// <summary>
    /// Returns true when the two frames are at most max_distance apart. Because the test is written
    /// as !(distance &lt;= max_distance), a NaN distance counts as moving.
    /// </summary>
    private static bool IsStoppedPoints(gps_data_frame pt0, gps_data_frame pt1, double max_distance)
    {
      double distance = MapUtil.CalcDistance(pt0, pt1);
      if (!(distance <= max_distance))
        return false;
      return true;
    }

    /// <summary>
    /// Returns the status text for one frame, or null when there is nothing to report. It covers
    /// the reset reason and a GPS receiver fault. On UR03 tracks it adds the GSM/GPRS state when
    /// ReportShowGPRSStatus is on; on other tracks it adds the UR02 transceiver fault.
    /// </summary>
    private static string CheckStatus(gps_data_frame pt)
    {
      m_sensors_string_builder.Length = 0;

      if (pt.is_reset_point())
      {
        m_sensors_string_builder.Append(string.Format(Language.Translate("RebootsTheDeviceReason"), Language.Translate(pt.reset_status_string)));
      }
      if (pt.gps_receiver_bit() == false)
      {
        m_sensors_string_builder.Append(Language.Translate("HardwareErrorGpsReceiver"));
      }
      if (TrackHelper.IsUR03Track)
      {
        if (OptForm.Settings.ReportShowGPRSStatus)
        {
          // GSM/GPRS error check
          if (m_sim300_error_status == false && pt.sim300_any_error())
          {
            m_sim300_error_status = true;
            m_sensors_string_builder.Append(string.Format("{0} GSM/GPRS: {1}; ", Language.Translate("Status"), Language.Translate(pt.sim300_status_string)));
          }
          else if (m_sim300_error_status == true && pt.sim300_any_error() == false)
          {
            m_sim300_error_status = false;
            m_sensors_string_builder.Append(string.Format("{0} GSM/GPRS: {1}; ", Language.Translate("Status"), Language.Translate(pt.sim300_status_string)));
          }
        }
      }
      else
      {
        if (pt.ur02_RF_bit() == false)
        {
          m_sensors_string_builder.Append(Language.Translate("HardwareErrorTransceiverUR02") + "; ");
        }
      }

      if (m_sensors_string_builder.Length == 0)
        return null;

      return m_sensors_string_builder.ToString();
    }

    /// <summary>
    /// Describes what changed between two consecutive frames, or returns null. Pairs touching a
    /// reset frame are skipped, so a reset never produces sensor records. The panic button is
    /// checked only on UR03 tracks. Digital sensors report their new state and analog sensors both
    /// voltages; what counts as a change is decided by the frames' compare methods.
    /// </summary>
    private static string CheckSensors(gps_data_frame prev_pt, gps_data_frame curr_pt)
    {
      if (prev_pt.is_reset_point() || curr_pt.is_reset_point())
        return null;

      m_sensors_string_builder.Length = 0;

      if (TrackHelper.IsUR03Track)
      {
        if (prev_pt.alarm_button_bit() != curr_pt.alarm_button_bit())
        {
          if (curr_pt.alarm_button_bit() == true)
            m_sensors_string_builder.Append(Language.Translate("PanicButtonPressed") + "; ");
          else
            m_sensors_string_builder.Append(Language.Translate("PanicIsReset") + "; ");
        }
      }

      if (prev_pt.digital_sensor1_compare(curr_pt) == false)
      {
        if (curr_pt.digital_sensor1_bit() == true)
          m_sensors_string_builder.Append(Language.Translate("DigitalSensorN1Closed") + "; ");
        else
          m_sensors_string_builder.Append(Language.Translate("DigitalSensorN1Open") + "; ");
      }

      if (prev_pt.digital_sensor2_compare(curr_pt) == false)
      {
        if (curr_pt.digital_sensor2_bit() == true)
          m_sensors_string_builder.Append(Language.Translate("DigitalSensorN2Closed") + "; ");
        else
          m_sensors_string_builder.Append(Language.Translate("DigitalSensorN2Open") + "; ");
      }

      if (prev_pt.analog_sensor1_compare(curr_pt) == false)
      {
        m_sensors_string_builder.Append(string.Format(Language.Translate("SharpChangeInAnalogSensorNumber1") + "; ", prev_pt.analog_sensor1_volts_string(), curr_pt.analog_sensor1_volts_string()));
      }

      if (prev_pt.analog_sensor2_compare(curr_pt) == false)
      {
        m_sensors_string_builder.Append(string.Format(Language.Translate("SharpChangeInAnalogSensorNumber2") + "; ", prev_pt.analog_sensor2_volts_string(), curr_pt.analog_sensor2_volts_string()));
      }

      if (prev_pt.analog_sensor3_compare(curr_pt) == false)
      {
        m_sensors_string_builder.Append(string.Format(Language.Translate("SharpChangeInAnalogSensorNumber3") + "; ", prev_pt.analog_sensor3_volts_string(), curr_pt.analog_sensor3_volts_string()));
      }

      if (m_sensors_string_builder.Length == 0)
        return null;

      return m_sensors_string_builder.ToString();
    }

    /// <summary>
    /// Public entry point. The finally block re-enables Program.MF even when report generation
    /// throws, since GetPointsOfInterest re-enables it only when it finishes normally.
    /// </summary>
    public static void GenerateReport()
    {
      try
      {
        InternalGenerateReport();
      }
      finally
      {
        Program.MF.Enabled = true;
      }
    }

    /// <summary>
    /// Sums MapUtil.CalcDistance between consecutive frames with coordinates, bridging frames
    /// without them. After each hit, i = j, so the next leg starts at the frame just reached.
    /// </summary>
    private static double CalculateTrackDistance(List<gps_data_frame> track)
    {
      double result = 0;
      for (int i = 1; i < track.Count; i++)
      {
        gps_data_frame prev = track[i - 1];
        if (prev.is_visible_point())
        {
          for (int j = i; j < track.Count; j++)
          {
            gps_data_frame curr = track[j];
            if (curr.is_visible_point())
            {
              result += MapUtil.CalcDistance(prev, curr);
              i = j;
              break;
            }
          }
        }
      }

      return result;
    }

    /// <summary>
    /// Same walk as CalculateTrackDistance, but each leg is the hypotenuse of the ground distance
    /// and the altitude difference; 30 along the ground and 40 of climb give 50.
    /// </summary>
    private static double CalculateTrackDistanceWithAltitude(List<gps_data_frame> track)
    {
      double result = 0;
      for (int i = 1; i < track.Count; i++)
      {
        gps_data_frame prev = track[i - 1];
        if (prev.is_visible_point())
        {
          for (int j = i; j < track.Count; j++)
          {
            gps_data_frame curr = track[j];
            if (curr.is_visible_point())
            {
              double x = MapUtil.CalcDistance(prev, curr);
              double y = Math.Abs(curr.altitude - prev.altitude);

              result += Math.Sqrt(x * x + y * y);
              i = j;
              break;
            }
          }
        }
      }

      return result;
    }

    /// <summary>
    /// Projects the visible frames with MapUtil.LatLonToMercatorPoint at level 17, fits a cardinal
    /// spline with the given steps and tension, and converts each generated point back with the
    /// same level. It then sums the leg lengths. Fewer than two generated points give 0.
    /// </summary>
    private static double CalculateInterpolationTrackDistance(List<gps_data_frame> track, int steps, float tension)
    {
      double result = 0;
      List<Point> points = new List<Point>(track.Count);
      foreach (gps_data_frame gf in track)
      {
        if (gf.is_visible_point())
        {
          points.Add(MapUtil.LatLonToMercatorPoint(gf, 17).ToPoint());
        }
      }

      List<Point> gfs = new List<Point>(track.Count);

      Interpolation.CardinalSpline.GeneratePoints(gfs, points, steps, tension);
      points.Clear();
      points = null;

      for (int i = 1; i < gfs.Count; i++)
      {
        WGS84Point p0 = MapUtil.MercatorPointToLatLon(gfs[i - 1].X, gfs[i - 1].Y, 17);
        WGS84Point p1 = MapUtil.MercatorPointToLatLon(gfs[i].X, gfs[i].Y, 17);

        result += MapUtil.CalcDistance(p0, p1);
      }

      gfs.Clear();
      gfs = null;

      return result;
    }

    /// <summary>
    /// Like CalculateInterpolationTrackDistance, but adds altitude. It returns 0 for fewer than two
    /// frames, or fewer than two visible ones. Altitudes are interpolated linearly: steps values
    /// per original leg, starting at the leg's first altitude, plus the final altitude, for (n − 1)
    /// × steps + 1 values. gfaltitude[i] is paired with gfs[i] by index, so this layout must match
    /// the spline output. Example: altitudes 100 and 110 with steps 5 give 100, 102, 104, 106, 108,
    /// 110.
    /// </summary>
    private static double CalculateInterpolationTrackDistanceWithAltitude(List<gps_data_frame> track, int steps, float tension)
    {
      double result = 0;

      if (track == null || track.Count < 2)
        return 0;

      List<Point> points = new List<Point>(track.Count);
      List<float> altitude = new List<float>(track.Count);
      foreach (gps_data_frame gf in track)
      {
        if (gf.is_visible_point())
        {
          points.Add(MapUtil.LatLonToMercatorPoint(gf, 17).ToPoint());
          altitude.Add(gf.altitude);
        }
      }

      if (points.Count < 2)
        return result;

      List<Point> gfs = new List<Point>(track.Count);
      Interpolation.CardinalSpline.GeneratePoints(gfs, points, steps, tension);

      List<float> gfaltitude = new List<float>(track.Count);
      points.Clear();
      points = null;
      {
        for (int i = 1; i < altitude.Count; i++)
        {
          float diff = 0;
          diff = (altitude[i] - altitude[i - 1]) / steps;
          gfaltitude.Add(altitude[i - 1]);
          for (int j = 1; j < steps; j++)
          {
            gfaltitude.Add(altitude[i - 1] + diff * j);
          }

        }
        gfaltitude.Add(altitude[altitude.Count - 1]);

        altitude.Clear();
        altitude = null;
        for (int i = 1; i < gfs.Count; i++)
        {
          WGS84Point p0 = MapUtil.MercatorPointToLatLon(gfs[i - 1].X, gfs[i - 1].Y, 17);
          WGS84Point p1 = MapUtil.MercatorPointToLatLon(gfs[i].X, gfs[i].Y, 17);

          double x = MapUtil.CalcDistance(p0, p1);
          double y = Math.Abs(gfaltitude[i] - gfaltitude[i - 1]);

          result += Math.Sqrt(x * x + y * y);
        }

        gfs.Clear();
        gfs = null;

        return result;
      }
    }

    //! Есть ли 2 видимые точки
    private static bool TwoVisiblePointsIsExist(List<gps_data_frame> list)
    {
      // Stops as soon as the second visible frame is found. Null, or a list of fewer than two
      // frames, gives false.
      if ((list == null) || (list.Count < 2))
        return false;

      int count = 0;

      // проверка что две видимые позиции не равны null
      foreach (gps_data_frame gf in list)
      {
        if (gf.is_visible_point())
          count++;
        if (count >= 2)
          return true;
      }
      return false;
    }

    /// <summary>
    /// Sums, for each run of consecutive frames with ignition on and valid time, the span from the
    /// run's first frame to its last; a one-frame run adds nothing. Example: ignition frames at
    /// 10:00, 10:01 and 10:02, followed by one with ignition off, add two minutes. The inner loop
    /// leaves i on the frame that ended the run, or on the last frame, and the outer increment
    /// moves past it.
    /// </summary>
    private static TimeSpan getIgnitionTime(List<gps_data_frame> track)
    {
      TimeSpan timeSpan = new TimeSpan();

      for (int i = 0; i < track.Count; i++)
      {
        gps_data_frame gps = track[i];
        if (gps.is_ignition_enable() && gps.is_time_correct())
        {
          int j = -1;
          for (int z = i + 1; z < track.Count; z++)
          {
            gps_data_frame gpsNext = track[z];
            if (!gpsNext.is_ignition_enable() || !gpsNext.is_time_correct())
            {
              i = z;
              break;
            }
            i = z;
            j = z;
          }
          if (j != -1)
            timeSpan += track[j].utc_time - gps.utc_time;
        }
      }
      return timeSpan;
    }

    /// <summary>
    /// Public wrapper that uses the interpolation steps and track tension from OptForm.Settings.
    /// The int cast cuts off the fractional part.
    /// </summary>
    public static int getInterpolationTrackDistanceWithAltitude(List<gps_data_frame> track)
    {
      return (int)CalculateInterpolationTrackDistanceWithAltitude(track, OptForm.Settings.ReportInterpolationSteps, OptForm.Settings.TrackTension);
    }

    /// <summary>
    /// Consumption is the start level minus the end level plus everything refuelled, where refuels
    /// are the positive change_fuel values in pointsOfInterest. Start and end levels are integer
    /// means of five raw readings, converted with the device's calibration when present and with
    /// HwUrToHwSensor otherwise, so they share units with change_fuel. Example: start 40000, end
    /// 25000 and one refuel of 20000 give 35000. Tracks shorter than five frames give 0.
    /// </summary>
    private static void GetTrackFuelConsumption(List<gps_data_frame> track, List<reportAttentionRecord> pointsOfInterest, out int fuelConsumption)
    {
      int sumFuelLevel = 0;
      fuelConsumption = 0;

      foreach (var item in pointsOfInterest)
      {
        if (0 < item.change_fuel)
        {
          sumFuelLevel += item.change_fuel;
        }
      }

      const int SIZE = 5;
      if (track.Count < SIZE)
        return;

      // Расчитаем усредненные значения уровней топлива для вычисления расхода топлива
      gps_data_frame[] GpsTrackingMas = new gps_data_frame[SIZE];
      track.CopyTo(0, GpsTrackingMas, 0, SIZE);
      int fuelStart = GetFuelMeanValue(GpsTrackingMas);

      // The end sample starts at Count − 6, so it covers the sixth-last to second-last frames.
      // With exactly five frames, Math.Max clamps it to 0 and it equals the start sample.
      track.CopyTo(Math.Max(0, track.Count - SIZE - 1), GpsTrackingMas, 0, SIZE);
      int fuelEnd = GetFuelMeanValue(GpsTrackingMas);

      if (TrackHelper.IsUR03Track && Db.FuelCalibration.IsCalDataExist(TrackHelper.CurrentDeviceIMEI))
      {
        fuelStart = Db.FuelCalibration.ConvertValue(TrackHelper.CurrentDeviceIMEI, fuelStart);
        fuelEnd = Db.FuelCalibration.ConvertValue(TrackHelper.CurrentDeviceIMEI, fuelEnd);
      }
      else if (!TrackHelper.IsUR03Track && Db.FuelCalibration.IsCalDataExist(TrackHelper.CurrentDeviceID))
      {
        fuelStart = Db.FuelCalibration.ConvertValue(TrackHelper.CurrentDeviceID, fuelStart);
        fuelEnd = Db.FuelCalibration.ConvertValue(TrackHelper.CurrentDeviceID, fuelEnd);
      }
      else
      {
        fuelStart = FuelCalibrationBase.HwUrToHwSensor(fuelStart);
        fuelEnd = FuelCalibrationBase.HwUrToHwSensor(fuelEnd);
      }

      fuelConsumption = fuelStart - fuelEnd + sumFuelLevel;
    }

    // Получим усредненные значения
    private static int GetFuelMeanValue(gps_data_frame[] track)
    {
      // Integer mean of the frames' fuel_level. The only caller passes five-element arrays, so the
      // division is never by zero here.
      int value = 0;

      foreach (gps_data_frame tr in track)
      {
        // Рассчитаем усредненные значения
        value += tr.fuel_level;
      }
      return value / track.Length;
    }

    /// <summary>
    /// Checks that the current track has at least two frames with coordinates, then shows
    /// ReportConfigForm and stores its window and fuel check level in the static fields. It then
    /// splits the track and accumulates events, distances, consumption and ignition time per piece,
    /// writes the HTML, and lets the user save and open it. Cancelling either dialog returns
    /// silently; other early exits show a message box.
    /// </summary>
    private static void InternalGenerateReport()
    {
      track_elements_t track_elements = TrackHelper.GetTrack(false);

      if (track_elements == null)
      {
        MessageBox.Show(Language.Translate("NoDataForAnalysisToGenerateReport") + "\t", m_default_caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
        return;
      }

      if (track_elements == null || !TwoVisiblePointsIsExist(track_elements.gps_frames))
      {
        MessageBox.Show(Language.Translate("TheSelectedTrackIsNotEnoughData") + "\t", m_default_caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
        return;
      }

      ReportConfigForm reportForm = new ReportConfigForm();

      if (reportForm.ShowDialog() != DialogResult.OK)
        return;

      m_pickup_time_start = reportForm.GetStartTime();
      m_pickup_time_end = reportForm.GetEndTime();

      // Получим данные об изменениях уровня топлива
      m_changes_level_fuel = reportForm.GetChangesLevelFuel();

      // Получим данные о расходе топлива из базы данных
      float __fuel_consumption = (TrackHelper.IsUR03Track) ? Db.Ur03DataBase.GetFuelConsumption(TrackHelper.CurrentDeviceIMEI) : Ur02DataBase.GetFuelConsumption(TrackHelper.CurrentDeviceID);
      // The stored consumption figure is read by IMEI on UR03 tracks and by device ID otherwise.
      // Below it is used as liters per 100 km.
      m_fuelConsumption = __fuel_consumption / 100d;

      int distance = 0;
      int interpolation_distance = 0;
      TimeSpan ignition = new TimeSpan();

      List<reportAttentionRecord> points_of_interest = new List<reportAttentionRecord>();
      int fuelConsumption = 0;

      List<List<gps_data_frame>> track = new List<List<gps_data_frame>>();

      // Проверяем диапазон отчета. Если они равны то пропускаем функцию диапазона времени в отчетах
      TimeSpan timeCheckStart = new TimeSpan(m_pickup_time_end.Hours, m_pickup_time_end.Minutes + 1, 0);
      // The track is used whole when the window is empty (start equals end to the minute) or
      // covers the full day (start is one minute after end). TimeSpan normalises minute overflow,
      // so an end of 23:59 gives 1.00:00 with Hours 0 and Minutes 0, which matches a start of
      // 00:00.
      if ((m_pickup_time_start.Hours == m_pickup_time_end.Hours && m_pickup_time_start.Minutes == m_pickup_time_end.Minutes) ||
        (m_pickup_time_start.Hours == timeCheckStart.Hours && m_pickup_time_start.Minutes == timeCheckStart.Minutes))
      {
        track.Add(track_elements.gps_frames);
      }
      else
      {
        // Разбиваем в случае когда диапазон в отчетах не равен
        track = SplitGpsFramesOnDay(track_elements.gps_frames);
      }

      // SplitGpsFramesOnDay drops days with no frame in the window, so an empty result means the
      // window matched nothing.
      if (track.Count == 0)
      {
        MessageBox.Show(Language.Translate("AtPredeterminedTimePeriodNoData") + "\t", m_default_caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
        return;
      }
      else
      {
        // Receives each piece's event list through the out parameter. Events of all pieces are
        // appended in piece order, each list already sorted and bracketed by that piece's own
        // route start and end records.
        List<reportAttentionRecord> pointsOfInterest = new List<reportAttentionRecord>();
        foreach (var item in track)
        {
          //Рассчитываем бензин
          fuelConsumption += CalculateFuelConsumption(item, out pointsOfInterest);
          points_of_interest.AddRange(pointsOfInterest);

          // Рассчитаем пробег
          int _distance = 0, _interpolation_distance = 0;
          CalculateMileage(item, out _distance, out _interpolation_distance);
          distance += _distance;
          interpolation_distance += _interpolation_distance;

          //высчитываем время зажигания
          ignition += getIgnitionTime(item);

        }
      }

      HtmlWriter __writer = new HtmlWriter(Language.Translate("TripReport"));

      __writer.append("<table class=\"global\" border=\"0\" cellpadding=\"0\" cellspacing=\"0\">");
      __writer.append("<tbody>");

      __writer.append("<tr class=\"global_hdr\"><td class=\"global_hdr\">");
      __writer.append(string.Format(Language.Translate("MaskReportPeriod"), TrackHelper.CurrentDeviceName,
          TrackHelper.TrackBeginTime.ToString("dd MMMM yyyy, HH:mm:ss"),
          TrackHelper.TrackEndTime.ToString("dd MMMM yyyy, HH:mm:ss")));
      __writer.append("</td></tr>");

      __writer.append("<tr><td>");
      __writer.append("<br><b>" + Language.Translate("GeneralInformation") + "</b>");
      __writer.append("<table class=\"common\" style=\"text-align: left; width: 75%;\" border=\"0\" cellpadding=\"0\" cellspacing=\"0\">");
      __writer.append("<tbody>");

      // distance is in meters, printed as whole kilometers and the remaining meters; 12345 shows
      // as 12 km 345 m.
      __writer.append(string.Format("<tr><td class=\"common\">{0} *</td><td class=\"common\">{1} {2} {3} {4}</td></tr>", Language.Translate("TheRouteWithoutInterpolation"), distance / 1000, Language.Translate("Kilometer"), distance % 1000, Language.Translate("Meter")));
      __writer.append(string.Format("<tr><td class=\"common\">{0} *</td><td class=\"common\">{1} {2} {3} {4}</td></tr>", Language.Translate("TheRouteWithInterpolation"), interpolation_distance / 1000, Language.Translate("Kilometer"), interpolation_distance % 1000, Language.Translate("Meter")));
      // Estimated liters are the stored per-100 km figure times the meters, divided by 100000. For
      // example, 10 per 100 km over 250000 m gives 25.00.
      __writer.append(string.Format(CultureInfo.InvariantCulture, "<tr><td class=\"common\">{0} *</td><td class=\"common\">{1:00.00} {2}</td></tr>", Language.Translate("EstimatedFuelConsumptionWithoutInterpolation"), __fuel_consumption * distance / 100000, Language.Translate("Liters")));
      __writer.append(string.Format(CultureInfo.InvariantCulture, "<tr><td class=\"common\">{0} *</td><td class=\"common\">{1:00.00} {2}</td></tr>", Language.Translate("EstimatedFuelConsumptionWithInterpolation"), __fuel_consumption * interpolation_distance / 100000, Language.Translate("Liters")));
      __writer.append(string.Format(CultureInfo.InvariantCulture, "<tr><td class=\"common\">{0}</td><td class=\"common\">{1:00.00} {2}</td></tr>", Language.Translate("AverageFuelConsumptionPer100km"), __fuel_consumption, Language.Translate("Liters")));

      // With calibration data, fuelConsumption is divided by 1000 to show liters. Multiplying it
      // by 100 and dividing by the meters gives liters per 100 km; 35000 over 350000 m gives
      // 10.00. A negative consumption is shown as 0 in the per-100 km rows.
      if ((TrackHelper.IsUR03Track && Db.FuelCalibration.IsCalDataExist(TrackHelper.CurrentDeviceIMEI) ||
           !TrackHelper.IsUR03Track && Db.FuelCalibration.IsCalDataExist(TrackHelper.CurrentDeviceID)))
      {
        __writer.append(string.Format(CultureInfo.InvariantCulture, "<tr><td class=\"common\">{0} **</td><td class=\"common\">{1:00.00} {2}</td></tr>", Language.Translate("RealAverageFuelConsumptionOnCurrentRoute"), (double)fuelConsumption / 1000, Language.Translate("Liters")));
        __writer.append(string.Format(CultureInfo.InvariantCulture, "<tr><td class=\"common\">{0} **</td><td class=\"common\">{1:00.00} {2}</td></tr>", Language.Translate("ActualFuelConsumptionPer100kmWithoutInterpolation"), fuelConsumption < 0 ? 0 : (double)fuelConsumption * 100 / distance, Language.Translate("Liters")));
        __writer.append(string.Format(CultureInfo.InvariantCulture, "<tr><td class=\"common\">{0} **</td><td class=\"common\">{1:00.00} {2}</td></tr>", Language.Translate("ActualFuelConsumptionPer100kmWithInterpolation"), fuelConsumption < 0 ? 0 : (double)fuelConsumption * 100 / interpolation_distance, Language.Translate("Liters")));
      }
      else
      {
        // Without calibration, the total is printed in the units produced by HwUrToHwSensor, with
        // negatives shown as 0, and the per-100 km rows are printed as a fixed 00.00.
        __writer.append(string.Format(CultureInfo.InvariantCulture, "<tr><td class=\"common\">{0} **</td><td class=\"common\">{1} у.е.</td></tr>", Language.Translate("RealAverageFuelConsumptionOnCurrentRoute"), fuelConsumption < 0 ? 0 : fuelConsumption));
        __writer.append(string.Format("<tr><td class=\"common\">{0} **</td><td class=\"common\">00.00 {1}</td></tr>", Language.Translate("ActualFuelConsumptionPer100kmWithoutInterpolation"), Language.Translate("Liters")));
        __writer.append(string.Format("<tr><td class=\"common\">{0} **</td><td class=\"common\">00.00 {1}</td></tr>", Language.Translate("ActualFuelConsumptionPer100kmWithInterpolation"), Language.Translate("Liters")));
      }
      // TimeSpan's default format is used, for example 1.02:30:00 for one day and two and a half
      // hours.
      __writer.append(string.Format("<tr><td class=\"common\">{0} *</td><td class=\"common\">{1}</td></tr>", Language.Translate("TimeTheIgnition"), ignition));
      __writer.append("<tr><td class=\"hint\"> * - " + Language.Translate("IndicativeValue") + "</td><td class=\"hint\"></td></tr>");
      __writer.append("<tr><td class=\"hint\"> ** - " + Language.Translate("FuelGaugeReadingsUsed") + "</td><td class=\"hint\"></td></tr>");
      __writer.append("</tbody>");
      __writer.append("</table>");
      __writer.append("</td></tr>");

      __writer.append("<tr><td>");
      __writer.append("<br><b>" + Language.Translate("ListOfEvents") + "</b>");
      __writer.append("<table class=\"common\" style=\"width: 100%;\" border=\"0\" cellpadding=\"0\" cellspacing=\"0\">");
      __writer.append("<tbody>");

      string gmap_desc = string.Empty;
      // Only MapSource.Source0 adds the arrow hint to the place column header, and only when
      // ReportShowMap is set.
      switch (Headers.MapNetSource)
      {
        case MapSource.Source0:
          gmap_desc = OptForm.Settings.ReportShowMap ? "<br>(" + Language.Translate("GivenGreenArrow") + ")" : string.Empty;
          break;
        case MapSource.Source1:
          break;
        case MapSource.Source2:
          break;
      }

      __writer.append("<tr class=\"table_hdr\">");
      __writer.append(string.Format("<td class=\"common\" style=\"width: 50px; text-align: center; vertical-align: middle;\"><b>{0}</b></td>", Language.Translate("NumberPP")));
      __writer.append(string.Format("<td class=\"common\" style=\"width: 80px; text-align: center; vertical-align: middle;\"><b>{0}</b></td>", Language.Translate("DateAndTime")));
      __writer.append(string.Format("<td class=\"common\" style=\"width: 120px; text-align: center; vertical-align: middle;\"><b>{0}</b></td>", Language.Translate("Coordinates")));
      __writer.append(string.Format("<td class=\"common\" style=\"text-align: center; vertical-align: middle;\"><b>{0}</b></td>", Language.Translate("Event")));
      __writer.append(string.Format("<td class=\"common\" style=\"width: 425px; text-align: center; vertical-align: middle;\"><b>{0}{1}</b></td>", Language.Translate("EventPlace"), gmap_desc));
      __writer.append("</tr>");

      // Rows are numbered from 1. A record whose date is DateTime.MinValue, or whose coord or
      // iframe_link is null, gets the matching "not defined" text instead. record_style becomes
      // the row's CSS class, and desc is inserted as is.
      for (int i = 0; i < points_of_interest.Count; i++)
      {
        __writer.append(string.Format("<tr class=\"{0}\">", points_of_interest[i].record_style));
        __writer.append(string.Format("<td class=\"common\" style=\"text-align: center;\">{0}</td>", i + 1));
        __writer.append(string.Format("<td class=\"common\">{0}</td>", (points_of_interest[i].date != DateTime.MinValue ? points_of_interest[i].date.ToString("dd.MM.yyyy HH:mm:ss") : Language.Translate("TimeIsNotDefined"))));
        __writer.append(string.Format("<td class=\"common\">{0}</td>", (points_of_interest[i].coord != null ? points_of_interest[i].coord : Language.Translate("TheCoordinatesAreNotDefined"))));
        __writer.append(string.Format("<td class=\"common\">{0}</td>", points_of_interest[i].desc));
        __writer.append(string.Format("<td class=\"common\" style=\"width: 425px; text-align: center;\">{0}</td>", (points_of_interest[i].iframe_link != null ? points_of_interest[i].iframe_link : Language.Translate("TheCoordinatesAreNotDefined"))));
        __writer.append("</tr>");
      }

      __writer.append("</tbody>");
      __writer.append("</table>");
      __writer.append("</td></tr>");
      __writer.append("</tbody>");
      __writer.append("</table>");

      // The default file name carries the current local time. LastSaveOpenDir is updated only
      // after the user confirms, and a failed save returns before the file is opened.
      SaveFileDialog sfd = new SaveFileDialog();

      sfd.AddExtension = true;
      sfd.CheckPathExists = true;
      sfd.CheckFileExists = false;
      sfd.DefaultExt = "html";
      sfd.FileName = string.Format("{0} {1}.html", Language.Translate("Report"), DateTime.Now.ToString("dd MMMM yyyy HH.mm.ss"));
      sfd.Filter = "HTML files (*.html;*.htm)|*.html;*.htm|All files (*.*)|*";
      sfd.InitialDirectory = Headers.LastSaveOpenDir;
      sfd.SupportMultiDottedExtensions = true;
      sfd.Title = Language.Translate("SaveTheReportAs");
      sfd.ValidateNames = true;

      if (sfd.ShowDialog() != DialogResult.OK)
        return;

      Headers.LastSaveOpenDir = Path.GetDirectoryName(sfd.FileName);

      try
      {
        __writer.save(sfd.FileName);
      }
      catch (Exception e)
      {
        MessageBox.Show(string.Format(Language.Translate("UnableToSaveTheReportFile") + "\t\n\n" + Language.Translate("ErrorMessage") + "\t\n{0}\t", e.Message),
            m_default_caption,
            MessageBoxButtons.OK,
            MessageBoxIcon.Error);
        return;
      }

      // The default file name contains spaces, so on Unix the path is quoted for xdg-open;
      // elsewhere Process.Start opens the file with its associated program. Any failure is shown
      // in a message box rather than thrown.
      try
      {
        // As Help's manual: on Unix the report is handed to xdg-open by name.
        if (Environment.OSVersion.Platform == PlatformID.Unix) { Process.Start("xdg-open", "\"" + sfd.FileName + "\""); return; }
        Process.Start(sfd.FileName);
      }
      catch (Exception u)
      {
        MessageBox.Show(string.Format(Language.Translate("CanNotOpenFileReport") + "\t\n\"{0}\"\t\n\n" + Language.Translate("ErrorMessage") + "\t\n{1}\t", sfd.FileName, u.Message), m_default_caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
    }

    /// <summary>
    /// Public per-piece entry point. It turns the parking and satellite-loss settings from minutes
    /// into seconds (5 becomes 300) before calling GetPointsOfInterest, then computes consumption
    /// from the same events. The event list is returned through the out parameter.
    /// </summary>
    public static int CalculateFuelConsumption(List<gps_data_frame> points, out List<reportAttentionRecord> points_of_interest_list)
    {
      // Рассчитаем все подозрительные точки для параметров отчета
      points_of_interest_list = GetPointsOfInterest(points, OptForm.Settings.ReportParkingRadius, (uint)(OptForm.Settings.ReportParkingTime * 60), (uint)(OptForm.Settings.ReportNoSatellitesTime * 60));

      // Определим колличество топлива
      int fuelConsumtion = 0;
      GetTrackFuelConsumption(points, points_of_interest_list, out fuelConsumtion);
      return fuelConsumtion;
    }

    /// <summary>
    /// Both figures include altitude. The interpolated one is skipped and set to 0 when the plain
    /// distance is 0, and both are cut to whole meters.
    /// </summary>
    public static void CalculateMileage(List<gps_data_frame> points, out int distance, out int interpolation_distance)
    {
      // Рассчитаем пробег
      distance = (int)CalculateTrackDistanceWithAltitude(points);
      interpolation_distance = distance == 0 ? 0 : (int)CalculateInterpolationTrackDistanceWithAltitude(points, OptForm.Settings.ReportInterpolationSteps, OptForm.Settings.TrackTension);
    }

    // Пишем в листе точек, которым будем пользоваться далее и дату дня сохранения точки
    private static List<List<gps_data_frame>> SplitGpsFramesOnDay(List<gps_data_frame> list)
    {
      // Groups frames by local calendar day, in their given order, and keeps only those whose
      // local time of day, to the second, lies in the window. A start after the end means the
      // window crosses midnight, so times at or after the start or at or before the end are kept.
      // The day split still happens at midnight, giving one evening piece and one morning piece.
      // Days that keep no frame produce no piece.
      List<List<gps_data_frame>> track = new List<List<gps_data_frame>>();

      List<gps_data_frame> trackByDay = new List<gps_data_frame>();

      // The 1900-01-01 value marks that no frame has been seen yet. The first frame replaces it,
      // so the first group starts without a split.
      DateTime dateTimeDefault = new DateTime(1900, 1, 1);
      DateTime oldDateTime = dateTimeDefault;

      // разбиваем трек по дням
      foreach (var item in list)
      {
        DateTime newDateTime = item.utc_time.ToLocalTime();
        if (oldDateTime == dateTimeDefault)
          oldDateTime = newDateTime;

        // Добавим диапазон времени в циклы, проверяем дату, и полученные данные из диапазона
        if (oldDateTime.Year != newDateTime.Year ||
            oldDateTime.Month != newDateTime.Month ||
            oldDateTime.Day != newDateTime.Day)
        {
          // A change of day closes the current group only if it holds frames; otherwise the new
          // day continues in the same empty list.
          if (trackByDay.Count != 0)
          {
            track.Add(trackByDay);
            trackByDay = new List<gps_data_frame>();
          }
          oldDateTime = newDateTime;
        }
        TimeSpan timeSpan = new TimeSpan(newDateTime.Hour, newDateTime.Minute, newDateTime.Second);
        if (m_pickup_time_start <= m_pickup_time_end)
        {
          if (m_pickup_time_start <= timeSpan && timeSpan <= m_pickup_time_end)
          {
            trackByDay.Add(item);
          }
        }
        else
        {
          if (m_pickup_time_start <= timeSpan || timeSpan <= m_pickup_time_end)
          {
            trackByDay.Add(item);
          }
        }
      }
      if (trackByDay.Count != 0)
        track.Add(trackByDay);

      return track;
    }
  }
}
