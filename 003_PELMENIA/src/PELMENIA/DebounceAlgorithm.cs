using System.Collections.Generic;
using drarorio;

namespace PELMENIA
{
    /// <summary>
    /// The class DebouceAlgorithm is an implementation of the Algorithm "Debouce" .
    /// </summary>
    /// <remarks>
    /// Algorithm "Debounce" determines which points should not be displayed.
    /// Hide point if:
    /// - near the previous point (distance is less than RADIUS_PARKING);
    /// - in parking, because a point close to а previous point (distance is less than RADIUS_BOUNCE).
    /// </remarks>
    public class DebounceAlgorithm
    {
        public DebounceAlgorithm(List<gps_data_frame> track)
        {
            // A null or empty track gives an empty track, and no filtering runs; GetTrack(true)
            // then returns an empty list.
            if (track == null || track.Count == 0)
                this.track = new List<gps_data_frame>();
            else
            {
                this.track = track;
                DoDebounceAlgorithm();
                CreateClearTrack();
            }
        }

        /// <summary>
        /// Returns list or filtered list of GPS points.
        /// </summary>
        /// <param name="cleaned">If values True - return filtered tracks, else return full track</param>
        public List<gps_data_frame> GetTrack(bool cleaned)
        {
            if (cleaned)
                return trackClean;
            return track;
        }

        /// <summary>
        /// Create fitered list of GPS points and vassign to field 'tracClean'.
        /// </summary>
        private void CreateClearTrack()
        {
            // visiblePoints is sorted by the time this runs, so the cleaned track keeps the
            // original order.
            foreach (var index in visiblePoints)
                trackClean.Add(track[index]);
        }

        /// <summary>
        /// Algorithm "Debouce".
        /// </summary>
        /// <remarks>
        /// Filter noise points (points from parking):
        /// - hide point if distance is less than RADIUS_PATKING from previous point and 
        ///   parking count is not enough to change the status.
        /// - wait when count of parking points changes status to ordinary points
        /// - filter points with close to previous point routes.
        /// Hide point if distance is less than RADIUS_BOUNCE from previous point,
        /// while in the state of parking.
        /// </remarks>
        private void DoDebounceAlgorithm()
        {
            // With two points or fewer, every point is kept.
            if (track.Count <= 2)
            {
                for (int i = 0; i < 2 && i < track.Count; ++i)
                    visiblePoints.Add(i);
                return;
            }

            InitStartState();
            while (currentPoint < track.Count)
            {
                var distance = MapUtil.CalcDistance(track[previousPoint], track[currentPoint]);
                // Points within RADIUS_PARKING of the previous shown point are held back. Any near
                // point also discards pending bounce points.
                if (distance < RADIUS_PARKING)
                {
                    ignoreParkingPoints.Enqueue(currentPoint);
                    ignoreBouncePoints.Clear();
                    if (!parking)
                        CheckParking();
                    DoNextPoint();
                }
                else
                {
                    // While parked, points within RADIUS_BOUNCE are held back too, but only while
                    // the bounce queue holds at most RADIUS_PARKING entries. After that the point
                    // is shown and the queues are flushed.
                    if (parking && distance < RADIUS_BOUNCE && ignoreBouncePoints.Count <= RADIUS_PARKING)
                        ignoreBouncePoints.Enqueue(currentPoint);
                    else
                    {
                        // Leaving the near zone ends parking and shows the latest held points
                        // before the current one.
                        ReviewQueueAndExtract();
                        visiblePoints.Add(currentPoint);
                    }
                    DoNextPoint();
                }
            }

            AddEndVisiblePoint();
        }

