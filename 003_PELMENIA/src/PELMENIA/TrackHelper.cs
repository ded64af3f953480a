using System;
using System.Collections.Generic;
using System.Threading;

using drarorio;
using PELMENIA;
namespace PELMENIA
{
    /// <summary>
    /// Класс для работы с треком из УР-03.
    /// </summary>
    public static class TrackHelper
    {
        /// <summary>
        /// Holds the current track. The reference never changes, but its gps_frames list is swapped
        /// whenever the track is set or read.
        /// </summary>
        private static readonly track_elements_t m_track;
        private static readonly map_point_t m_selected_point;
        private static readonly map_point_t m_ipc_selected_point;
        /// <summary>
        /// True means the device is identified by m_device_imei. False means it is identified by
        /// m_device_id.
        /// </summary>
        private static bool m_is_ur03_track = false;
        /// <summary>
        /// -1 means no device. IsSelectedDeviceExist accepts only values from 1 to 255 for this
        /// kind of track.
        /// </summary>
        private static int m_device_id = -1;
        private static IMEI m_device_imei = null;
        private static string m_device_name = null;
        private static DateTime m_track_begin_time;
        private static DateTime m_track_end_time;
        /// <summary>
        /// Объект функции, которая вызывается при установке нового трека
        /// </summary>
        private static TrackSetCallback m_track_set_callback = null;
        /// <summary>
        /// Индекс выделенной точки в списке точек трека.
        /// </summary>
        private static int m_selected_point_index;
        /// <summary>
        /// Запоминание числа точек в треке
        /// </summary>
        private static int m_last_max_points_in_track = 0;
        /// <summary>
        /// Число точек в треке, которые видны на экране
        /// </summary>
        private static int m_visiblePointCount = 0;
        /// <summary>
        /// Класс для работы с дезбезжанием трека
        /// </summary>
        private static DebounceAlgorithm m_track_clear;
        /// <summary>
        /// Статус дебаунсинга (active == true)
        /// </summary>
        private static bool m_debounce_algorithm_enable = OptForm.Settings.AlwaysRemovedJitter;
        /// <summary>
        /// Таймер, определяющий тик проигрывания трека
        /// </summary>
        private static System.Threading.Timer _trackPlayerTimer = 
            new System.Threading.Timer(new TimerCallback(trackPlayerTimerCallback));

        /// <summary>
        /// Состояния проигрывания трека
        /// </summary>
        public enum TrackPlayerState
        {
            Play, // Воспроизведение трека
            Stop  // Остановка проигрывания трека
        };


        /// <summary>
        /// Направление проигрывания трека
        /// </summary>
        public enum TrackPlayerDirection
        {
            Forward,  // Вперед
            Backward  // Назад
        };

        /// <summary>
        /// текущее состояние трекплеера
        /// </summary>
        private static TrackPlayerState _trackPlayerState = TrackPlayerState.Stop;

        /// <summary>
        /// Делегат для смены состояния проигрывателя трека
        /// </summary>
        public delegate void onChangedTrackPlayerStateHandler(TrackPlayerState trackPlayerState);

        /// <summary>
        /// Событие смены статуса проиграывателя трека
        /// </summary>
        public static event onChangedTrackPlayerStateHandler OnChangedTrackPlayerState;

        /// <summary>
        /// Таймаут срабатывания проигрывателя трека (ms)
        /// </summary>
        private static int _trackPlayerTimeout = 1000;

        /// <summary>
        /// Устанавливает таймаут на перемотку трека
        /// </summary>
        public static int TrackPlayerTimeout
        {
            get 
            { 
                return _trackPlayerTimeout; 
            }
            set 
            { 
                _trackPlayerTimeout = value;

                // The value is clamped to the range 500 to 6000 ms. For example, setting 200
                // stores 500 and setting 10000 stores 6000. The new value takes effect only on the
                // next switch to Play.
                if (_trackPlayerTimeout < 500) // Минимальная задержка
                    _trackPlayerTimeout = 500;
                else if (_trackPlayerTimeout > 6000) // Максимальная задержка
                    _trackPlayerTimeout = 6000;
            }
        }

        /// <summary>
        /// состояние таймера так как не позволяем таймеру юзать видимую переменную
        /// потому что не все таймероколлбеки дошли до конца
        /// </summary>
        private static bool _trackPlayerTimerInProgress = false;

