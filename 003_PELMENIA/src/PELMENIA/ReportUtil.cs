/*
 * Builds an HTML trip report from a GPS frame track. The track is first split into per-day pieces
 * that fall inside a configured daily time window. Each piece is scanned for attention events
 * (parkings, satellite loss, device resets, status and sensor changes, sharp fuel-level changes),
 * and its mileage with and without spline interpolation, ignition time and fuel consumption are
 * summed. GenerateReport goes through InternalGenerateReport, which reads settings into the static
 * fields m_pickup_time_start, m_pickup_time_end and m_changes_level_fuel; SplitGpsFramesOnDay and
 * CheckDeviationFuel read those fields later, so they must be set first. Fuel changes are found by
 * walking the track in windows of about 300 seconds: CheckDeviationFuel looks for a reading that
 * the enabled validation methods cannot explain, and CalculateFuelLevel measures the change around
 * it. All state is static and shared between calls, including one StringBuilder and a GSM/GPRS
 * error flag that persists from frame to frame.
 */
using System;
using System.Collections.Generic;
using drarorio;
using System.Drawing;
using Interpolation;
using garvedex;

namespace PELMENIA
{
    public static class ReportUtil
    {
        #region Constants
        /// <summary>
        /// Default start of the daily report window, in the "HH:mm" form that StringToTimeSpan
        /// parses.
        /// </summary>
        private const string TIME_MIN = "00:00";
        /// <summary>
        /// Default end of the daily report window; GetEndTime extends it to second 59 of this
        /// minute.
        /// </summary>
        private const string TIME_MAX = "23:59";
        /// <summary>
        /// Caption for every message box this class shows; it is translated once, when the type is
        /// initialized.
        /// </summary>
        private readonly static string m_default_caption = Language.Translate("ReportGenerator");
        #endregion

        #region Helper Fields
        /// <summary>
        /// Scratch buffer shared by CheckStatus and CheckSensors. Each of them clears it before
        /// appending, and each returns a new string from ToString, so a later reuse does not change
        /// text that was already returned.
        /// </summary>
        private static System.Text.StringBuilder m_sensors_string_builder = new System.Text.StringBuilder(512);
        /// <summary>
        /// Holds whether the last GSM/GPRS status that CheckStatus reported was an error, so only
        /// the changes between error and no error produce text. Only those changes reset it, so it
        /// carries over from one track, and one report, to the next.
        /// </summary>
        private static bool m_sim300_error_status = false;
        /// <summary>
        /// Set by InternalGenerateReport to the device's per-100 km consumption divided by 100.
        /// </summary>
        private static double m_fuelConsumption = 0;
        /// <summary>
        /// Number of extra validation methods, 0 to 5, that CheckDeviationFuel tries before it
        /// accepts a fuel reading as a real change. It is read from the INI key
        /// "changes_level_fuel" with a default of 3, and each level enables one more method in a
        /// fixed order.
        /// </summary>
        private static int m_changes_level_fuel = 0;
        #endregion

        #region Helper Class
        /// <summary>
        /// Orders frames by fuel_level from highest to lowest. CheckValidateFuelMethodMMV relies on
        /// this order so that triple 0 of a sorted block holds its three highest readings.
        /// </summary>
        public class FuelComparer : IComparer<gps_data_frame>
        {
            /// <summary>
            /// Returns -1 when x has more fuel, so x comes first. For example, 500 against 300
            /// gives -1 and 300 against 500 gives 1; equal levels give 0 and keep no particular
            /// order.
            /// </summary>
            public int Compare(gps_data_frame x, gps_data_frame y)
            {
                if (x.fuel_level > y.fuel_level)
                {
                    return -1;
                }
                else if (x.fuel_level < y.fuel_level)
                {
                    return 1;
                }

                return 0;
            }
        }
        #endregion

        #region Helper Functions
        /// <summary>
        /// Collects report events for one track in several passes: parkings, long satellite losses,
        /// resets with the first time and fix after them, status texts, sensor changes, then fuel
        /// changes from ProcessFuel. After sorting, route start and end records are added at index
        /// 0 and at the end. Each record keeps the frame index it refers to. The track must not be
        /// empty, since track[0] and track[count] are read at the end.
        /// </summary>
        private static List<reportAttentionRecord> GetPointsOfInterest(List<gps_data_frame> track, double parking_radius, uint min_parking_time_sec, uint min_no_satellites_time_sec)
        {
            List<reportAttentionRecord> list = new List<reportAttentionRecord>();
            // count is the last valid index; the satellite-loss pass uses it to detect the final
            // frame, and the end-of-route record uses it.
            int count = track.Count - 1;
            int parking_count = 1;

            #region Stop analisys
            // Parking pass. From each visible frame, later visible frames are accepted while each
            // stays within parking_radius of that first frame pt0, not of the previous frame;
            // frames without a fix are stepped over. delta_time_sec ends as the time from pt0 to
            // the last visible frame still inside the radius.
            for (int i = 0; i < track.Count; ++i)
            {
                gps_data_frame pt0 = track[i];

                if (pt0.is_visible_point())
                {
                    uint delta_time_sec = 0;
                    int j;

                    for (j = i + 1; j < track.Count; j++)
                    {
                        gps_data_frame pt1 = track[j];

                        if (!pt1.is_visible_point())
                        {
                            continue;
                        }

                        // Distance is always measured from pt0, so a slow drift away ends the
                        // parking once the total displacement exceeds the radius.
                        if (!IsStoppedPoints(pt0, pt1, parking_radius))
                        {
                            break;
                        }

                        delta_time_sec = pt1.seconds - pt0.seconds;
                    }

                    // Example with a radius of 50 and a minimum of 300 s: visible frames at 0,
                    // 100, 250 and 400 s stay within 50 of pt0 and the next one is 120 away.
                    // delta_time_sec is 400, so a start record is made at i and an end record at
                    // j, which is the first frame that left the radius.
                    if (delta_time_sec >= min_parking_time_sec)
                    {
                        // If the inner loop ran out of frames without leaving the radius, j equals
                        // track.Count and is pulled back to the last index.
                        if (j >= track.Count)
                        {
                            j = track.Count - 1;
                        }

                        list.Add(new reportAttentionRecord(track[i], i, string.Format("{0} №{1}", Language.Translate("StartParking"), parking_count),
                            delta_time_sec, "parking"));
                        // Both records of one parking carry the same number; the post-increment
                        // advances the counter only after the end record.
                        list.Add(new reportAttentionRecord(track[j], j, string.Format("{0} №{1}", Language.Translate("EndParking"), parking_count++),
                            "parking"));
                        // The outer loop's ++i then resumes after j, so the frame that ended a
                        // parking is not tried as the start of the next one.
                        i = j;
                    }
                }
            }
            #endregion

            // Satellite-loss pass. A frame with a correct time but no visible fix opens a gap,
            // which lasts until the next visible frame.
            int lost_satellite_count = 1;
            for (int i = 0; i < track.Count; ++i)
            {
                gps_data_frame pt0 = track[i];

                if (pt0.is_time_correct() && !pt0.is_visible_point())
                {
                    uint delta_time_sec = 0;
                    int j;

                    for (j = i + 1; j < track.Count; ++j)
                    {
                        gps_data_frame pt1 = track[j];

                        if (pt1.is_visible_point())
                        {
                            // The gap's duration runs to the first frame that has a fix again; j
                            // stays on that frame and becomes the end record.
                            delta_time_sec = pt1.seconds - pt0.seconds;
                            break;
                        }

                        // No fix was found before the last frame. The loop searches backward for
                        // the last frame with a correct time, which gives the end index and the
                        // duration.
                        if (j == count)
                        {
                            for (int k = j; k > i; --k)
                            {
                                if (track[k].is_time_correct())
                                {
                                    delta_time_sec = track[k].seconds - pt0.seconds;
                                    j = k;
                                    break;
                                }
                            }
                            break;
                        }
                    }

                    // A gap shorter than min_no_satellites_time_sec produces no records, but the
                    // scan still skips past it below.
                    if (delta_time_sec >= min_no_satellites_time_sec)
                    {
                        list.Add(new reportAttentionRecord(track[i], i, string.Format("{0} №{1}",
                            Language.Translate("StartTheContinuedLossOfSatellites"), lost_satellite_count),
                            delta_time_sec, "lost_satellite"));

                        list.Add(new reportAttentionRecord(track[j], j, string.Format("{0} №{1}",
                            Language.Translate("EndTheContinuedLossOfSatellites"), lost_satellite_count++), "lost_satellite"));
                    }
                    // Jumping to j, whether or not records were added, means a frame inside a gap
                    // never starts another gap.
                    i = j;
                }
            }

            // Add device reset analyzer
            gps_data_frame tmp_pt = null;
            // These hold the indices already reported as "first satellite" and "coordinates after
            // reboot". When two resets lead to the same later frame, the inner loops stop on the
            // stored index instead of adding a duplicate record.
            int satellite_index = -1, coord_index = -1;

            for (int i = 0; i < track.Count; ++i)
            {
                gps_data_frame pt = track[i];

                // tmp_pt follows the latest frame with a correct time. A reset record is placed on
                // that frame, because the reset frame itself may not have a usable time.
                if (pt.is_time_correct())
                {
                    tmp_pt = pt;
                }

                // CheckStatus returns null when the frame has nothing to report.
                string sensors = CheckStatus(pt);

                if (sensors != null)
                {
                    // For a reset, three records are added: the alert itself, then the first later
                    // frame with a correct time, then the first visible frame after that one.
                    if (pt.is_reset_point())
                    {
                        list.Add(new reportAttentionRecord(tmp_pt == null ? pt : tmp_pt, i, sensors, "alert"));

                        for (int j = i + 1; j < track.Count; ++j)
                        {
                            gps_data_frame satellite_pt = track[j];

                            if (satellite_pt.is_time_correct())
                            {
                                // The next time-correct frame was already reported for an earlier
                                // reset, so no duplicate is added.
                                if (satellite_index == j)
                                {
                                    break;
                                }
                                satellite_index = j;

                                list.Add(new reportAttentionRecord(satellite_pt, j, Language.Translate("RecordedTheFirstSatelliteAfterReboot"),
                                    "found_satellite"));

                                for (int k = j + 1; k < track.Count; ++k)
                                {
                                    gps_data_frame coord_pt = track[k];
                                    if (coord_pt.is_visible_point())
                                    {
                                        if (coord_index == k)
                                        {
                                            break;
                                        }
                                        coord_index = k;

                                        list.Add(new reportAttentionRecord(coord_pt, k, Language.Translate("TheCoordinatesAfterReboot"),
                                            "found_satellite"));
                                        break;
                                    }
                                }

                                break;
                            }
                        }
                    }
                    else
                    {
                        // Status text that is not caused by a reset is added on the frame itself,
                        // with the "other" style.
                        list.Add(new reportAttentionRecord(pt, i, sensors, "other"));
                    }
                }

                // Sensor changes are found by comparing each frame with the next; any change is
                // recorded on the later frame.
                int nextiter = i + 1;

                if (nextiter < track.Count)
                {
                    sensors = CheckSensors(pt, track[nextiter]);

                    if (sensors != null)
                    {
                        list.Add(new reportAttentionRecord(track[nextiter], nextiter, sensors, "sensors"));
                    }
                }
            }

            // Walks the track's visible frames in pairs; the event list is passed in alongside it.
            ProcessZones(list, track);

            // Adds the fuel-change records, each carrying its signed change in change_fuel, which
            // GetTrackFuelConsumption reads later.
            ProcessFuel(list, track);

            // Orders the events with reportAttentionRecord's own comparison. The route start and
            // end records are added after sorting, so they stay first and last.
            list.Sort();
            list.Insert(0, new reportAttentionRecord(track[0], 0, Language.Translate("TheRouteStarts")));
            list.Add(new reportAttentionRecord(track[count], count, Language.Translate("EndOfRoute")));

            return list;
        }

