namespace PELMENIA
{
    using System;
    using System.Collections.Generic;
    using drarorio;

    /// <summary>
    /// Filters jitter out of a track. Points closer than RADIUS_PARKING to the anchor point are
    /// held in a parking queue. While in parking mode, points closer than RADIUS_BOUNCE are held in
    /// a bounce queue. When a point leaves both radii, only the newest held points are released
    /// into the output with it.
    /// </summary>
    public class DebounceAlgorithm
    {
        private const int RADIUS_PARKING = 20; // метры
        private const int RADIUS_BOUNCE = 120; // метры

        private readonly List<gps_data_frame> track; // трек

        private int previousPoint; // номер арреса предыдущей точки
        private int currentPoint = 1; // номер `адреса текущей точки

        private List<int> visiblePoints = new List<int>(); // видимые точки
        private List<gps_data_frame> trackClean = new List<gps_data_frame>(); // трек (после внедрения функции почистить "дребезг". Внедрен устойчивый входящий трек)
        private bool parking = true; // Признак нахождения в зоне постоянной парковки
        private Queue<int> ignoreParkingPoints = new Queue<int>(); // адреса игнорируемых точек в режиме парковки
        private Queue<int> ignoreBouncePoints = new Queue<int>(); // адреса игнорируемых точек в режиме "дребезга"

        // конструктор
        public DebounceAlgorithm(List<gps_data_frame> track)
        {
            // A null or empty track leaves both GetTrack results empty and runs no filtering.
            if (track == null || track.Count == 0)
            {
                this.track = new List<gps_data_frame>();
                return;
            }

            this.track = track;

            // Order matters: the algorithm fills visiblePoints with indices, and CreateClearTrack
            // then maps those indices to frames.
            this.DoDebounceAlgorithm();
            this.CreateClearTrack();
        }

        // Открытый метод возвращающий очищенный трек
        public List<gps_data_frame> GetTrack(bool cleaned)
        {
            if (cleaned == false)
            {
                // This is the list passed to the constructor, not a copy.
                return this.track;
            }

            return this.trackClean;
        }

        // Создание "чистого" трека 
        private void CreateClearTrack()
        {
            foreach (int t in this.visiblePoints)
            {
                this.trackClean.Add(this.track[t]);
            }
        }

        // Вычленение устойчивой последовательности
        private void DoDebounceAlgorithm()
        {
            // если длина трека менее или равно 2-ном точкам, то все составляющие трек точки попадают в вывод
            if (this.track.Count <= 2)
            {
                for (int i = 0; i < 2 && i < this.track.Count; i++)
                {
                    this.visiblePoints.Add(i);
                }

                return;
            }

            // стартовая последовательность, поиск (1 и 2 точки трека) двух точек устойчивой последовательности 
            this.InitStartState();

            // previousPoint is the anchor for distance checks. While parking, DoNextPoint leaves
            // it fixed, so every point is measured against the parking anchor.
            while (this.currentPoint < this.track.Count)
            {
                // расчет расстояния (метры) между дальней и ближней точками
                double distance = MapUtil.CalcDistance(this.track[this.previousPoint], this.track[this.currentPoint]);

                // если расстояние менее 20 м
                if (distance < RADIUS_PARKING)
                {
                    // The object is back near the anchor, so pending bounce points are dropped and
                    // the point is held as parking.
                    this.ignoreParkingPoints.Enqueue(this.currentPoint);
                    this.ignoreBouncePoints.Clear();

                    if (this.parking == false)
                    {
                        // After leaving parking, more than 3 held close points switch parking back
                        // on.
                        this.CheckParking();
                    }

                    this.DoNextPoint();
                }
                else if (this.parking == true && distance < RADIUS_BOUNCE && this.ignoreBouncePoints.Count <= RADIUS_PARKING)
                {
                    this.ignoreBouncePoints.Enqueue(this.currentPoint);
                    this.DoNextPoint();
                }
                else
                {
                    // Дальняя точка не находится в зоне парковки.
                    // Дальняя точка вне радиуса "дребезга" указанной игнорированной (парковой) точки.
                    this.ReviewQueueAndExtract();
                    this.visiblePoints.Add(this.currentPoint);
                    this.DoNextPoint();
                }
            }

            // Runs after the loop because the last visible point may have been held in a queue and
            // never released.
            this.AddEndVisiblePoint();
        }