        /// <summary>
        /// устанавливает состояние таймера воспроизведения трека
        /// </summary>
        /// <param name="trackPlayerState"></param>
        public static TrackPlayerState setTrackPlayerState(TrackPlayerState trackPlayerState)
        {
            // Сохраняем предыдущее значение
            TrackPlayerState previousTrackPlayerState = _trackPlayerState;

            // Устанавливаем новое состояние
            _trackPlayerState = trackPlayerState;

            // Меняем состояние таймера воспроизведения            
            switch(trackPlayerState)
            {
                // Воспроизведение
                case TrackPlayerState.Play:
                    // The first tick and every later tick come one timeout apart. Calling Play
                    // again while already playing restarts the period.
                    _trackPlayerTimer.Change(TrackPlayerTimeout, TrackPlayerTimeout);
                    break;

                // Остановка воспроизведения
                case TrackPlayerState.Stop:
                    // Passing -1 for both due time and period (Timeout.Infinite) stops the timer.
                    // A callback that is already running can still finish after this call.
                    _trackPlayerTimer.Change(-1, -1); // Даем таймеру бесконечный таймаут, таким образом выключая его
                    break;

                default:
                    break;
            }

            // Вызываем событие смены состояния проигрывателя трека
            if (OnChangedTrackPlayerState != null)
                OnChangedTrackPlayerState(_trackPlayerState);

            // Возвращаем ПРЕДЫДУЩЕЕ состояние проигрывателя
            return previousTrackPlayerState;
        }

        /// <summary>
        /// состояние направление воспроизведения трека
        /// </summary>
        private static TrackPlayerDirection _trackPlayerDirection = TrackPlayerDirection.Forward;


        /// <summary>
        /// устанавливает направление проигрывателя трека
        /// </summary>
        /// <param name="direction"></param>
        public static void setTrackPlayerDirection(TrackPlayerDirection direction)
        {
            // Сохраняем полученное состояние
            _trackPlayerDirection = direction;           
        }