        /// <summary>
        /// Walks the track in windows of about 300 s. CheckDeviationFuel tests each window, and
        /// when it finds a reading it cannot explain it pulls k back to just before that reading.
        /// CalculateFuelLevel then measures the change from there and moves k to the frame where
        /// the change ends. The next window starts at k + 1; when there is no outlier, k stays at
        /// the window end.
        /// </summary>
        private static void ProcessFuel(List<reportAttentionRecord> pointsOfInterest, List<gps_data_frame> track)
        {
            int k;
            for (int i = 0; i < track.Count; i = k + 1)
            {
                // Example with frames every 10 s starting at i = 0: GetEndPosition returns 29,
                // because frame 30 is already 300 s away, and the +2 makes k equal 31, before it
                // is clamped to the last index.
                k = GetEndPosition(track, i, 300) + 2;
                k = k >= track.Count ? track.Count - 1 : k;

                // The window handed to CheckDeviationFuel starts one frame before i, so it
                // overlaps the end of the previous window.
                if (!CheckDeviationFuel(track, i > 0 ? i - 1 : 0, ref k))
                {
                    int fuelPositionMin;
                    int fuelPositionMax;
                    // fuel is the raw signed change: positive for a rise, where the minimum comes
                    // before the maximum, and zero or negative for a drop.
                    int fuel = CalculateFuelLevel(track, ref k, out fuelPositionMin, out fuelPositionMax);
                    string beginChange = Language.Translate("TheDramaticChangeInTheLevelOfFuel") + " ";

                    // Values are converted in one of three ways: by calibration data keyed by IMEI
                    // for UR03 tracks, by calibration data keyed by device ID for other tracks, or
                    // with FuelCalibrationBase.HwUrToHwSensor when no calibration data exists.
                    // "from" is the reading before the change and "to" the reading after it, so
                    // fuel is recomputed from the converted values.
                    if (TrackHelper.IsUR03Track && Db.FuelCalibration.IsCalDataExist(TrackHelper.CurrentDeviceIMEI))
                    {
                        int fromFuel = Db.FuelCalibration.ConvertValue(TrackHelper.CurrentDeviceIMEI, track[fuel > 0 ? fuelPositionMin : fuelPositionMax].fuel_level);
                        int toFuel = Db.FuelCalibration.ConvertValue(TrackHelper.CurrentDeviceIMEI, track[fuel > 0 ? fuelPositionMax : fuelPositionMin].fuel_level);
                        fuel = toFuel - fromFuel;
                        // Converted values are split for the mask into a whole part and a
                        // two-digit part; for example, 45270 gives 45 and 27.
                        beginChange += string.Format(Language.Translate("MaskFromToLiters"), fromFuel / 1000, fromFuel % 1000 / 10, toFuel / 1000, toFuel % 1000 / 10);
                    }
                    else if (!TrackHelper.IsUR03Track && Db.FuelCalibration.IsCalDataExist(TrackHelper.CurrentDeviceID))
                    {
                        int fromFuel = Db.FuelCalibration.ConvertValue(TrackHelper.CurrentDeviceID, track[fuel > 0 ? fuelPositionMin : fuelPositionMax].fuel_level);
                        int toFuel = Db.FuelCalibration.ConvertValue(TrackHelper.CurrentDeviceID, track[fuel > 0 ? fuelPositionMax : fuelPositionMin].fuel_level);
                        fuel = toFuel - fromFuel;
                        beginChange += string.Format(Language.Translate("MaskFromToLiters"), fromFuel / 1000, fromFuel % 1000 / 10, toFuel / 1000, toFuel % 1000 / 10);
                    }
                    else
                    {
                        int fromFuelHw = FuelCalibrationBase.HwUrToHwSensor(track[fuel > 0 ? fuelPositionMin : fuelPositionMax].fuel_level);
                        int toFuelHw = FuelCalibrationBase.HwUrToHwSensor(track[fuel > 0 ? fuelPositionMax : fuelPositionMin].fuel_level);
                        fuel = toFuelHw - fromFuelHw;
                        beginChange += string.Format(Language.Translate("MaskFromToUE"), fromFuelHw, toFuelHw);
                    }

                    // The record is always placed on the minimum's frame, whichever way the level
                    // moved.
                    pointsOfInterest.Add(new reportAttentionRecord(track[fuelPositionMin], fuelPositionMin, beginChange, "sensors", fuel));
                }
            }
        }

        /// <summary>
        /// Returns the last index whose time is less than durationSecond after startPosition's
        /// time. It stops early at the frame before time runs backward, and returns the last index
        /// if the track ends first. A start past the end is clamped to the last index. When the
        /// very next frame is already too far away, startPosition itself is returned.
        /// </summary>
        private static int GetEndPosition(List<gps_data_frame> track, int startPosition, int durationSecond)
        {
            if (track.Count <= startPosition)
            {
                startPosition = track.Count - 1;
            }

            DateTime beginTime = track[startPosition].utc_time;
            // Builds hours, minutes and seconds from the duration; 300 gives 0:05:00 and 900 gives
            // 0:15:00.
            TimeSpan etalonTime = new TimeSpan((durationSecond / 60 / 60) % 60, (durationSecond / 60) % 60, durationSecond % 60);

            for (int i = startPosition + 1; i < track.Count; i++)
            {
                DateTime currentTime = track[i].utc_time;
                DateTime prevTime = track[i - 1].utc_time;
                TimeSpan segmentTime = currentTime - beginTime;

                // A frame whose time is earlier than its predecessor's ends the window, so a
                // backward time jump never spans a measured segment.
                if (segmentTime >= etalonTime || prevTime > currentTime)
                {
                    return i = i - 1;
                }
            }

            return track.Count - 1;
        }