        /// <summary>
        /// Initialize the initial values of the lists, and parameters necessary for algorithm.
        /// </summary>
        /// <remarks>
        /// Add two points in list, to take into account that the second point
        /// will always be next point, and the two previous points are always be displayed.
        /// </remarks>
        private void InitStartState()
        {
            // Point 0 is always shown. Leading invisible points, up to three in total, are also
            // shown, so that previousPoint ends on a visible point when one comes early.
            visiblePoints.Add(previousPoint);
            if (track[previousPoint].is_visible_point())
                return;
            previousPoint = currentPoint;
            visiblePoints.Add(previousPoint);
            DoNextPoint();
            if (track[previousPoint].is_visible_point() || currentPoint >= track.Count)
                return;
            previousPoint = currentPoint;
            visiblePoints.Add(previousPoint);
            DoNextPoint();
        }

        private void AddEndVisiblePoint()
        {
            // find last visible point
            for (int i = track.Count - 1; i > 0; --i)
            {
                if (track[i].is_visible_point())
                {
                    if (!visiblePoints.Contains(i))
                        visiblePoints.Add(i);
                    break;
                }
            }

            // Indexes are collected out of order by the queues and the skip loop, so they are
            // sorted before use.
            visiblePoints.Sort();
        }

        /// <summary>
        /// Clears the queue for noise points and add the necessary points in list.
        /// </summary>
        private void ReviewQueueAndExtract()
        {
            parking = false;
            if (ignoreParkingPoints.Count != 0)
            {
                // Only the last held parking point is kept, marking where the stop ended.
                int readPoints = 1;

                AddPointsIntoVisibleList(ignoreParkingPoints, readPoints);
                ignoreParkingPoints.Clear();
            }
            if (ignoreBouncePoints.Count != 0)
            {
                // Up to the last three held bounce points are kept, to join the stop to the
                // departure.
                int readPoints = 3;

                AddPointsIntoVisibleList(ignoreBouncePoints, readPoints);
                ignoreBouncePoints.Clear();
            }
        }

        private void AddPointsIntoVisibleList(Queue<int> points, int lastPointCount)
        {
            if (points.Count <= lastPointCount)
                visiblePoints.AddRange(points);
            else
            {
                for (int i = 0; i < lastPointCount && i < points.Count; ++i)
                    visiblePoints.Add(points.ToArray()[points.Count - lastPointCount + i]);
            }
        }
        
        /// <summary>
        /// Calculations for the current and previous points and change current point.
        /// </summary>
        private void DoNextPoint()
        {
            // While parked, previousPoint stays fixed at the stop, so distances are measured from
            // the stop and not chained from point to point.
            if(!parking)
                previousPoint = currentPoint;

            // Points skipped over are those that are invisible or whose sensors, digital inputs,
            // engine-stop or alarm bits differ from the point before. They are always shown and
            // never tested for distance.
            while (++currentPoint < track.Count &&
                   (!track[currentPoint].is_visible_point() ||
                    !(track[currentPoint - 1].all_sensors_compare(track[currentPoint]) &&
                      track[currentPoint - 1].digital_sensor1_bit() == track[currentPoint].digital_sensor1_bit() &&
                      track[currentPoint - 1].digital_sensor2_bit() == track[currentPoint].digital_sensor2_bit() &&
                      track[currentPoint - 1].engine_stop_bit() == track[currentPoint].engine_stop_bit() &&
                      track[currentPoint - 1].alarm_button_bit() == track[currentPoint].alarm_button_bit())))
                visiblePoints.Add(currentPoint);
        }

        /// <summary>
        /// Check count of parking points and change parking state.
        /// </summary>
        private void CheckParking()
        {
            // More than three consecutive near points switch to the parking state.
            parking = (ignoreParkingPoints.Count > 3 ? true : false);
        }

        private const int RADIUS_PARKING = 20;
        private const int RADIUS_BOUNCE = 120;
        private readonly List<gps_data_frame> track;
        private int previousPoint = 0;
        private int currentPoint = 1;
        private List<int> visiblePoints = new List<int>();
        private List<gps_data_frame> trackClean = new List<gps_data_frame>();
        /// <summary>
        /// The run starts in the parking state, so bounce filtering applies from the start of the
        /// track.
        /// </summary>
        private bool parking = true;
        private Queue<int> ignoreParkingPoints = new Queue<int>();
        private Queue<int> ignoreBouncePoints = new Queue<int>();
    }
}