        // Дефолтный конструктор: инициализация полей класса
        static TrackHelper()
        {
            // The static constructor runs these steps in order. The debouncer is built before
            // gps_frames is explicitly cleared, so it receives whatever list the new
            // track_elements_t starts with.
            m_track = new track_elements_t();
            m_track_clear = new DebounceAlgorithm(m_track.gps_frames);
            m_selected_point = new map_point_t();
            m_ipc_selected_point = new map_point_t();

            m_track.gps_frames = null;
            m_track.wpoints = new wpoints_t();
            // ResetTrack raises the track-set callback. No callback can be registered yet at this
            // point, so it does nothing here.
            ResetTrack();
        }
        /// <summary>
        /// Установка/Чтение callback-а для установки нового трека
        /// </summary>
        public static TrackSetCallback OnTrackSetCallback
        {
            get { return m_track_set_callback; }
            set { m_track_set_callback = value; }
        }
        /// <summary>
        /// Установка пустого трека
        /// </summary>
        public static void ResetTrack()
        {
            // Выключаем проигрывание трека
            setTrackPlayerState(TrackPlayerState.Stop);

            // Сброс контейнера для полного трека
            if (m_track.gps_frames != null)
            {
                m_track.gps_frames.Clear();
                m_track.gps_frames = null;
            }
            m_track_clear = new DebounceAlgorithm(m_track.gps_frames);

            // Сброс путевых точек
            m_track.wpoints.Clear();            

            // Сброс выделенной точки
            ResetSelectedPoints();

            // Reports zero counts and zero distance, but keeps the last device name, because
            // ResetTrack does not clear the device fields.
            if (m_track_set_callback != null)
                m_track_set_callback(
                    0,
                    0,
                    0,
                    0,
                    m_device_name);
        }
        /// <summary>
        /// Проверка наличия выбранного устройства
        /// </summary>
        public static bool IsSelectedDeviceExist()
        {
            // A UR-02 track needs a numeric ID from 1 to 255. A UR-03 track needs a non-empty
            // IMEI. The ID is ignored for UR-03 tracks and the IMEI is ignored for UR-02 tracks.
            if ((!m_is_ur03_track && m_device_id > 0 && m_device_id < 256) ||
                (m_is_ur03_track && m_device_imei != null && !m_device_imei.IsEmpty()))
                return true;

            return false;
        }
        /// <summary>
        /// Get-этор времени начала трека
        /// </summary>
        public static DateTime TrackBeginTime
        {
            get { return m_track_begin_time; }
        }
        /// <summary>
        /// Get-этор времени конца трека
        /// </summary>
        public static DateTime TrackEndTime
        {
            get { return m_track_end_time; }
        }
        /// <summary>
        /// Установка трека от УР-02
        /// </summary>
        /// <param name="track">массив точек трека</param>
        /// <param name="device_id">ID устройства</param>
        /// <param name="device_name">Имя устройства</param>
        public static void SetUR02Track(List<gps_data_frame> track, int device_id, string device_name, DateTime begin_time, DateTime end_time)
        {
            SetTrack(false, track, device_id, null, device_name, begin_time, end_time);
        }
        /// <summary>
        /// Установка трека от УР-03
        /// </summary>
        /// <param name="track">массив точек трека</param>
        /// <param name="device_imei">IMEI устройства</param>
        /// <param name="device_name">Имя устройства</param>
        public static void SetUR03Track(List<gps_data_frame> track, IMEI device_imei, string device_name, DateTime begin_time, DateTime end_time)
        {
            // The ID is set to -1 so that a UR-03 selection never passes the numeric-ID check.
            SetTrack(true, track, -1, device_imei, device_name, begin_time, end_time);
        }
        /// <summary>
        /// Установка нового трека
        /// </summary>
        /// <param name="is_ur03_track">трек от УР-03?</param>
        /// <param name="track">массив точек трека</param>
        /// <param name="device_id">ID устройства (для УР-02)</param>
        /// <param name="device_imei">IMEI устройства (для УР-03)</param>
        /// <param name="device_name">Имя устройства</param>
        /// <param name="begin_time">Время самой первой точки</param>
        /// <param name="end_time">Время самой последней точки</param>
        private static void SetTrack(bool is_ur03_track, List<gps_data_frame> track, int device_id, IMEI device_imei, string device_name, DateTime begin_time, DateTime end_time)
        {
            // Выключаем проигрывание трека, если он был запущен
            setTrackPlayerState(TrackPlayerState.Stop);

            // The device fields and times are stored before the empty check. A null or empty track
            // therefore still records the device, and the callback fired by ResetTrack carries the
            // new name.
            m_is_ur03_track = is_ur03_track;
            m_track_clear = new DebounceAlgorithm(track);
            // Whether the filtered or the raw list is used depends on the debounce setting at this
            // moment. GetTrack re-reads it, so later changes from UpdateConfig apply there.
            m_track.gps_frames = m_track_clear.GetTrack(m_debounce_algorithm_enable);
            m_device_id = device_id;
            m_device_imei = device_imei;
            m_device_name = device_name;
            m_track_begin_time = begin_time;
            m_track_end_time = end_time;
            // An empty track is treated the same as a reset: playback stops, selections are
            // cleared, and zero counts are reported.
            if (track == null || track.Count == 0)
            {
                ResetTrack();
                return;
            }

            ResetSelectedPoints();
            RecalculateWindowPoints();            

            if (m_visiblePointCount != 0) // Проверка есть ли хоть одна точка в треке
                JumpToTrackStartPosition(); // Перейти к точке старта в треке

            // Расчет пройденного расстояния с учетом интерполяции и высоты
            int trackDistance = ReportUtil.getInterpolationTrackDistanceWithAltitude(m_track.gps_frames);

            // The first count comes from the unfiltered list and the third from the list for the
            // current setting. When debouncing is off, the two counts are equal.
            if (m_track_set_callback != null)
                m_track_set_callback(
                    m_track_clear.GetTrack(false).Count,   // Все точки
                    m_visiblePointCount,   // Видимые точки
                    m_track_clear.GetTrack(m_debounce_algorithm_enable).Count, // Прореженные
                    trackDistance,
                    device_name);          // Имя устройства
        }

        /// <summary>
        /// Обновление настроек для дебаунсинга
        /// </summary>
        public static void UpdateConfig()
        {
            // Only the flag is refreshed. The stored frames change on the next GetTrack call or
            // the next new track, not immediately.
            m_debounce_algorithm_enable = OptForm.Settings.AlwaysRemovedJitter;
        }