        /// <summary>
        /// Measures one fuel change. It takes a 300 s window from startPosition plus two frames,
        /// moves one frame back, and finds the lowest and highest non-defective readings. Their
        /// order gives the direction. FoundPositionFuelLevelHeightEnd then follows the trend past
        /// the window, and the result is the end reading minus the opposite extreme. startPosition
        /// is moved to the extreme where the change ends, so ProcessFuel continues after it.
        /// </summary>
        private static int CalculateFuelLevel(List<gps_data_frame> track, ref int startPosition, out int fuelPositionMin, out int fuelPositionMax)
        {
            int endPosition = GetEndPosition(track, startPosition, 300);
            endPosition = endPosition + 2 >= track.Count ? track.Count - 1 : endPosition + 2;

            startPosition = startPosition - (startPosition > 0 ? 1 : 0);
            fuelPositionMin = FoundPositionFuelLevelMin(track, startPosition, endPosition);
            fuelPositionMax = FoundPositionFuelLevelMax(track, startPosition, endPosition);
            // A minimum found before the maximum means the level rose. Equal indices, as in a flat
            // window, count as a drop.
            bool IsFuelHeight = fuelPositionMin < fuelPositionMax;

            // Follows the trend beyond the window; the returned index is the last frame that still
            // continued it.
            endPosition = FoundPositionFuelLevelHeightEnd(track, IsFuelHeight, endPosition);
            if (IsFuelHeight)
            {
                // If the extended trend reached higher, its end becomes the new maximum; otherwise
                // the end is pulled back to the old maximum.
                if (track[endPosition].fuel_level > track[fuelPositionMax].fuel_level)
                {
                    fuelPositionMax = endPosition;
                }
                else
                {
                    endPosition = fuelPositionMax;
                }
            }
            else
            {
                // For a drop, the extended end replaces the minimum only if it went lower;
                // otherwise the end is set back to the minimum.
                if (track[fuelPositionMin].fuel_level > track[endPosition].fuel_level)
                {
                    fuelPositionMin = endPosition;
                }
                else
                {
                    endPosition = fuelPositionMin;
                }
            }

            // Example: a minimum of 300 at index 12 and a maximum of 520 at index 15 give a rise
            // of 520 - 300 = 220. For a drop the end is the minimum, so the result is the minimum
            // minus the maximum, which is zero or less.
            int fuel = track[endPosition].fuel_level - (IsFuelHeight ? track[fuelPositionMin].fuel_level : track[fuelPositionMax].fuel_level);
            // The caller's position becomes the extreme at which the change ends.
            startPosition = IsFuelHeight ? fuelPositionMax : fuelPositionMin;
            return fuel;
        }

        /// <summary>
        /// Returns the index of the lowest reading in [startPosition, endPosition], skipping frames
        /// that CheckDefectiveFuel rejects. The start frame is taken as the first candidate without
        /// that check. A tie keeps the earlier index, because only a strictly lower value replaces
        /// it.
        /// </summary>
        private static int FoundPositionFuelLevelMin(List<gps_data_frame> track, int startPosition, int endPosition)
        {
            int resultPos = startPosition;

            for (int i = startPosition + 1; i <= endPosition; i++)
            {
                if (track[resultPos].fuel_level > track[i].fuel_level && !CheckDefectiveFuel(track, i))
                {
                    resultPos = i;
                }
            }

            return resultPos;
        }

        /// <summary>
        /// Same scan as FoundPositionFuelLevelMin, but for the highest reading; ties also keep the
        /// earlier index.
        /// </summary>
        private static int FoundPositionFuelLevelMax(List<gps_data_frame> track, int startPosition, int endPosition)
        {
            int resultPos = startPosition;

            for (int i = startPosition + 1; i <= endPosition; i++)
            {
                if (track[resultPos].fuel_level < track[i].fuel_level && !CheckDefectiveFuel(track, i))
                {
                    resultPos = i;
                }
            }

            return resultPos;
        }

        /// <summary>
        /// Integer mean of the frames after startPosition up to endPosition; the start frame itself
        /// is not included. A defective frame is replaced by the frame after it, or is dropped when
        /// it is the last frame. Example with start 0 and end 3, levels 500, 0, 510 at indices 1 to
        /// 3: the sum is 500 + 510 and the divisor is 3 - 1 = 2, giving 505. It returns 0 when the
        /// range is empty after clamping or the divisor is zero.
        /// </summary>
        private static int CalculateAverageFuel(List<gps_data_frame> track, int startPosition, int endPosition)
        {
            if (!CorrectTrackPosition(track, ref startPosition, ref endPosition))
            {
                return 0;
            }

            int fuelSum = 0;
            int defectiveCount = 0;

            for (int j = startPosition + 1; j <= endPosition; j++)
            {
                if (CheckDefectiveFuel(track, j))
                {
                    ++defectiveCount;

                    if (j >= endPosition)
                    {
                        break;
                    }

                    ++j;
                }

                fuelSum += track[j].fuel_level;
            }

            // The divisor is the number of frames after the start minus the defective ones; start
            // equal to end gives 0, handled below.
            int result = endPosition - startPosition - defectiveCount;

            if (result == 0)
            {
                return 0;
            }

            return fuelSum / result;
        }

        /// <summary>
        /// Scans forward from endPosition + 1 while the fuel trend continues and returns the index
        /// before the first frame that breaks it, or the last index if none does. For a rise, the
        /// trend breaks on the first drop; a defective frame is stepped over by comparing against
        /// the frame after it. For a drop, each step must fall by a deviation above 0.05.
        /// </summary>
        private static int FoundPositionFuelLevelHeightEnd(List<gps_data_frame> track, bool fuelHeight, int endPosition)
        {
            for (endPosition++; endPosition < track.Count; endPosition++)
            {
                if (fuelHeight)
                {
                    int endPositionMin = endPosition;
                    bool checkDefecive = CheckDefectiveFuel(track, endPosition);

                    if (checkDefecive)
                    {
                        // A defective frame is compared by using the next frame instead, unless it
                        // is the last frame.
                        endPositionMin += endPositionMin + 1 < track.Count ? 1 : 0;
                    }

                    if (track[endPosition - 1].fuel_level > track[endPositionMin].fuel_level)
                    {
                        break;
                    }

                    if (checkDefecive)
                    {
                        endPosition = endPositionMin;
                    }
                }
                else
                {
                    double fuelDeviation = CalculateDeviation(track[endPosition - 1].fuel_level, track[endPosition].fuel_level);
                    // Example: 400 to 370 has a deviation of 30/385, about 0.078, so the drop
                    // continues; 400 to 390 has about 0.025, so the scan stops.
                    bool checkMinDeviation = fuelDeviation > 0.05;

                    if (!checkMinDeviation || track[endPosition - 1].fuel_level <= track[endPosition].fuel_level)
                    {
                        break;
                    }
                }
            }

            // endPosition points at the frame that broke the trend, or at Count when the loop ran
            // out; in both cases the frame before it is returned.
            return (endPosition < track.Count ? endPosition : track.Count) - 1;
        }

