/*
 * Keeps the one track currently loaded in the application as static state: the raw GPS frames
 * wrapped in a DebounceAlgorithm, the filtered frame list and its window points in m_track, the
 * owning device, the time range and two selected points. SetUR02Track and SetUR03Track load a
 * track through SetTrack, which filters it, may ask the user to confirm a large track, rebuilds
 * window points and selects the last visible point, while ResetTrack empties it. Point navigation
 * walks the frame list by index, skipping frames that are not visible points, and moves the map
 * through Program.MF. A System.Threading.Timer drives playback by calling the same navigation
 * methods on each tick; loading, resetting and user navigation stop it first through
 * setTrackPlayerState. OnTrackSetCallback, when set, receives the raw, visible and filtered point
 * counts, the distance and the device name after a load, a reset or a recalculation of a non-empty
 * track.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using drarorio;
using System.Linq.Expressions;
using System.Threading;

namespace PELMENIA
{
    public static class TrackHelper
    {
        /// <summary>
        /// Read by the timer callback on each tick to choose between next and previous visible
        /// point.
        /// </summary>
        public enum TrackPlayerDirection { Forward, Backward}
        public enum TrackPlayerState { Play, Stop }

        /// <summary>
        /// Delagate метод, срабатывающий при изменении состояния трек плеера.
        /// </summary>
        public delegate void onChangedTrackPlayerStateHandler(TrackPlayerState trackPlayerState);

        /// <summary>
        /// Event который срабатывает при изменении состояния трек плеера(Play и Stop)
        /// </summary>
        public static event onChangedTrackPlayerStateHandler OnChangedTrackPlayerState;

        /// <summary>
        /// Created once in the static constructor; GetTrack returns this very instance, so callers
        /// see its frame list and window points change when the track is reloaded or re-filtered.
        /// </summary>
        static readonly track_elements_t    m_track = null;
        /// <summary>
        /// Holds the point chosen by index through SetSelectedPoint; a null gps_data means no
        /// selection, which GetSelectedPoint turns into null.
        /// </summary>
        static readonly map_point_t         m_selected_point = null;
        /// <summary>
        /// Set only from coordinates or a frame passed to SetIPCSelectedPoint, independent of any
        /// track index, and cleared together with the selected point.
        /// </summary>
        static readonly map_point_t         m_ipc_selected_point = null;
        /// <summary>
        /// Chooses which device field identifies the track: the IMEI for UR03 tracks, the numeric
        /// id otherwise (see IsSelectedDeviceExist).
        /// </summary>
        static bool                         m_is_ur03_track = false;
        static Int32                        m_device_id = -1;
        static IMEI                         m_device_imei = null;
        static String                       m_device_name = null;
        static DateTime                     m_track_begin_time;
        static DateTime                     m_track_end_time;
        static TrackSetCallback             m_track_set_callback = null;
        /// <summary>
        /// Index into m_track.gps_frames of the selected point, or -1 when none; next/previous
        /// navigation refuses to move while it is -1.
        /// </summary>
        static int                          m_selected_point_index;
        /// <summary>
        /// The MaxPointsInTrack value the user last agreed to exceed; while the setting stays equal
        /// to it, large tracks load without asking again. Zero means no confirmation has been given
        /// yet.
        /// </summary>
        static int                          m_last_max_points_in_track = 0;
        /// <summary>
        /// Number of frames that passed is_visible_point in the last RecalculateWindowPoints pass
        /// over a non-empty track.
        /// </summary>
        static int                          m_visiblePointCount = 0;
        /// <summary>
        /// Wraps the unfiltered frames of the current track and hands out either them or a
        /// jitter-filtered list, depending on the flag passed to its GetTrack.
        /// </summary>
        static DebounceAlgorithm            m_track_clear;
        /// <summary>
        /// Read from the settings when the type is initialized and again by UpdateConfig; SetTrack
        /// and GetTrack pass it to the filter.
        /// </summary>
        static bool                         m_debounce_algorithm_enable = OptForm.Settings.AlwaysRemovedJitter;

        // таймер воспроизведения трека.
        private static System.Threading.Timer _trackPlayerTimer = new System.Threading.Timer(TrackHelper.trackPlayerTimerCallback);
        // состояние трек плеера.
        private static TrackPlayerState _trackPlayerState = TrackPlayerState.Stop;
        // таймаут воспроизведения трека. По-умолчанию 1000ms.
        private static int _trackPlayerTimeout = 1000; 
        // флаг выполняемого на данный момент, метода срабатывающего по таймеру.  
        private static bool _trackPlayerTimerInProgress = false; 
        // Напревление трек плеера, по умолчанию вперед.
        private static TrackPlayerDirection _trackPlayerDirection = TrackPlayerDirection.Forward;


        /// <summary>
        /// Field initializers, the timer included, run before this body, so the ResetTrack call at
        /// the end can already stop the player and raise the state event.
        /// </summary>
        static TrackHelper()
        {
            m_track = new track_elements_t();
            // ResetTrack below rebuilds this filter over a null list; real frames arrive only
            // through SetTrack.
            m_track_clear = new DebounceAlgorithm(m_track.gps_frames);
            m_selected_point = new map_point_t();
            m_ipc_selected_point = new map_point_t();
            m_track.gps_frames = null;            //track frames
            m_track.wpoints = new wpoints_t(); // drawing for track frames                                
            ResetTrack();
        }

        public static TrackSetCallback OnTrackSetCallback
        {
            get { return m_track_set_callback; }
            set { m_track_set_callback = value; }
        }

        public static void ResetTrack()
        {
            // Stopping first keeps a playback tick from navigating a frame list that is about to
            // be cleared.
            setTrackPlayerState(TrackPlayerState.Stop);
            if (m_track.gps_frames != null)
            {
                m_track.gps_frames.Clear();
                m_track.gps_frames = null;
            }
            // The filter is rebuilt over a null list so a later GetTrack cannot bring back the old
            // frames.
            m_track_clear = new DebounceAlgorithm(m_track.gps_frames);
            m_track.wpoints.Clear();
            ResetSelectedPoints();

            // Device fields are left untouched, so listeners receive zero counts together with the
            // last device name.
            if (m_track_set_callback != null)
            {
                m_track_set_callback(0, 0, 0, 0, m_device_name);
            }
        }
        public static bool IsSelectedDeviceExist()
        {
            // A UR02 device counts as chosen when its id lies in 1..255, a UR03 device when its
            // IMEI is set and not empty; && binds before ||, so each track type is checked only
            // against its own field.
            return !m_is_ur03_track && m_device_id > 0 && m_device_id < 256 ||
                    m_is_ur03_track && m_device_imei != null && !m_device_imei.IsEmpty();
        }

        public static DateTime TrackBeginTime
        {
            get { return m_track_begin_time; }
        }

        public static DateTime TrackEndTime
        {
            get { return m_track_end_time; }
        }

        //---------------------------------------------------------------
        public static void SetUR02Track(List<gps_data_frame> track, Int32 device_id, String device_name,
                                        DateTime begin_time, DateTime end_time)
        {
            // UR02 tracks carry a numeric id and no IMEI.
            SetTrack(false, track, device_id, null, device_name, begin_time, end_time);
        }
        //---------------------------------------------------------------
        public static void SetUR03Track(List<gps_data_frame> track, IMEI device_imei, String device_name,
                                        DateTime begin_time, DateTime end_time)
        {
            // UR03 tracks are identified by IMEI, so the id is set to -1.
            SetTrack(true, track, -1, device_imei, device_name, begin_time, end_time);
        }
        //---------------------------------------------------------------
        static void SetTrack(bool is_ur03_track, List<gps_data_frame> track, Int32 device_id, IMEI device_imei, String device_name,
                                                DateTime begin_time, DateTime end_time)
        {
            setTrackPlayerState(TrackPlayerState.Stop);

            m_is_ur03_track = is_ur03_track;

            // The raw list is kept inside the filter, and the displayed frames are whatever it
            // returns for the current jitter setting.
            m_track_clear = new DebounceAlgorithm(track);
            m_track.gps_frames = m_track_clear.GetTrack(m_debounce_algorithm_enable);

            m_device_id     = device_id;
            m_device_imei   = device_imei;
            m_device_name   = device_name;

            m_track_begin_time = begin_time;
            m_track_end_time = end_time;

            // Without the main window (COM automation) only the frames and the device are kept.
            if (Program.MF == null)
                return;
            // The check uses the raw list passed in; an empty or missing track clears the view but
            // keeps the device fields just stored.
            if (track == null || track.Count == 0)
            {
                ResetTrack();
                Program.MF.Map.RedrawMap();
                return;
            }
            // Example: with MaxPointsInTrack at 10000 and nothing confirmed yet, a 15000-point
            // track asks; after Yes the limit is remembered, so a following 20000-point track
            // loads without asking until the setting changes.
            if (m_track.gps_frames.Count > OptForm.Settings.MaxPointsInTrack &&
                m_last_max_points_in_track != OptForm.Settings.MaxPointsInTrack)
            {
                if (MessageBox.Show(String.Format(Language.Translate("TheSelectedTrackContainsNPoints") + "\t\n" +
                                                    Language.Translate("ItsDisplayMayTakeLongTime") + "\t\n\n" +
                                                    Language.Translate("ContinueQuestion"), m_track.gps_frames.Count), 
                                    Language.Translate("Warning"),
                                    MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                {
                    // Declining drops the track as if an empty one had been loaded;
                    // m_last_max_points_in_track stays unchanged, so the next large track asks
                    // again.
                    ResetTrack();
                    return;
                }
                m_last_max_points_in_track = OptForm.Settings.MaxPointsInTrack;
            }
            // Selection indices refer to the old frame list and are cleared before window points
            // are rebuilt.
            ResetSelectedPoints();
            RecalculateWindowPoints();
            // With at least one visible point the map zooms in and selects the last visible point;
            // otherwise it is only redrawn.
            if (m_visiblePointCount != 0)
            {
                JumpToTrackStartPosition();
            }
            else
            {
                Program.MF.Map.RedrawMap();
            }
            int interpolationTrackDistance = ReportUtil.getInterpolationTrackDistanceWithAltitude(m_track.gps_frames);
            if (m_track_set_callback != null)
            {
                // Listeners get the unfiltered count, the visible count, the filtered count, the
                // distance and the name; RecalculateWindowPoints above has already sent the same
                // kind of call.
                m_track_set_callback(m_track_clear.GetTrack(false).Count, m_visiblePointCount, m_track_clear.GetTrack(m_debounce_algorithm_enable).Count, interpolationTrackDistance, device_name);
            }
        }

        /// <summary>
        /// Обновить настройку отображения
        /// </summary>
        public static void UpdateConfig()
        {
            // Only the flag changes; the displayed frames follow on the next GetTrack call, which
            // re-filters from m_track_clear.
            m_debounce_algorithm_enable = OptForm.Settings.AlwaysRemovedJitter;
        }

        //---------------------------------------------------------------
        public static track_elements_t GetTrack(bool recalculate_window_points)
        {
            // Re-filtering on every call makes a changed jitter setting take effect without
            // reloading the track.
            m_track.gps_frames = m_track_clear.GetTrack(m_debounce_algorithm_enable);

            if (recalculate_window_points)
                RecalculateWindowPoints();

            // Returns the shared m_track object, or null when there are no frames.
            return (m_track.gps_frames != null && m_track.gps_frames.Count != 0)
                    ? m_track
                    : null;
        }
        //---------------------------------------------------------------
        public static bool IsEmpty()
        {
           // Reads the current frame list as it is, without re-filtering as GetTrack does.
           return (m_track.gps_frames != null && m_track.gps_frames.Count != 0) ? false : true;
        }
        //---------------------------------------------------------------
        public static bool IsUR03Track
        {
            get { return m_is_ur03_track; }
        }
        //---------------------------------------------------------------
        public static String CurrentDeviceName
        {
            get { return m_device_name; }
        }
        //---------------------------------------------------------------
        public static Int32 CurrentDeviceID
        {
            get { return m_device_id; }
        }
        //---------------------------------------------------------------
        public static IMEI CurrentDeviceIMEI
        {
            get { return m_device_imei; }
        }
        //---------------------------------------------------------------
        public static void SetSelectedPoint(int point_index)
        {
            // Without frames the call does nothing and the previous selection stays. Otherwise
            // point_index must be a valid index into gps_frames; it is stored in
            // m_selected_point_index before the element is read.
            if (m_track.gps_frames == null || m_track.gps_frames.Count == 0)
                return;

            // устанавливаем выбранную точку
            m_selected_point.gps_data = m_track.gps_frames[
                    m_selected_point_index = point_index
                    ];

            // устанавливаем информацию в List View
            Program.MF.SelectedPointListViewSetData(m_selected_point, m_is_ur03_track);
            // Assumes the main window exists; the list view and title show the new point and the
            // prev/next buttons become usable.
            Program.MF.TSEnablePrevNextPointButtons(true);
            Program.MF.UpdateTitleSelectedPoint();
        }

        public static void SetIPCSelectedPoint(double lat, double lon)
        {
            drarorio.gps_data_frame gpsStruct = new drarorio.gps_data_frame();
            // Only latitude and longitude are filled in, narrowed from double to float; the frame
            // is not added to the track.
            gpsStruct.set_latlon((float)lat, (float)lon);
            SetIPCSelectedPoint(gpsStruct);
        }

        public static void SetIPCSelectedPoint(drarorio.gps_data_frame pt)
        {
            m_ipc_selected_point.gps_data = pt;
        }
        //---------------------------------------------------------------
        public static map_point_t GetSelectedPoint()
        {
            // Callers test for null instead of inspecting gps_data themselves.
            return (m_selected_point.gps_data != null) ? m_selected_point : null;
        }
        public static map_point_t GetIPCSelectedPoint()
        {
            return (m_ipc_selected_point.gps_data != null) ? m_ipc_selected_point : null;
        }
        //---------------------------------------------------------------
        public static void ResetSelectedPoints() 
        {
            // Redraws the map and also clears the selected-point part of the window title.
            ResetSelectedPoints(true);
            if (Program.MF != null)
                Program.MF.ClearTitleSelectedPoint();
        }

        //---------------------------------------------------------------
        public static void ResetSelectedPoints(bool redrawMap)
        {
            // Playback advances from the selected index, so it is stopped before that index is
            // cleared.
            setTrackPlayerState(TrackPlayerState.Stop);
            // -1 makes SelectNextVisiblePoint and SelectPrevVisiblePoint return false until a
            // point is selected again.
            m_selected_point_index = -1;

            if (m_selected_point.gps_data != null)
                m_selected_point.gps_data = null;

            if (m_ipc_selected_point.gps_data != null)
                m_ipc_selected_point.gps_data = null;

            // Without the main window only the state is cleared.
            if (Program.MF == null)
                return;
            Program.MF.SelectedPointListViewClear();
            Program.MF.TSEnablePrevNextPointButtons(false);
            if (redrawMap)
            {
                Program.MF.Map.RedrawMap();
            }
        }
        //---------------------------------------------------------------
        static void RecalculateWindowPoints()
        {            
            // сбросили все точки трека при изменении его настроек (отображения)
            m_track.wpoints.Clear();

            // пересчитываем оконные координаты выбранных точек трека
            map_point_t p = TrackHelper.GetSelectedPoint();
            // Both selected points get fresh window coordinates before the empty-track return, so
            // they are refreshed even with no frames loaded.
            if (p != null)
                p.UpdateWindowPoint();

            p = TrackHelper.GetIPCSelectedPoint();
            if (p != null)
                p.UpdateWindowPoint();

            // пересчитываем оконные координаты для треков
            if (m_track.gps_frames == null || m_track.gps_frames.Count == 0)
                return;

            // Reset only after the empty check, so an empty track leaves the count from the
            // previous pass.
            m_visiblePointCount = 0;
            // Example: frames A (visible), B (invisible, not a reset, same sensors as A), C
            // (visible, sensors differ from A) give: A added, B sets LOST_SATELLITES through
            // SetLastAndNextPointStatus, C gets SENSORS_CHANGE as next status and is added; the
            // visible count ends at 2.
            for (int i = 0; i < m_track.gps_frames.Count; i++) 
            {
                gps_data_frame prev_gps = (i == 0) ? null : m_track.gps_frames[i - 1];
                gps_data_frame gps = m_track.gps_frames[i];
                if (gps.is_visible_point()) 
                {
                    m_visiblePointCount++;
                    int lastGPSPointIndex = m_track.wpoints.GetLastGPSPointIndex();
                    // The comparison is with the last frame already added to wpoints, which may
                    // lie several frames back when invisible frames came in between.
                    if (lastGPSPointIndex != -1 && !m_track.gps_frames[lastGPSPointIndex].all_sensors_compare(gps))
                    {
                        m_track.wpoints.SetNextPointStatus(WPOINT_STATUS.SENSORS_CHANGE);
                        m_track.wpoints.AddPoint(gps, i);
                    }
                    else
                    {
                        m_track.wpoints.AddPoint(gps, i);
                    }
                }
                else if (gps.is_reset_point())
                {
                    // A reset frame marks the gap as power-off; this test comes before the sensor
                    // comparison, so it wins when both apply.
                    m_track.wpoints.SetLastAndNextPointStatus(WPOINT_STATUS.POWER_OFF);
                }
                else if (prev_gps != null && !prev_gps.all_sensors_compare(gps))
                {
                    // Here the comparison is with the immediately previous frame, visible or not.
                    m_track.wpoints.SetLastAndNextPointStatus(WPOINT_STATUS.SENSORS_CHANGE);
                }
                else
                {
                    // Any other invisible frame is treated as a loss of satellites.
                    m_track.wpoints.SetLastAndNextPointStatus(WPOINT_STATUS.LOST_SATELLITES);
                }
            }

            // Обновить информацию в окне TrackProperties
            int interpolationTrackDistance = ReportUtil.getInterpolationTrackDistanceWithAltitude(m_track.gps_frames);
            if (m_track_set_callback != null)
            {
                // Sent only for non-empty tracks, because the empty case returned above.
                m_track_set_callback(m_track_clear.GetTrack(false).Count, m_visiblePointCount, m_track_clear.GetTrack(m_debounce_algorithm_enable).Count, interpolationTrackDistance, m_device_name);
            }
        }
        //---------------------------------------------------------------
        public static void SelectStartPoint()
        {
            // Selects the first visible frame and centers the map on it; nothing happens when no
            // frame is visible.
            setTrackPlayerState(TrackPlayerState.Stop);
            if (m_track.gps_frames == null)
                return;

            for (int i = 0; i < m_track.gps_frames.Count; i++)
            {
                if (m_track.gps_frames[i].is_visible_point())
                {
                    SetSelectedPoint(i);
                    Program.MF.Map.JumpToLatLon(m_track.gps_frames[i].latitude,
                                                m_track.gps_frames[i].longitude,
                                                true);
                    break;
                }
            }
        }
        public static void SelectStopPoint()
        {
            // Same as SelectStartPoint, but scans from the end and selects the last visible frame.
            setTrackPlayerState(TrackPlayerState.Stop);
            if (m_track.gps_frames == null)
                return;

            for (int i = m_track.gps_frames.Count - 1; i >= 0; i--)
            {
                if (m_track.gps_frames[i].is_visible_point())
                {
                    SetSelectedPoint(i);
                    Program.MF.Map.JumpToLatLon(m_track.gps_frames[i].latitude,
                                                m_track.gps_frames[i].longitude,
                                                true);
                    break;
                }
            }
        }
        //---------------------------------------------------------------
        public static bool SelectNextVisiblePoint()
        {
            // The parameterless form serves user navigation and therefore stops playback.
            return SelectNextVisiblePoint(true);
        }
        public static bool SelectNextVisiblePoint(bool stopTrackPlayer)
        {
            if (stopTrackPlayer)
            {
                setTrackPlayerState(TrackPlayerState.Stop);
            }

            // False when there is no track, nothing is selected or the stored index no longer fits
            // the frame list.
            if (m_track.gps_frames == null ||
                m_selected_point_index < 0 ||
                m_selected_point_index >= m_track.gps_frames.Count) { return false; }

            // Example: with index 5 and frames 6 and 7 invisible, frame 8 is selected and true
            // returned; when no later frame is visible the selection stays and false is returned.
            for (int i = m_selected_point_index + 1; i < m_track.gps_frames.Count;i++)
            {
                if (m_track.gps_frames[i].is_visible_point())
                {
                    SetSelectedPoint(i);
                    Program.MF.Map.JumpToLatLon(m_track.gps_frames[i].latitude,
                                                m_track.gps_frames[i].longitude,
                                                true);
                    return true;
                }
            }
            return false;
        }
        //---------------------------------------------------------------
        public static bool SelectPrevVisiblePoint()
        {
            // The parameterless form stops playback, like SelectNextVisiblePoint().
            return SelectPrevVisiblePoint(true);
        }
        public static bool SelectPrevVisiblePoint(bool stopTrackPlayer)
        {
            if (stopTrackPlayer)
            {
                setTrackPlayerState(TrackPlayerState.Stop);
            }
            
            if (m_track.gps_frames == null ||
                m_selected_point_index < 0 ||
                m_selected_point_index >= m_track.gps_frames.Count) { return false; }

            // Mirrors the forward scan, walking down from the selected index to 0.
            for (int i = m_selected_point_index - 1; i >= 0; i--)
            {
                if (m_track.gps_frames[i].is_visible_point())
                {
                    SetSelectedPoint(i);
                    Program.MF.Map.JumpToLatLon(m_track.gps_frames[i].latitude,
                                                m_track.gps_frames[i].longitude,
                                                true);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Таймаут воспроизведения трека.
        /// </summary>
        public static int TrackPlayerTimeout {
            get { return _trackPlayerTimeout; }
            set {
                // The value is stored first and then clamped: 200 becomes 500, 10000 becomes 6000.
                // A running timer keeps its old period until Play is set again.
                _trackPlayerTimeout = value;
                //Диапазон значений от 0.5s до 6s.
                if (_trackPlayerTimeout < 500)
                {
                    _trackPlayerTimeout = 500;
                }else if (_trackPlayerTimeout > 6000)
                {
                    _trackPlayerTimeout = 6000;
                }
            } 
        }

        /// <summary>
        /// Обработчик таймера воспроизведения трека
        /// </summary>
        private static void trackPlayerTimerCallback(object state) {
                // System.Threading.Timer calls this on a thread-pool thread and may call again
                // while an earlier tick is still running; the flag skips such overlapping ticks,
                // and the Stop check skips ticks arriving after the timer was disabled.
                if (_trackPlayerTimerInProgress || _trackPlayerState == TrackPlayerState.Stop)
                {
                    return;
                }

                try
                {
                    _trackPlayerTimerInProgress = true;

                    // Passing false keeps the navigation method from stopping the player that
                    // called it.
                    bool nextPointFound = _trackPlayerDirection == TrackPlayerDirection.Forward ? SelectNextVisiblePoint(false) : SelectPrevVisiblePoint(false);

                    // At either end of the track playback stops by itself, which also raises
                    // OnChangedTrackPlayerState.
                    if (!nextPointFound)
                    {
                        setTrackPlayerState(TrackPlayerState.Stop);
                    }
                }
                finally
                {
                    // Cleared in finally so an exception during navigation does not block later
                    // ticks.
                    _trackPlayerTimerInProgress = false;
                }
        }

        /// <summary>
        /// Устанавливает статус трек плеера Play/Stop и возвращает предыдущий.
        /// </summary>
        /// <param name="trackPlayerState">Новый статус.</param>
        public static TrackPlayerState setTrackPlayerState(TrackPlayerState trackPlayerState)
        {
            TrackPlayerState trackPlayerStateOld = _trackPlayerState;
            _trackPlayerState = trackPlayerState;

            switch (trackPlayerState)
            {
                case TrackPlayerState.Play:
                    // First tick after one timeout, then one every timeout; setting Play again
                    // restarts the countdown with the current TrackPlayerTimeout.
                    _trackPlayerTimer.Change(TrackPlayerTimeout, TrackPlayerTimeout);
                    break;
                case TrackPlayerState.Stop:
                    // -1 is Timeout.Infinite for both due time and period, which disables the
                    // timer.
                    _trackPlayerTimer.Change(-1 , -1);
                    break;
            }

            // Raised on every call, even when the state is unchanged, so listeners get a Stop each
            // time selections are reset or a track is loaded.
            if(OnChangedTrackPlayerState != null)
                OnChangedTrackPlayerState(_trackPlayerState);

            return trackPlayerStateOld;
        }

        /// <summary>
        /// Устанавливает направление трек плеера.
        /// Forward - Вперед.
        /// Backward - Назад.
        /// </summary>
        public static void setTrackPlayerDirection(TrackPlayerDirection direction)
        {
            // Takes effect on the next tick; the player is neither started nor stopped.
            _trackPlayerDirection = direction;
        }


        private static void JumpToTrackStartPosition()
        {
            // Needs the main window and at least one window point, that is, a track with a visible
            // point.
            if(Program.MF == null || m_track.gps_frames == null || m_track.wpoints.GetCount() == 0)
                return;

            // Zoom is only raised to the configured level, never lowered.
            if (Program.MF.Map.Zoom < OptForm.Settings.ZoomLevelOnTrackChange)
                Program.MF.Map.Zoom = OptForm.Settings.ZoomLevelOnTrackChange;

            // Selects and centers on the last visible point of the track, which also stops
            // playback.
            SelectStopPoint();
        }
    }
}