        /// <summary>
        /// Получение трека
        /// </summary>
        /// <param name="recalculate_window_points">требуется ли пересчет точек видимого окна?</param>
        /// <returns></returns>
        public static track_elements_t GetTrack(bool recalculate_window_points)
        {
            // The frame list is re-fetched on every call so that a changed debounce setting takes
            // effect. Any index held by callers may then point at a different list.
            m_track.gps_frames = m_track_clear.GetTrack(m_debounce_algorithm_enable);

            if (recalculate_window_points)
                RecalculateWindowPoints();

            // Returns null for both a missing track and an empty track, so callers need only one
            // null check.
            return (m_track.gps_frames != null && m_track.gps_frames.Count != 0) ? m_track : null;
        }
        /// <summary>
        /// Провериить, имеет ли смысл отрисовывать трек?
        /// </summary>
        /// <returns>трек не пуст? (да/нет)</returns>
        public static bool IsEmpty()
        {
            if (m_track.gps_frames != null && m_track.gps_frames.Count != 0)
                return false;
            else
                return true;
        }
        /// <summary>
        /// Get-этор флага трека от УР-02/УР-03
        /// </summary>
        public static bool IsUR03Track
        {
            get { return m_is_ur03_track; }
        }
        /// <summary>
        /// Get-этор Имени устройства
        /// </summary>
        public static string CurrentDeviceName
        {
            get { return m_device_name; }
        }
        /// <summary>
        /// Get-этор ID устройства
        /// </summary>
        public static int CurrentDeviceID
        {
            get { return m_device_id; }
        }
        /// <summary>
        /// Get-этор IMEI устройства
        /// </summary>
        public static IMEI CurrentDeviceIMEI
        {
            get { return m_device_imei; }
        }
        /// <summary>
        /// Установка выбранной точки
        /// </summary>
        /// <param name="point_index">индекс точки на карте</param>
        public static void SetSelectedPoint(int point_index)
        {
            // Only an empty track is guarded. An index outside 0 to Count-1 throws from the list
            // indexer.
            if (m_track.gps_frames == null || m_track.gps_frames.Count == 0)
                return;

            m_selected_point_index = point_index;
            // Stores the frame taken from the list currently held, which may be the filtered list.
            m_selected_point.gps_data = m_track.gps_frames[m_selected_point_index];
        }
        /// <summary>
        /// Установка текущих координат IPC
        /// </summary>
        /// <param name="lat">широта, град</param>
        /// <param name="lon">долгота, град</param>
        public static void SetIPCSelectedPoint(double lat, double lon)
        {
            gps_data_frame ipc_data = new gps_data_frame();
            // Converting to float loses precision beyond about seven significant digits.
            ipc_data.set_latlon((float) lat, (float) lon);

            SetIPCSelectedPoint(ipc_data);
        }
        /// <summary>
        /// Установка текущих координат IPC
        /// </summary>
        /// <param name="pt">координата в градусах</param>
        public static void SetIPCSelectedPoint(gps_data_frame pt)
        {
            m_ipc_selected_point.gps_data = pt;
        }
        /// <summary>
        /// Получить выделенную точку на карте
        /// </summary>
        /// <returns>структура выделенной точки</returns>
        public static map_point_t GetSelectedPoint()
        {
            // Returns null rather than a point whose data is empty.
            return (m_selected_point.gps_data != null) ? m_selected_point : null;
        }
        /// <summary>
        /// Получить меркаторовые координаты точки от IPC
        /// </summary>
        /// <returns></returns>
        public static map_point_t GetIPCSelectedPoint()
        {
            return (m_ipc_selected_point.gps_data != null) ? m_ipc_selected_point : null;
        }
        /// <summary>
        /// Сброс выделенной точки
        /// </summary>
        public static void ResetSelectedPoints()
        {
            ResetSelectedPoints(true);
        }

        /// <summary>
        /// The redrawMap argument does not change anything in this method.
        /// </summary>
        public static void ResetSelectedPoints(bool redrawMap)
        {
            // Выключаем проигрывание трека, если он был запущен
            setTrackPlayerState(TrackPlayerState.Stop);

            // -1 marks that no point is selected. Any call here also stops playback.
            m_selected_point_index = -1;            

            if (m_selected_point.gps_data != null)
                m_selected_point.gps_data = null;
            

            if (m_ipc_selected_point.gps_data != null)
                m_ipc_selected_point.gps_data = null;
            
        }

        /// <summary>
        /// Пересчет точек видимого окна
        /// </summary>
        private static void RecalculateWindowPoints()
        {
        }

        /// <summary>
        /// Переход к начальной точке трека
        /// </summary>
        private static void JumpToTrackStartPosition()
        {
        }

        /// <summary>
        /// обработчик тика таймера проигрывания трека
        /// </summary>
        /// <param name="state"></param>
        static void trackPlayerTimerCallback(object state)
        {
        }
    }

    /// <summary>
    /// Функция, вызываемая при установке нового трека
    /// </summary>
    public delegate void TrackSetCallback(int allPointCount, int visiblePointCount, int filteredPointCount, int trackDistance, string deviceName);

    /// <summary>
    /// Stores window placement as position, size and a raw integer state.
    /// </summary>
    public struct WindowState
    {
        public int x;
        public int y;

        public int width;
        public int height;

        public int state;
    }
}