        /// <summary>
        /// Returns true when every reading in [startPosition, endPosition] is within
        /// MAX_FUEL_SENSOR_TOLERANCE_FRACTION of the window average, or is excused by one of the
        /// methods that m_changes_level_fuel enables. Otherwise it returns false and moves
        /// endPosition to the frame before the first unexcused reading, or to startPosition + 1
        /// when that reading is the start itself. A range that is empty after clamping counts as no
        /// change.
        /// </summary>
        private static bool CheckDeviationFuel(List<gps_data_frame> track, int startPosition, ref int endPosition)
        {
            if (!CorrectTrackPosition(track, ref startPosition, ref endPosition))
            {
                return true;
            }

            int averageFuel = CalculateAverageFuel(track, startPosition, endPosition);

            for (int i = startPosition; i <= endPosition; i++)
            {
                // Each reading is measured against the average of the whole window, not against
                // its neighbours.
                double averageFuelDeviation = CalculateDeviation(averageFuel, track[i].fuel_level);

                if (averageFuelDeviation > gps_data_frame.sensors_const.MAX_FUEL_SENSOR_TOLERANCE_FRACTION)
                {
                    // The levels add methods in a fixed order: 1 defective spike, 2 averages of
                    // nearby frames, 3 sorted block means, 4 nearest values, 5 stepping block
                    // means. With the default of 3, only the first three are tried.
                    if (m_changes_level_fuel >= 1 && CheckDefectiveFuel(track, i))
                    {
                        continue;
                    }

                    if (m_changes_level_fuel >= 2 && CheckValidateFuelMethodAnalysisPointsNear(track, i))
                    {
                        continue;
                    }

                    if (m_changes_level_fuel >= 3 && CheckValidateFuelMethodMMV(track, i))
                    {
                        continue;
                    }

                    if (m_changes_level_fuel >= 4 && CheckValidateFuelMethodSearchNearestValue(track, i))
                    {
                        continue;
                    }

                    if (m_changes_level_fuel >= 5 && CheckValidateFuelMethodStepMeanValue(track, i))
                    {
                        continue;
                    }

                    // If the unexcused reading is the window's first frame, the end is set one
                    // past it so that CalculateFuelLevel still gets a non-empty range.
                    if (startPosition == i)
                    {
                        endPosition = startPosition + 1;
                    }
                    else
                    {
                        endPosition = i != 0 ? --i : 0;
                    }
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Clamps both indices into [0, Count - 1] and returns false only when start ends up after
        /// end. Example with 40 frames: (-2, 50) becomes (0, 39) and returns true, while (30, 10)
        /// stays as it is and returns false.
        /// </summary>
        private static bool CorrectTrackPosition(List<gps_data_frame> track, ref int startPosition, ref int endPosition)
        {
            if (startPosition < 0)
            {
                startPosition = 0;
            }

            if (endPosition < 0)
            {
                endPosition = 0;
            }

            if (track.Count <= startPosition)
            {
                startPosition = track.Count - 1;
            }

            if (track.Count <= endPosition)
            {
                endPosition = track.Count - 1;
            }

            if (startPosition > endPosition)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Compares the average of the two frames just before position with the average of the two
        /// just after it; CalculateAverageFuel leaves out its first index, so each call of three
        /// frames averages two. If the two averages are close, the reading is excused. Otherwise it
        /// searches a radius on each side for a frame whose level is close to the other side's
        /// average.
        /// </summary>
        private static bool CheckValidateFuelMethodLR(List<gps_data_frame> track, int position)
        {
            int averageFuelBefore = CalculateAverageFuel(track, position - 3, position - 1);
            int averageFuelAfter = CalculateAverageFuel(track, position + 1, position + 3);

            if (CalculateDeviation(averageFuelBefore, averageFuelAfter) < gps_data_frame.sensors_const.MAX_FUEL_SENSOR_TOLERANCE_FRACTION)
            {
                return true;
            }

            // The radius is the number of frames that follow position within 15 minutes, and it is
            // used as a frame count on both sides.
            int deltaRadius = GetEndPosition(track, position, 15 * 60) - position;
            int lowPosition = position - deltaRadius - 1;
            int upPosition = position + deltaRadius + 1;

            if (lowPosition < 0)
            {
                lowPosition = 0;
            }

            if (upPosition >= track.Count)
            {
                upPosition = track.Count - 1;
            }

            lowPosition = SearchPositionNearestValue(track, averageFuelAfter, lowPosition, position - 1);
            upPosition = SearchPositionNearestValue(track, averageFuelBefore, position + 1, upPosition);

            double deviationBefore = CalculateDeviation(track[lowPosition].fuel_level, averageFuelAfter);
            double deviationAfter = CalculateDeviation(averageFuelBefore, track[upPosition].fuel_level);

            // The reading is excused if the left side already reached the after-level, or the
            // right side comes back to the before-level, within a deviation of 0.05.
            return deviationBefore < 0.05 || deviationAfter < 0.05;
        }

        /// <summary>
        /// Takes a window of the same 15-minute frame radius on each side of position and compares
        /// the mean of five frames after its lower edge with the mean of five frames ending at its
        /// upper edge. If they agree within tolerance, the reading at position is excused.
        /// Otherwise both edges move five frames inwards and the test repeats.
        /// </summary>
        private static bool CheckValidateFuelMethodStepMeanValue(List<gps_data_frame> track, int position)
        {
            int deltaRadius = GetEndPosition(track, position, 15 * 60) - position;
            int lowPosition = position - deltaRadius - 1;
            int upPosition = position + deltaRadius + 1;

            if (lowPosition < 0)
            {
                lowPosition = 0;
            }

            if (track.Count <= upPosition)
            {
                upPosition = track.Count - 1;
            }

            // Stops once either edge is no more than five frames from position, so the two blocks
            // never reach the tested frame.
            while (lowPosition + 5 < position && position < upPosition - 5)
            {
                int deltaPos = 5;
                int averageFuelBefore = CalculateAverageFuel(track, lowPosition, lowPosition + deltaPos);
                int averageFuelAfter = CalculateAverageFuel(track, upPosition - deltaPos, upPosition);

                double deviationBefore = CalculateDeviation(averageFuelBefore, averageFuelAfter);

                if (deviationBefore < gps_data_frame.sensors_const.MAX_FUEL_SENSOR_TOLERANCE_FRACTION)
                {
                    return true;
                }

                lowPosition += deltaPos;
                upPosition -= deltaPos;
            }

            return false;
        }

        /// <summary>
        /// Looks back up to the 15-minute frame radius for the frame whose level is closest to the
        /// suspect reading, and compares it with the frame right after position. The right-hand
        /// range holds only position + 1. The reading is excused when these two frames agree within
        /// a deviation of 0.05.
        /// </summary>
        private static bool CheckValidateFuelMethodSearchNearestValue(List<gps_data_frame> track, int position)
        {
            int deltaRadius = GetEndPosition(track, position, 15 * 60) - position;
            int lowPosition = position - deltaRadius - 1;
            int upPosition = position + 1;

            if (lowPosition < 0)
            {
                lowPosition = 0;
            }

            if (track.Count <= upPosition)
            {
                upPosition = track.Count - 1;
            }

            lowPosition = SearchPositionNearestValue(track, track[position].fuel_level, lowPosition, position - 1);
            upPosition = SearchPositionNearestValue(track, track[position].fuel_level, position + 1, upPosition);
            double deviation = CalculateDeviation(track[lowPosition].fuel_level, track[upPosition].fuel_level);

            return deviation < 0.05;
        }

        /// <summary>
        /// Returns the index in [startPosition, endPosition] whose fuel level has the smallest
        /// relative deviation from searchValue, keeping the first one on ties. An empty range after
        /// clamping returns the clamped start.
        /// </summary>
        private static int SearchPositionNearestValue(List<gps_data_frame> track, int searchValue, int startPosition, int endPosition)
        {
            if (!CorrectTrackPosition(track, ref startPosition, ref endPosition))
            {
                return startPosition;
            }

            int result = startPosition;
            for (int i = startPosition + 1; i <= endPosition; ++i)
            {
                double newDeviation = CalculateDeviation(track[i].fuel_level, searchValue);
                double oldDeviation = CalculateDeviation(track[result].fuel_level, searchValue);

                if (newDeviation < oldDeviation)
                {
                    result = i;
                }
            }

            return result;
        }

        /// <summary>
        /// A zero reading is always defective. Otherwise a frame is defective when it jumps more
        /// than 30% from the previous frame while its neighbours one or two frames away on each
        /// side agree within 5%, which makes it an isolated spike. Example: 500, 500, 200, 505, 498
        /// gives 300/350 ≈ 0.86 &gt; 0.3, and 500 against 505 ≈ 0.01, so 200 is defective.
        /// </summary>
        private static bool CheckDefectiveFuel(List<gps_data_frame> track, int position)
        {
            if (track[position].fuel_level == 0)
            {
                return true;
            }

            // The neighbour test needs two frames on each side, so frames near either end are
            // never judged as spikes, apart from zero readings.
            if (track.Count <= position + 2 || position < 2)
            {
                return false;
            }

            double valueDeviation = CalculateDeviation(track[position - 1].fuel_level, track[position].fuel_level);
            bool isDefectiveFuel = valueDeviation > 0.3;

            if (isDefectiveFuel)
            {
                double neighborDeviationOne = CalculateDeviation(track[position - 1].fuel_level, track[position + 1].fuel_level);
                double neighborDeviationTwo = CalculateDeviation(track[position - 2].fuel_level, track[position + 2].fuel_level);

                isDefectiveFuel &= neighborDeviationOne < 0.05 || neighborDeviationTwo < 0.05;
            }

            return isDefectiveFuel;
        }

        /// <summary>
        /// Compares the mean of the frames about ten before position with the mean of those about
        /// ten after it, leaving out the frames right next to position; a match within tolerance
        /// excuses the reading. Near the start, or on a track of 20 frames, the first 20 frames are
        /// used instead; near the end, the last 20 are used. A track shorter than 20 frames always
        /// excuses the reading.
        /// </summary>
        private static bool CheckValidateFuelMethodAnalysisPointsNear(List<gps_data_frame> track, int position)
        {
            int step = 10;
            int period = step + 2;
            int lowPosition = position - period;
            int upPosition = position + period;
            int averageFuelBefore = 0;
            int averageFuelAfter = 0;

            if (lowPosition < 0 || track.Count <= step * 2)
            {
                if (track.Count < step * 2)
                {
                    return true;
                }

                averageFuelBefore = CalculateAverageFuel(track, 0, step);
                averageFuelAfter = CalculateAverageFuel(track, step, step * 2);
            }
            else if (track.Count <= upPosition)
            {
                averageFuelBefore = CalculateAverageFuel(track, track.Count - step * 2, track.Count - step);
                averageFuelAfter = CalculateAverageFuel(track, track.Count - step, track.Count - 1);
            }
            else
            {
                // Because CalculateAverageFuel leaves out its first index, these average
                // position-11 to position-2 and position+3 to position+12.
                averageFuelBefore = CalculateAverageFuel(track, lowPosition, position - 2);
                averageFuelAfter = CalculateAverageFuel(track, position + 2, upPosition);
            }

            double dev_near = CalculateDeviation(averageFuelBefore, averageFuelAfter);

            return dev_near <= gps_data_frame.sensors_const.MAX_FUEL_SENSOR_TOLERANCE_FRACTION;
        }

        /// <summary>
        /// Runs up to countAnalize rounds. In round h it takes a block of nine frames before
        /// position and a block of nine starting at position, 9(h-1) frames further out each round.
        /// Each block is sorted by descending fuel and split into three triples. The reading is
        /// excused as soon as any pair of matching triple means agrees within tolerance. Rounds
        /// stop once the track cannot hold 18h frames.
        /// </summary>
        private static bool CheckValidateFuelMethodMMV(List<gps_data_frame> track, int position)
        {
            int deltaRadius = GetEndPosition(track, position, 5 * 60) - position;
            // The number of rounds is at most deltaRadius modulo 9 plus 1, which is between 1 and
            // 9. For example, 20 samples in five minutes gives 3 rounds.
            int countAnalize = deltaRadius % 9 + 1;

            for (int h = 1; h <= countAnalize && 18 * h < track.Count; ++h)
            {
                List<gps_data_frame> inList = new List<gps_data_frame>();
                List<gps_data_frame> outList = new List<gps_data_frame>();

                // position is moved so both 9*h blocks fit inside the track. Rounds whose blocks
                // need more samples than the track holds are not run.
                if (position < 9 * h)
                {
                    // Example: position 3 in round 1 is moved to 9, so the before block is indices
                    // 0 to 8.
                    position = 9 * h;
                }

                if (position + 9 * h >= track.Count)
                {
                    // Keeps position + 9h no higher than the last index, so the after block ends
                    // inside the track.
                    position = track.Count - 9 * h - 1;
                }

                for (int i = position - 9 * h; i < position - 9 * (h - 1); i++)
                {
                    inList.Add(track[i]);
                }
                inList.Sort(new FuelComparer());

                for (int i = position + 9 * (h - 1); i < position + 9 * h; i++)
                {
                    outList.Add(track[i]);
                }
                outList.Sort(new FuelComparer());

                // Triples 0 to 2, 3 to 5 and 6 to 8 hold the highest, middle and lowest three
                // readings of each sorted block; matching triples are compared with each other.
                for (int i = 0; i < 9; i += 3)
                {
                    int sumIn = 0;
                    int sumOut = 0;

                    for (int j = i; j < i + 3; j++)
                    {
                        sumIn += inList[j].fuel_level;
                        sumOut += outList[j].fuel_level;
                    }

                    int averIn = sumIn / 3;
                    int averOut = sumOut / 3;
                    double deviation = CalculateDeviation(averIn, averOut);

                    if (deviation < gps_data_frame.sensors_const.MAX_FUEL_SENSOR_TOLERANCE_FRACTION)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Relative difference of two readings: their absolute difference divided by their
        /// truncated integer mean. It returns 0 when that mean is 0. Example: 400 and 370 give
        /// 30/385 ≈ 0.078. The result is the same whichever value comes first.
        /// </summary>
        private static double CalculateDeviation(int value1, int value2)
        {
            int minBlock = value1 < value2 ? value1 : value2;
            int maxBlock = value1 > value2 ? value1 : value2;
            int sumBlock = value1 + value2;
            int avBlock = sumBlock / 2;

            double deviation = avBlock != 0 ? (double)(maxBlock - minBlock) / avBlock : 0;
            return deviation;
        }

        /// <summary>
        /// For each visible frame, looks ahead for the next visible frame; the scan ends at the
        /// first visible frame that has no visible frame after it.
        /// </summary>
        private static void ProcessZones(List<reportAttentionRecord> pointsOfInterest, List<gps_data_frame> track)
        {
            for (int i = 1; i < track.Count; ++i)
            {
                if (track[i - 1].is_visible_point())
                {
                    _ = track[i - 1];
                    gps_data_frame pt1 = null;

                    for (int j = i; j < track.Count; j++)
                    {
                        if (track[j].is_visible_point())
                        {
                            pt1 = track[j];
                            break;
                        }
                    }

                    if (pt1 == null)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Two frames count as stopped when the distance between them is at most max_distance; a
        /// distance equal to the limit still counts as stopped.
        /// </summary>
        private static bool IsStoppedPoints(gps_data_frame pt0, gps_data_frame pt1, double max_distance)
        {
            double dist = MapUtil.CalcDistance(pt0, pt1);

            if (dist > max_distance)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds the status text for one frame: the reset reason, a GPS receiver hardware error,
        /// and then one device-specific check. For UR03 tracks, when ReportShowGPRSStatus is set,
        /// the GSM/GPRS status is reported only when it changes between error and no error. For
        /// other tracks, the UR02 radio bit is checked. It returns null when nothing was appended.
        /// The GSM flag depends on the previous call, so frames must be passed in track order.
        /// </summary>
        private static string CheckStatus(gps_data_frame pt)
        {
            m_sensors_string_builder.Length = 0;

            if (pt.is_reset_point())
            {
                m_sensors_string_builder.Append(string.Format(Language.Translate("RebootsTheDeviceReason"), Language.Translate(pt.reset_status_string)));
            }

            if (!pt.gps_receiver_bit())
            {
                m_sensors_string_builder.Append(Language.Translate("HardwareErrorGpsReceiver"));
            }

            if (TrackHelper.IsUR03Track)
            {
                if (OptForm.Settings.ReportShowGPRSStatus)
                {
                    // Example: frames with status ok, error, error, ok give a GSM/GPRS line on the
                    // first error frame and on the last ok frame, and nothing on the others.
                    if (!m_sim300_error_status && pt.sim300_any_error())
                    {
                        m_sim300_error_status = true;
                        m_sensors_string_builder.Append(string.Format("{0} GSM/GPRS: {1}; ", Language.Translate("Status"), Language.Translate(pt.sim300_status_string)));
                    }
                    else if (m_sim300_error_status && !pt.sim300_any_error())
                    {
                        m_sim300_error_status = false;
                        m_sensors_string_builder.Append(string.Format("{0} GSM/GPRS: {1}; ", Language.Translate("Status"), Language.Translate(pt.sim300_status_string)));
                    }
                }
            }
            else
            {
                if (!pt.ur02_RF_bit())
                {
                    m_sensors_string_builder.Append(Language.Translate("HardwareErrorTransceiverUR02") + "; ");
                }
            }

            if (m_sensors_string_builder.Length == 0)
            {
                return null;
            }

            return m_sensors_string_builder.ToString();
        }

        /// <summary>
        /// Describes how curr_pt differs from prev_pt: the panic button (UR03 tracks only), two
        /// digital sensors and three analog sensors. The direction of each change comes from
        /// curr_pt's bit. For analog sensors, both readings are formatted into the translated mask.
        /// A pair in which either frame is a reset gives null without comparing anything, as does a
        /// pair with no changes.
        /// </summary>
        private static string CheckSensors(gps_data_frame prev_pt, gps_data_frame curr_pt)
        {
            if (prev_pt.is_reset_point() || curr_pt.is_reset_point())
            {
                return null;
            }

            m_sensors_string_builder.Length = 0;

            if (TrackHelper.IsUR03Track)
            {
                if (prev_pt.alarm_button_bit() != curr_pt.alarm_button_bit())
                {
                    if (curr_pt.alarm_button_bit())
                    {
                        m_sensors_string_builder.Append(Language.Translate("PanicButtonPressed") + "; ");
                    }
                    else
                    {
                        m_sensors_string_builder.Append(Language.Translate("PanicIsReset") + "; ");
                    }
                }
            }

            if (!prev_pt.digital_sensor1_compare(curr_pt))
            {
                if (curr_pt.digital_sensor1_bit())
                {
                    m_sensors_string_builder.Append(Language.Translate("DigitalSensorN1Closed") + "; ");
                }
                else
                {
                    m_sensors_string_builder.Append(Language.Translate("DigitalSensorN1Open") + "; ");
                }
            }

            if (!prev_pt.digital_sensor2_compare(curr_pt))
            {
                if (curr_pt.digital_sensor2_bit())
                {
                    m_sensors_string_builder.Append(Language.Translate("DigitalSensorN2Closed") + "; ");
                }
                else
                {
                    m_sensors_string_builder.Append(Language.Translate("DigitalSensorN2Open") + "; ");
                }
            }

            if (!prev_pt.analog_sensor1_compare(curr_pt))
            {
                m_sensors_string_builder.Append(string.Format(Language.Translate("SharpChangeInAnalogSensorNumber1") + "; ",
                        prev_pt.analog_sensor1_volts_string(), curr_pt.analog_sensor1_volts_string()));
            }

            if (!prev_pt.analog_sensor2_compare(curr_pt))
            {
                m_sensors_string_builder.Append(string.Format(Language.Translate("SharpChangeInAnalogSensorNumber2") + "; ",
                        prev_pt.analog_sensor2_volts_string(), curr_pt.analog_sensor2_volts_string()));
            }

            if (!prev_pt.analog_sensor3_compare(curr_pt))
            {
                m_sensors_string_builder.Append(string.Format(Language.Translate("SharpChangeInAnalogSensorNumber3") + "; ",
                        prev_pt.analog_sensor3_volts_string(), curr_pt.analog_sensor3_volts_string()));
            }

            if (m_sensors_string_builder.Length == 0)
            {
                return null;
            }

            return m_sensors_string_builder.ToString();
        }
        #endregion

        #region CollateralFunctions
        /// <summary>
        /// Public entry point; reading settings, building the report and showing any message boxes
        /// all happen in InternalGenerateReport.
        /// </summary>
        public static void GenerateReport()
        {
            InternalGenerateReport();
        }

        /// <summary>
        /// Sums the distances between each visible frame and the next visible frame, stepping over
        /// frames without a fix. Setting i = j makes the next pair start at track[j]; for example,
        /// frames V, X, V, V give the pairs (0, 2) and (2, 3). Frames before the first visible one
        /// add nothing.
        /// </summary>
        private static double CalculateTrackDistance(List<gps_data_frame> track)
        {
            double result = 0;

            for (int i = 1; i < track.Count; ++i)
            {
                gps_data_frame pt1 = track[i - 1];

                if (pt1.is_visible_point())
                {
                    for (int j = i; j < track.Count; j++)
                    {
                        gps_data_frame pt2 = track[j];
                        if (pt2.is_visible_point())
                        {
                            result += MapUtil.CalcDistance(pt1, pt2);
                            i = j;
                            break;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Same pairing as CalculateTrackDistance, but each step combines the horizontal distance d
        /// and the altitude difference h as sqrt(d² + h²). For example, d = 30 and h = 40 add 50.
        /// </summary>
        private static double CalculateTrackDistanceWithAltitude(List<gps_data_frame> track)
        {
            double result = 0;

            for (int i = 1; i < track.Count; ++i)
            {
                gps_data_frame pt1 = track[i - 1];

                if (pt1.is_visible_point())
                {
                    for (int j = i; j < track.Count; j++)
                    {
                        gps_data_frame pt2 = track[j];
                        if (pt2.is_visible_point())
                        {
                            double dist = MapUtil.CalcDistance(pt1, pt2);
                            double heightDif = Math.Abs(pt2.altitude - pt1.altitude);
                            result += Math.Sqrt(dist * dist + heightDif * heightDif);
                            i = j;
                            break;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Projects the visible frames to Mercator points at zoom 17, stored as integer
        /// System.Drawing points. CardinalSpline.GeneratePoints builds a smoothed path from them
        /// using steps and tension. Each consecutive pair of generated points is then converted
        /// back to latitude and longitude and the distances are summed.
        /// </summary>
        private static double CalculateInterpolationTrackDistance(List<gps_data_frame> track, int steps, float tension)
        {
            double result = 0.0;

            List<Point> lMercPts = new List<Point>(track.Count);
            foreach (gps_data_frame pt in track)
            {
                if (pt.is_visible_point())
                {
                    lMercPts.Add(MapUtil.LatLonToMercatorPoint(pt, 17).ToPoint());
                }
            }

            List<Point> lInterpMercPts = new List<Point>(track.Count);
            CardinalSpline.GeneratePoints(lInterpMercPts, lMercPts, steps, tension);
            lMercPts.Clear();

            for (int i = 1; i < lInterpMercPts.Count; ++i)
            {
                Point MercPoint1 = lInterpMercPts[i - 1];
                WGS84Point p1 = MapUtil.MercatorPointToLatLon(MercPoint1.X, lInterpMercPts[i - 1].Y, 17);
                Point MercPoint2 = lInterpMercPts[i];
                WGS84Point p2 = MapUtil.MercatorPointToLatLon(MercPoint2.X, lInterpMercPts[i].Y, 17);
                result += MapUtil.CalcDistance(p1, p2);
            }

            lInterpMercPts.Clear();
            return result;
        }

        /// <summary>
        /// Spline length with altitude. It returns 0 for a null track, a track of fewer than two
        /// frames, or fewer than two visible frames. Horizontal steps come from the spline as in
        /// CalculateInterpolationTrackDistance. Heights are interpolated linearly between visible
        /// frames and read at the same index as the spline points. Each step adds sqrt(d² + h²).
        /// </summary>
        private static double CalculateInterpolationTrackDistanceWithAltitude(List<gps_data_frame> track, int steps, float tension)
        {
            double result = 0.0;

            if (track == null || track.Count < 2)
            {
                return 0.0;
            }

            List<Point> lMercPts = new List<Point>(track.Count);
            List<float> lHeights = new List<float>(track.Count);

            foreach (gps_data_frame pt in track)
            {
                if (pt.is_visible_point())
                {
                    lMercPts.Add(MapUtil.LatLonToMercatorPoint(pt, 17).ToPoint());
                    lHeights.Add(pt.altitude);
                }
            }

            if (lMercPts.Count < 2)
            {
                return result;
            }

            List<Point> lInterpMercPts = new List<Point>(track.Count);
            CardinalSpline.GeneratePoints(lInterpMercPts, lMercPts, steps, tension);

            List<float> lInterpHeights = new List<float>(track.Count);
            lMercPts.Clear();
            // For n visible heights this produces (n - 1) * steps + 1 values. Example with 100 and
            // 130 and steps = 3: 100, 110, 120, 130.
            for (int i = 1; i < lHeights.Count; ++i)
            {
                // deltaHeight is a float, so the intermediate heights are not rounded.
                float deltaHeight = (lHeights[i] - lHeights[i - 1]) / steps;
                lInterpHeights.Add(lHeights[i - 1]);
                for (int j = 1; j < steps; j++)
                {
                    lInterpHeights.Add(lHeights[i - 1] + (deltaHeight * j));
                }
            }

            lInterpHeights.Add(lHeights[lHeights.Count - 1]);
            lHeights.Clear();

            for (int i = 1; i < lInterpMercPts.Count; ++i)
            {
                Point MercPoint1 = lInterpMercPts[i - 1];
                WGS84Point p1 = MapUtil.MercatorPointToLatLon(MercPoint1.X, lInterpMercPts[i - 1].Y, 17);
                Point MercPoint2 = lInterpMercPts[i];
                WGS84Point p2 = MapUtil.MercatorPointToLatLon(MercPoint2.X, lInterpMercPts[i].Y, 17);

                double dist = MapUtil.CalcDistance(p1, p2);
                double heightDif = Math.Abs(lInterpHeights[i] - lInterpHeights[i - 1]);
                result += Math.Sqrt(dist * dist + heightDif * heightDif);
            }

            lInterpMercPts.Clear();
            return result;
        }

        /// <summary>
        /// Returns true as soon as a second visible frame is seen; null input or fewer than two
        /// frames gives false.
        /// </summary>
        private static bool TwoVisiblePointsIsExist(List<gps_data_frame> list)
        {
            if (list == null || list.Count < 2)
            {
                return false;
            }

            int i = 0;

            foreach (gps_data_frame pt in list)
            {
                if (pt.is_visible_point())
                {
                    ++i;
                }

                if (i >= 2)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Adds, for each run of consecutive frames that have ignition on and a correct time, the
        /// time from the run's first frame to its last. A frame with ignition off or a wrong time
        /// ends the run, and a run of one frame adds nothing. Example: on at 10:00:00, 10:00:30 and
        /// 10:01:00, then off, adds 60 s.
        /// </summary>
        private static TimeSpan getIgnitionTime(List<gps_data_frame> track)
        {
            TimeSpan time = new TimeSpan();

            for (int i = 0; i < track.Count; i++)
            {
                gps_data_frame pt = track[i];
                int beginIgnition = -1;

                if (pt.is_ignition_enable() && pt.is_time_correct())
                {
                    for (int j = i + 1; j < track.Count; j++)
                    {
                        gps_data_frame pt2 = track[j];

                        if (!pt2.is_ignition_enable() || !pt2.is_time_correct())
                        {
                            i = j;
                            break;
                        }

                        // Despite its name, beginIgnition holds the latest index of the run, and i
                        // follows it so the outer loop continues after the run.
                        beginIgnition = i = j;
                    }

                    if (beginIgnition != -1)
                    {
                        time += track[beginIgnition].utc_time - pt.utc_time;
                    }
                }
            }

            return time;
        }

        /// <summary>
        /// Spline length with altitude, using the interpolation steps and tension from the
        /// settings, truncated to int.
        /// </summary>
        public static int getInterpolationTrackDistanceWithAltitude(List<gps_data_frame> track)
        {
            return (int)CalculateInterpolationTrackDistanceWithAltitude(track, OptForm.Settings.ReportInterpolationSteps, OptForm.Settings.TrackTension);
        }

        /// <summary>
        /// Consumption for one piece of track: the mean of the first five frames minus the mean of
        /// the five frames near the end, both converted like ProcessFuel's values, plus every
        /// positive change_fuel, which counts refills. A track of fewer than five frames gives 0.
        /// Example: a start of 50000, an end of 42000 and refills of 10000 give 18000.
        /// </summary>
        private static void GetTrackFuelConsumption(List<gps_data_frame> track, List<reportAttentionRecord> pointsOfInterest, out int fuelConsumption)
        {
            int totalFuel = 0;
            fuelConsumption = 0;

            foreach (reportAttentionRecord iter in pointsOfInterest)
            {
                // Only rises are added; drops are already part of the start-minus-end difference.
                if (iter.change_fuel > 0)
                {
                    totalFuel += iter.change_fuel;
                }
            }

            if (track.Count < 5)
            {
                return;
            }

            gps_data_frame[] tempArray = new gps_data_frame[5];
            track.CopyTo(0, tempArray, 0, 5);
            int beginFuel = GetFuelMeanValue(tempArray);
            // Example: with 20 frames this copies indices 14 to 18. With exactly five frames,
            // Math.Max gives 0 and both means are equal.
            track.CopyTo(Math.Max(0, track.Count - 5 - 1), tempArray, 0, 5);
            int endFuel = GetFuelMeanValue(tempArray);

            if (TrackHelper.IsUR03Track && Db.FuelCalibration.IsCalDataExist(TrackHelper.CurrentDeviceIMEI))
            {
                beginFuel = Db.FuelCalibration.ConvertValue(TrackHelper.CurrentDeviceIMEI, beginFuel);
                endFuel = Db.FuelCalibration.ConvertValue(TrackHelper.CurrentDeviceIMEI, endFuel);
            }
            else if (!TrackHelper.IsUR03Track && Db.FuelCalibration.IsCalDataExist(TrackHelper.CurrentDeviceID))
            {
                beginFuel = Db.FuelCalibration.ConvertValue(TrackHelper.CurrentDeviceID, beginFuel);
                endFuel = Db.FuelCalibration.ConvertValue(TrackHelper.CurrentDeviceID, endFuel);
            }
            else
            {
                beginFuel = FuelCalibrationBase.HwUrToHwSensor(beginFuel);
                endFuel = FuelCalibrationBase.HwUrToHwSensor(endFuel);
            }

            fuelConsumption = beginFuel - endFuel + totalFuel;
        }

        /// <summary>
        /// Integer mean, truncated toward zero; the callers always pass five frames.
        /// </summary>
        private static int GetFuelMeanValue(gps_data_frame[] track)
        {
            int result = 0;

            foreach (gps_data_frame pt in track)
            {
                result += pt.fuel_level;
            }

            return result /= track.Length;
        }

        public static TimeSpan GetStartTime()
        {
            // Reads "report_day_start_time" from the INI file, falling back to 00:00.
            return StringToTimeSpan(Headers.INIFile.ReadString("report_day_start_time", TIME_MIN));
        }

        /// <summary>
        /// Reads "report_day_end_time", falling back to 23:59, and sets seconds to 59 so the whole
        /// end minute falls inside the window; for example, "18:30" becomes 18:30:59.
        /// </summary>
        public static TimeSpan GetEndTime()
        {
            TimeSpan result = StringToTimeSpan(Headers.INIFile.ReadString("report_day_end_time", TIME_MAX));
            return new TimeSpan(result.Hours, result.Minutes, 59);
        }

        /// <summary>
        /// Parses "HH:mm" into hours and minutes with zero seconds; parts after the second are
        /// ignored. int.Parse throws on text that is not a number, and a string without ':' makes
        /// the second index fail.
        /// </summary>
        private static TimeSpan StringToTimeSpan(string line)
        {
            string[] splitTime = line.Split(':');
            return new TimeSpan(int.Parse(splitTime[0]), int.Parse(splitTime[1]), 0);
        }

        /// <summary>
        /// Daily window bounds, set at the start of InternalGenerateReport and read by
        /// SplitGpsFramesOnDay.
        /// </summary>
        private static TimeSpan m_pickup_time_start;
        private static TimeSpan m_pickup_time_end;

        /// <summary>
        /// Gets the current track and checks that it has at least two visible frames. It reads the
        /// settings, then splits the track into day pieces, or keeps it whole when the window
        /// covers the full day. It sums events, consumption, mileage and ignition time over the
        /// pieces and writes the summary and event tables through HtmlWriter.
        /// </summary>
        private static void InternalGenerateReport()
        {
            track_elements_t track = TrackHelper.GetTrack(false);

            if (track == null)
            {
                MessageBox.Show(Language.Translate("NoDataForAnalysisToGenerateReport") + "\t", m_default_caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            if (track == null || !ReportUtil.TwoVisiblePointsIsExist(track.gps_frames))
            {
                MessageBox.Show(Language.Translate("TheSelectedTrackIsNotEnoughData") + "\t", m_default_caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            m_pickup_time_start = GetStartTime();
            m_pickup_time_end = GetEndTime();
            // Also read again by CalculateFuelConsumption, which can be called on its own.
            m_changes_level_fuel = Headers.INIFile.ReadInt("changes_level_fuel", 3);
            float fuel_consumption = TrackHelper.IsUR03Track ? Db.Ur03DataBase.GetFuelConsumption(TrackHelper.CurrentDeviceIMEI) : Ur02DataBase.GetFuelConsumption(TrackHelper.CurrentDeviceID);
            // fuel_consumption is the device's consumption per 100 km, as the rows below use it.
            m_fuelConsumption = fuel_consumption / 100.0;

            int totalPathLength = 0;
            int interpolationTotalLength = 0;
            TimeSpan totalIgnitionTime = new TimeSpan();
            List<reportAttentionRecord> pointsOfInterest = new List<reportAttentionRecord>();
            int totalTrackFuelConsumption = 0;
            List<List<gps_data_frame>> dayTracks;
            // The end time moved forward one minute, with seconds dropped. Example: an end of
            // 23:59 gives TimeSpan(23, 60, 0), which is one day exactly, so Hours and Minutes are
            // both 0.
            TimeSpan pickup_time_end_seconds = new TimeSpan(m_pickup_time_end.Hours, m_pickup_time_end.Minutes + 1, 0);

            // The window covers no split when start and end are the same minute, or when the start
            // is the minute just after the end. With the defaults 00:00 and 23:59, the second case
            // holds and the whole track is one piece.
            if (m_pickup_time_start.Hours == m_pickup_time_end.Hours && m_pickup_time_start.Minutes == m_pickup_time_end.Minutes
                || m_pickup_time_start.Hours == pickup_time_end_seconds.Hours && m_pickup_time_start.Minutes == pickup_time_end_seconds.Minutes)
            {
                dayTracks = new List<List<gps_data_frame>>();
                dayTracks.Add(track.gps_frames);
            }
            else
            {
                dayTracks = SplitGpsFramesOnDay(track.gps_frames);
            }

            // Only the split can give no pieces, when no frame falls inside the window;
            // SplitGpsFramesOnDay never returns an empty piece, which GetPointsOfInterest needs.
            if (dayTracks.Count == 0)
            {
                MessageBox.Show(Language.Translate("AtPredeterminedTimePeriodNoData") + "\t", m_default_caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            foreach (List<gps_data_frame> list in dayTracks)
            {
                // Each piece is analysed separately, so parkings, gaps and fuel windows never span
                // two days; the totals and events are then combined.
                totalTrackFuelConsumption += CalculateFuelConsumption(list, out List<reportAttentionRecord> points_of_interest_list);

                pointsOfInterest.AddRange(points_of_interest_list);

                CalculateMileage(list, out int trackLength, out int interpolationTrackLength);

                totalPathLength += trackLength;
                interpolationTotalLength += interpolationTrackLength;

                TimeSpan ignitionTime = getIgnitionTime(list);

                totalIgnitionTime += ignitionTime;
            }

            HtmlWriter htmlWriter = new HtmlWriter(Language.Translate("TripReport"));
            htmlWriter.append("<table class=\"global\" border=\"0\" cellpadding=\"0\" cellspacing=\"0\">");
            htmlWriter.append("<tbody>");
            htmlWriter.append("<tr class=\"global_hdr\"><td class=\"global_hdr\">");
            htmlWriter.append(string.Format(Language.Translate("MaskReportPeriod"), TrackHelper.CurrentDeviceName,
                TrackHelper.TrackBeginTime.ToString("dd MMMM yyyy, HH:mm:ss"), TrackHelper.TrackEndTime.ToString("dd MMMM yyyy, HH:mm:ss")));
            htmlWriter.append("</td></tr>");

            htmlWriter.append("<tr><td>");
            htmlWriter.append("<br><b>" + Language.Translate("GeneralInformation") + "</b>");
            htmlWriter.append("<table class=\"common\" style=\"text-align: left; width: 75%;\" border=\"0\" cellpadding=\"0\" cellspacing=\"0\">");
            htmlWriter.append("<tbody>");
            // Meters are shown as kilometers and remaining meters; for example, 12345 gives 12 km
            // 345 m.
            htmlWriter.append(string.Format("<tr><td class=\"common\">{0} *</td><td class=\"common\">{1} {2} {3} {4}</td></tr>",
                    Language.Translate("TheRouteWithoutInterpolation"),
                    totalPathLength / 1000, Language.Translate("Kilometer"),
                    totalPathLength % 1000, Language.Translate("Meter")));
            htmlWriter.append(string.Format("<tr><td class=\"common\">{0} *</td><td class=\"common\">{1} {2} {3} {4}</td></tr>",
                    Language.Translate("TheRouteWithInterpolation"),
                    interpolationTotalLength / 1000, Language.Translate("Kilometer"),
                    interpolationTotalLength % 1000, Language.Translate("Meter")));
            // Estimated liters are the per-100 km rate times meters divided by 100000; for
            // example, 8.5 and 12345 m give about 1.05.
            htmlWriter.append(string.Format(System.Globalization.CultureInfo.InvariantCulture, "<tr><td class=\"common\">{0} *</td><td class=\"common\">{1:00.00} {2}</td></tr>",
                    Language.Translate("EstimatedFuelConsumptionWithoutInterpolation"),
                    fuel_consumption * totalPathLength / 100000, Language.Translate("Liters")));
            htmlWriter.append(string.Format(System.Globalization.CultureInfo.InvariantCulture, "<tr><td class=\"common\">{0} *</td><td class=\"common\">{1:00.00} {2}</td></tr>",
                    Language.Translate("EstimatedFuelConsumptionWithInterpolation"),
                    fuel_consumption * interpolationTotalLength / 100000, Language.Translate("Liters")));
            htmlWriter.append(string.Format(System.Globalization.CultureInfo.InvariantCulture, "<tr><td class=\"common\">{0}</td><td class=\"common\">{1:00.00} {2}</td></tr>",
                    Language.Translate("AverageFuelConsumptionPer100km"),
                    fuel_consumption, Language.Translate("Liters")));

            // With calibration data, the measured consumption is in thousandths of a liter, which
            // is why it is divided by 1000 here and scaled by 100 over meters for the per-100 km
            // rows.
            if (TrackHelper.IsUR03Track && Db.FuelCalibration.IsCalDataExist(TrackHelper.CurrentDeviceIMEI) ||
                !TrackHelper.IsUR03Track && Db.FuelCalibration.IsCalDataExist(TrackHelper.CurrentDeviceID))
            {
                htmlWriter.append(string.Format(System.Globalization.CultureInfo.InvariantCulture, "<tr><td class=\"common\">{0} **</td><td class=\"common\">{1:00.00} {2}</td></tr>",
                        Language.Translate("RealAverageFuelConsumptionOnCurrentRoute"),
                        totalTrackFuelConsumption / 1000.0, Language.Translate("Liters")));
                // Example: 18000 over 200000 m gives 18000 * 100 / 200000 = 9.00 per 100 km. A
                // negative total is shown as 0.
                htmlWriter.append(string.Format(System.Globalization.CultureInfo.InvariantCulture, "<tr><td class=\"common\">{0} **</td><td class=\"common\">{1:00.00} {2}</td></tr>",
                        Language.Translate("ActualFuelConsumptionPer100kmWithoutInterpolation"),
                        totalTrackFuelConsumption < 0 ? 0 : totalTrackFuelConsumption * 100.0 / totalPathLength, Language.Translate("Liters")));
                htmlWriter.append(string.Format(System.Globalization.CultureInfo.InvariantCulture, "<tr><td class=\"common\">{0} **</td><td class=\"common\">{1:00.00} {2}</td></tr>",
                        Language.Translate("ActualFuelConsumptionPer100kmWithInterpolation"),
                        totalTrackFuelConsumption < 0 ? 0 : totalTrackFuelConsumption * 100.0 / interpolationTotalLength, Language.Translate("Liters")));
            }
            else
            {
                // Without calibration data, the raw converted total is shown, and the two per-100
                // km rows are printed as a fixed 00.00.
                htmlWriter.append(string.Format(System.Globalization.CultureInfo.InvariantCulture, "<tr><td class=\"common\">{0} **</td><td class=\"common\">{1} у.е.</td></tr>",
                        Language.Translate("RealAverageFuelConsumptionOnCurrentRoute"),
                        totalTrackFuelConsumption < 0 ? 0 : totalTrackFuelConsumption));
                htmlWriter.append(string.Format("<tr><td class=\"common\">{0} **</td><td class=\"common\">00.00 {1}</td></tr>",
                        Language.Translate("ActualFuelConsumptionPer100kmWithoutInterpolation"), Language.Translate("Liters")));
                htmlWriter.append(string.Format("<tr><td class=\"common\">{0} **</td><td class=\"common\">00.00 {1}</td></tr>",
                        Language.Translate("ActualFuelConsumptionPer100kmWithInterpolation"), Language.Translate("Liters")));
            }
            // The total ignition time is printed with TimeSpan's default format.
            htmlWriter.append(string.Format("<tr><td class=\"common\">{0} *</td><td class=\"common\">{1}</td></tr>",
                Language.Translate("TimeTheIgnition"), totalIgnitionTime));

            htmlWriter.append("<tr><td class=\"hint\"> * - " + Language.Translate("IndicativeValue") + "</td><td class=\"hint\"></td></tr>");
            htmlWriter.append("<tr><td class=\"hint\"> ** - " + Language.Translate("FuelGaugeReadingsUsed") + "</td><td class=\"hint\"></td></tr>");
            htmlWriter.append("</tbody>");
            htmlWriter.append("</table>");
            htmlWriter.append("</td></tr>");

            htmlWriter.append("<tr><td>");
            htmlWriter.append("<br><b>" + Language.Translate("ListOfEvents") + "</b>");
            htmlWriter.append("<table class=\"common\" style=\"width: 100%;\" border=\"0\" cellpadding=\"0\" cellspacing=\"0\">");
            htmlWriter.append("<tbody>");

            string text = string.Empty;

            // Only Source0 with ReportShowMap adds a hint to the place column's header; the other
            // sources leave it empty.
            switch (Headers.MapNetSource)
            {
                case MapSource.Source0:
                    text = OptForm.Settings.ReportShowMap ? ("<br>(" + Language.Translate("GivenGreenArrow") + ")") : string.Empty;
                    break;
                case MapSource.Source1:
                    break;
                case MapSource.Source2:
                    break;
            }

            htmlWriter.append(@"<tr class=""table_hdr"">");
            htmlWriter.append(string.Format(@"<td class=""common"" style=""width: 50px; text-align: center; vertical-align: middle;""><b>{0}</b></td>", Language.Translate("NumberPP")));
            htmlWriter.append(string.Format(@"<td class=""common"" style=""width: 80px; text-align: center; vertical-align: middle;""><b>{0}</b></td>", Language.Translate("DateAndTime")));
            htmlWriter.append(string.Format(@"<td class=""common"" style=""width: 120px; text-align: center; vertical-align: middle;""><b>{0}</b></td>", Language.Translate("Coordinates")));
            htmlWriter.append(string.Format(@"<td class=""common"" style=""text-align: center; vertical-align: middle;""><b>{0}</b></td>", Language.Translate("Event")));
            htmlWriter.append(string.Format(@"<td class=""common"" style=""width: 425px; text-align: center; vertical-align: middle;""><b>{0}{1}</b></td>", Language.Translate("EventPlace"), text));
            htmlWriter.append("</tr>");

            // One row per event, numbered from 1. A record with DateTime.MinValue, a null
            // coordinate or a null link shows the translated placeholder instead.
            for (int i = 0; i < pointsOfInterest.Count; i++)
            {
                htmlWriter.append(string.Format(@"<tr class=""{0}"">", pointsOfInterest[i].record_style));
                htmlWriter.append(string.Format(@"<td class=""common"" style=""text-align: center;"">{0}</td>", i + 1));
                htmlWriter.append(string.Format(@"<td class=""common"">{0}</td>", pointsOfInterest[i].date != DateTime.MinValue ? pointsOfInterest[i].date.ToString("dd.MM.yyyy HH:mm:ss") : Language.Translate("TimeIsNotDefined")));
                htmlWriter.append(string.Format(@"<td class=""common"">{0}</td>", pointsOfInterest[i].coord != null ? pointsOfInterest[i].coord : Language.Translate("TheCoordinatesAreNotDefined")));
                htmlWriter.append(string.Format(@"<td class=""common"">{0}</td>", pointsOfInterest[i].desc));
                htmlWriter.append(string.Format(@"<td class=""common"" style=""width: 425px; text-align: center;"">{0}</td>", pointsOfInterest[i].iframe_link != null ? pointsOfInterest[i].iframe_link : Language.Translate("TheCoordinatesAreNotDefined")));
                htmlWriter.append("</tr>");
            }

            htmlWriter.append("</tbody>");
            htmlWriter.append("</table>");
            htmlWriter.append("</td></tr>");

            htmlWriter.append("</tbody>");
            htmlWriter.append("</table>");
        }

        /// <summary>
        /// Returns one piece's fuel consumption and its list of events. m_changes_level_fuel is
        /// read again here, so the fuel validation level is current even when this is called from
        /// outside InternalGenerateReport.
        /// </summary>
        public static int CalculateFuelConsumption(List<gps_data_frame> points, out List<reportAttentionRecord> points_of_interest_list)
        {
            m_changes_level_fuel = Headers.INIFile.ReadInt("changes_level_fuel", 3);

            // The parking and no-satellite limits are set in minutes and converted to seconds.
            points_of_interest_list = GetPointsOfInterest(points, OptForm.Settings.ReportParkingRadius, (uint)(OptForm.Settings.ReportParkingTime * 60),
                (uint)(OptForm.Settings.ReportNoSatellitesTime * 60));

            int fuelConsumption;

            GetTrackFuelConsumption(points, points_of_interest_list, out fuelConsumption);

            return fuelConsumption;
        }

        /// <summary>
        /// Both distances include altitude. The spline distance is skipped and reported as 0 when
        /// the plain distance is 0.
        /// </summary>
        public static void CalculateMileage(List<gps_data_frame> points, out int distance, out int interpolation_distance)
        {
            distance = (int)ReportUtil.CalculateTrackDistanceWithAltitude(points);
            interpolation_distance = distance == 0 ? 0 : (int)ReportUtil.CalculateInterpolationTrackDistanceWithAltitude(points,
                OptForm.Settings.ReportInterpolationSteps, OptForm.Settings.TrackTension);
        }

        /// <summary>
        /// Groups frames by local calendar date, in input order, keeping only frames whose local
        /// time of day lies in the window. A window whose start is later than its end wraps over
        /// midnight. A new group begins whenever a frame's date differs from the current group's
        /// date, and empty groups are dropped. m_pickup_time_start and m_pickup_time_end must
        /// already be set.
        /// </summary>
        private static List<List<gps_data_frame>> SplitGpsFramesOnDay(List<gps_data_frame> list)
        {
            List<List<gps_data_frame>> result = new List<List<gps_data_frame>>();
            List<gps_data_frame> sortTmp = new List<gps_data_frame>();
            // MinDate is a marker meaning that no frame has been seen yet; the first frame sets
            // currDate.
            DateTime MinDate = new DateTime(1900, 1, 1);
            DateTime currDate = MinDate;

            foreach (gps_data_frame gps in list)
            {
                DateTime pTime = gps.utc_time.ToLocalTime();

                if (currDate == MinDate)
                {
                    currDate = pTime;
                }

                // Example: frames on the 5th, the 6th and then the 5th again produce three groups,
                // not two.
                if (currDate.Year != pTime.Year || currDate.Month != pTime.Month || currDate.Day != pTime.Day)
                {
                    if (sortTmp.Count != 0)
                    {
                        result.Add(sortTmp);
                        sortTmp = new List<gps_data_frame>();
                    }

                    currDate = pTime;
                }

                TimeSpan timeStamp = new TimeSpan(pTime.Hour, pTime.Minute, pTime.Second);

                // Example of a wrapping window from 22:00 to 06:00:59: 23:10 and 05:40 are kept,
                // 12:00 is not. Because grouping is by date, one night's frames land in two groups
                // split at midnight.
                if (m_pickup_time_start <= m_pickup_time_end)
                {
                    if (m_pickup_time_start <= timeStamp && timeStamp <= m_pickup_time_end)
                    {
                        sortTmp.Add(gps);
                    }
                }
                else
                {
                    if (m_pickup_time_start <= timeStamp || timeStamp <= m_pickup_time_end)
                    {
                        sortTmp.Add(gps);
                    }
                }
            }

            if (sortTmp.Count != 0)
            {
                result.Add(sortTmp);
            }

            return result;
        }
        #endregion
    }
}