        // Ищем минимум 2 устойчивые точки
        private void InitStartState()
        {
            // 1-я точка
            this.visiblePoints.Add(this.previousPoint);

            // проверяем на возможность появления в выходном списке
            // если 1-я точка не является устойчивой, пробуем поискать среди следующих точек устойчивую последовательность
            if (this.track[this.previousPoint].is_visible_point() == false)
            {
                // If the first point fails is_visible_point, up to two more points become anchors
                // and are all kept.
                this.previousPoint = this.currentPoint;
                this.visiblePoints.Add(this.previousPoint);
                this.DoNextPoint();

                if (this.track[this.previousPoint].is_visible_point() == false && this.currentPoint < this.track.Count)
                {
                    this.previousPoint = this.currentPoint;
                    this.visiblePoints.Add(this.previousPoint);
                    this.DoNextPoint();
                }
            }
        }

        // точка конца трека
        private void AddEndVisiblePoint()
        {
            // поиск с конца трека последней валидной точки и добавление её в выходной список
            for (int i = this.track.Count - 1; i > 0; i--)
            {
                // The loop stops before index 0, which InitStartState always adds.
                if (this.track[i].is_visible_point())
                {
                    // Contains prevents a duplicate index when the last point was already kept.
                    if (this.visiblePoints.Contains(i) == false)
                    {
                        this.visiblePoints.Add(i);
                    }

                    break;
                }
            }

            // Queued points are released after later indices were added by DoNextPoint, so sorting
            // restores track order for CreateClearTrack.
            this.visiblePoints.Sort();
        }

        private void ReviewQueueAndExtract()
        {
            // Leaving parking mode means DoNextPoint moves the anchor forward with each point.
            this.parking = false;

            if (this.ignoreParkingPoints.Count > 0)
            {

                // Only the newest parking point is kept.
                this.AddPointsIntoVisibleList(this.ignoreParkingPoints, 1);
                this.ignoreParkingPoints.Clear();
            }

            if (this.ignoreBouncePoints.Count > 0)
            {

                // Only the newest three bounce points are kept.
                this.AddPointsIntoVisibleList(this.ignoreBouncePoints, 3);
                this.ignoreBouncePoints.Clear();
            }

        }

        private void AddPointsIntoVisibleList(Queue<int> points, int lastPointCount)
        {

            if (points.Count <= lastPointCount)
            {
                this.visiblePoints.AddRange(points);
                return;
            }

            for (int j = 0; j < lastPointCount && j < points.Count; j++)
            {
                // Takes the newest entries. For 5 queued points and lastPointCount 3, positions 2,
                // 3 and 4 are taken.
                this.visiblePoints.Add(points.ToArray()[points.Count - lastPointCount + j]);
            }
        }

        // задание следующей точки
        private void DoNextPoint()
        {
            // While parking, the anchor stays put, so drift is measured from where parking began.
            if (!this.parking)
            {
                this.previousPoint = this.currentPoint;
            }

            while (++this.currentPoint < this.track.Count)
            {
                // Points failing is_visible_point go straight to the output and are never distance
                // candidates.
                if (!this.track[this.currentPoint].is_visible_point())
                {
                    this.visiblePoints.Add(this.currentPoint);
                    continue;
                }

                // A point whose sensors or flag bits differ from the frame before it is always
                // kept. Only an unchanged point becomes the next distance candidate.
                bool previousCurrentEqual = this.track[this.currentPoint - 1].all_sensors_compare(this.track[this.currentPoint])
                                            && this.track[this.currentPoint - 1].digital_sensor1_bit() == this.track[this.currentPoint].digital_sensor1_bit()
                                            && this.track[this.currentPoint - 1].digital_sensor2_bit() == this.track[this.currentPoint].digital_sensor2_bit()
                                            && this.track[this.currentPoint - 1].engine_stop_bit() == this.track[this.currentPoint].engine_stop_bit()
                                            && this.track[this.currentPoint - 1].alarm_button_bit() == this.track[this.currentPoint].alarm_button_bit();

                if (!(previousCurrentEqual))
                {
                    this.visiblePoints.Add(this.currentPoint);
                    continue;
                }
                
                break;
            }
        }

        // проверка на постоянную парковку
        private void CheckParking()
        {
            // Four or more held close points count as parking.
            this.parking = this.ignoreParkingPoints.Count > 3;
        }
    }
}
