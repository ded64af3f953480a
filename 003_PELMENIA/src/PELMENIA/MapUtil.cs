/*
 * Converts between geographic coordinates and pixel positions on a square map of 256-pixel blocks,
 * and measures distances between points. Headers.MapNetSource picks the projection: Source1 uses
 * the ellipsoidal Y routines, the other listed sources the spherical G routines, and an unlisted
 * value throws NotSupportedException. Latitude and longitude for the projections are in radians,
 * while CalcDistance takes degrees. The distance between two map pixels therefore goes pixel, then
 * WGS84Point via the current source, then degrees, then CalcDistance.
 */
using System;
using drarorio;

namespace PELMENIA
{
    public static class MapUtil
    {
        public static double Deg2Rad(double angleInDegrees)
        {
            return (angleInDegrees * Math.PI) / 180.0;
        }

        public static double Rad2Deg(double angleInRadians)
        {
            return (angleInRadians * 180.0) / Math.PI;
        }

        public static MercatorPoint MapBlockFromMercatorPoint(MercatorPoint mpt)
        {
            // Splits a pixel into block index and offset within the block, e.g. pixel (600, 300)
            // lies in block (2, 1) at offset (88, 44).
            int x = mpt.x / 256;
            int y = mpt.y / 256;
            return new MercatorPoint(x, y);
        }

        public static MercatorPoint PointInBlockFromMercatorPoint(MercatorPoint mpt)
        {
            int x = mpt.x % 256;
            int y = mpt.y % 256;
            return new MercatorPoint(x, y);
        }

        public static int GetMapBlockCount(int zoomLevel)
        {
            // Blocks per side double with each zoom level: zoom 3 gives 8 blocks, so GetMapSize
            // returns 8 × 256 = 2048 pixels.
            return 1 << zoomLevel;
        }

        public static int GetMapSize(int zoomLevel)
        {
            return GetMapBlockCount(zoomLevel) * 256;               
        }

        #region Yandex

        private static MercatorPoint LatLonToMercatorPointY(double lat, double lon, int zoom)
        {
            // tan(π/4 + φ/2) is divided by tan(π/4 + asin(0.0818…·sin φ)/2) raised to the same
            // constant, and both axes are scaled by 6378137 before being moved into the
            // non-negative tile space.
            double y_sin_phi = 0.0818191908426 * Math.Sin(lat);
            double y_tan = Math.Tan(Math.PI / 4.0 + lat / 2.0);
            double y_c = Math.Pow(Math.Tan(Math.PI / 4.0 + Math.Asin(y_sin_phi) / 2.0), 0.0818191908426);
            double g = y_tan / y_c;
            int x = (int)(6378137.0 * lon);
            int y = (int)(6378137.0 * Math.Log(g));
            MercatorPoint p = mercatorToTiles(new MercatorPoint(x, y));
            return getPixCoordFromTileCoord(p, zoom);
        }

        private static MercatorPoint getPixCoordFromTileCoord(MercatorPoint h, int i)
        {
            // Shifting right by 23 − zoom divides by 2^(23 − zoom), e.g. by 8192 at zoom 10;
            // getTileCoordFromPixCoord reverses it with a left shift, the dropped low bits coming
            // back as zero.
            int diff_zoom = 23 - i;
            int xcoord = h.x >> diff_zoom;
            int ycoord = h.y >> diff_zoom;
            return new MercatorPoint(xcoord, ycoord);
        }

        private static MercatorPoint getTileCoordFromPixCoord(MercatorPoint h, int i)
        {
            int diff_zoom = 23 - i;
            int xcoord = h.x << diff_zoom;
            int ycoord = h.y << diff_zoom;
            return new MercatorPoint(xcoord, ycoord);
        }

        private static MercatorPoint mercatorToTiles(MercatorPoint e)
        {
            // Moves the origin to a corner and flips y so it grows downward, then clamps to
            // 0…int.MaxValue so the int cast can't overflow.
            double o = Math.Round((2.0037508342789e7 + e.x) * 53.5865938);
            double s = Math.Round((2.0037508342789e7 - e.y) * 53.5865938);
            o = boundaryRestrict(o, 0, 0x7fffffff);
            s = boundaryRestrict(s, 0, 0x7fffffff);
            return new MercatorPoint((int)o, (int)s);
        }

        private static MercatorPoint tileToMercator(MercatorPoint d)
        {
            return new MercatorPoint
            (
                    (int)Math.Round(d.x / 53.5865938 - 2.0037508342789e7),
                    (int)Math.Round(2.0037508342789e7 - d.y / 53.5865938)
            );
        }

        private static double boundaryRestrict(double f, double e, double d)
        {
            return Math.Max(Math.Min(f, d), e);
        }

        #endregion

        #region Google

        private static MercatorPoint LatLonToMercatorPointG(double lat, double lon, int zoom)
        {
            int mapSize = GetMapSize(zoom);
            int halfMapSize = mapSize >> 1;

            // At zoom 0 the map is 256 pixels with centre 128, so lon = 0, lat = 0 maps to (128,
            // 128) and lon = π/2 to x = 192.
            int x = halfMapSize + (int)(lon * (double)mapSize / (2 * Math.PI));

            double tt = Math.Sin(lat);
            // ln((1 + sin φ)/(1 − sin φ)) / 4π is the Mercator ordinate as a fraction of the map
            // width; it is subtracted from the centre so north is up.
            int y = halfMapSize - (int)(mapSize * Math.Log((1 + tt) / (1 - tt)) / (4 * Math.PI));

            return new MercatorPoint(x, y);
        }


        #endregion

        #region Y

        private static WGS84Point MercatorPointToLatLonY(MercatorPoint mpt, int zoom)
        {
            // Reverses the Y forward path: the pixel is shifted back to zoom 23 scale and taken
            // out of tile space before the inverse series below.
            mpt = tileToMercator(getTileCoordFromPixCoord(mpt, zoom));

            double pi = Math.PI;
            double c_pi_2 = pi / 2.0;
            double c_r = 6378137.0;
            double c_e = 3.356551468879694e-3;
            double c_re2 = 6.571872710795360e-6;
            double c_re4 = 1.764564338702e-8;
            double c_re6 = 5.328478445e-11;

            // l comes from the northing alone; the sin 2l…sin 8l series then corrects it to the
            // ellipsoidal latitude, and longitude is a plain division by 6378137.
            double l = c_pi_2 - 2.0 * Math.Atan(1 / Math.Exp(mpt.y / c_r));                                                                                      
            double latitude = l + c_e * Math.Sin(2 * l) + c_re2 * Math.Sin(4 * l) + c_re4 * Math.Sin(6 * l)  +  c_re6 * Math.Sin(8 * l);                         
            double longitude = mpt.x / c_r;
            return new WGS84Point(latitude, longitude);
        }

        #endregion

        #region G

        private static WGS84Point MercatorPointToLatLonG(MercatorPoint mpt, int zoom)
        {
            int mapSize = GetMapSize(zoom);

            // Pixels outside 0…mapSize get WGS84Point(true) instead of coordinates; the bounds are
            // inclusive, so x = mapSize still converts.
            if (mpt.x < 0 || mpt.x > mapSize || mpt.y < 0 || mpt.y > mapSize)
                return new WGS84Point(true);

            int halfMapSize = mapSize >> 1;
            double lon = (mpt.x - halfMapSize) * 2 * Math.PI / mapSize;
            double dy = 2 * Math.PI * (mpt.y - halfMapSize) / -(double)mapSize;
            // Inverse of the G forward path, e.g. y = halfMapSize gives dy = 0 and lat = 2·atan(1)
            // − π/2 = 0.
            double lat = 2 * Math.Atan(Math.Exp(dy)) - (Math.PI / 2);
            return new WGS84Point(lat, lon);
        }

        #endregion

        public static MercatorPoint LatLonToMercatorPoint(double lat, double lon, int zoom)
        {
            switch (Headers.MapNetSource)
            {
                case MapSource.Source0: return LatLonToMercatorPointG(lat, lon, zoom);
                case MapSource.Source1: return LatLonToMercatorPointY(lat, lon, zoom);
                case MapSource.Source2: return LatLonToMercatorPointG(lat, lon, zoom);
                case MapSource.Source3: return LatLonToMercatorPointG(lat, lon, zoom);
            }
            throw new NotSupportedException();
        }

        public static WGS84Point MercatorPointToLatLon(MercatorPoint mpt, int zoom)
        {
            switch (Headers.MapNetSource)
            {
                case MapSource.Source0: return MercatorPointToLatLonG(mpt, zoom);
                case MapSource.Source1: return MercatorPointToLatLonY(mpt, zoom);
                case MapSource.Source2: return MercatorPointToLatLonG(mpt, zoom);
                case MapSource.Source3: return MercatorPointToLatLonG(mpt, zoom);
            }
            throw new NotSupportedException();
        }
        

        public static MercatorPoint LatLonToMercatorPoint(WGS84Point wgspt, int zoom)
        {
            return LatLonToMercatorPoint(wgspt.latitude, wgspt.longitude, zoom);
        }

        public static MercatorPoint LatLonToMercatorPoint(gps_data_frame pt, int zoom)
        {
            return LatLonToMercatorPoint(pt.latitude, pt.longitude, zoom);
        }

        public static WGS84Point MercatorPointToLatLon(int x, int y, int zoom)
        { 
            return MercatorPointToLatLon(new MercatorPoint(x, y), zoom);
        }

        public static double CalcDistance(double pt0_lat_deg, double pt0_lon_deg, double pt1_lat_deg, double pt1_lon_deg)
        {
            // Any coordinate exactly 0 makes the result 0, as does a zero difference on both axes.
            if(pt0_lat_deg == 0 || pt0_lon_deg == 0 || pt1_lat_deg == 0 || pt1_lon_deg == 0) return 0;

            // The factor is π/180, so the deltas and the average latitude are in radians.
            const double RADIANS_TO_DEGREES = 0.0174532925199433;
            const double EARTH_ECCENTRICITY = 6378137;
            const double E = 0.00673949674233346;
            double delta_lon = (pt0_lon_deg - pt1_lon_deg) * RADIANS_TO_DEGREES;
            double delta_lat = (pt0_lat_deg - pt1_lat_deg) * RADIANS_TO_DEGREES;
            if(delta_lon == 0 && delta_lat == 0) return 0;
            double average_lat = (pt0_lat_deg + pt1_lat_deg)/2.0*RADIANS_TO_DEGREES;

            // m = 6378137(1 − E)/w2^1.5 and n = 6378137/√w2 at the mean latitude; r blends them by
            // the angle alpha, and the haversine angle f_coord times r gives the distance in the
            // unit of 6378137.
            double w2 = 1.0 - E * Math.Pow(Math.Sin(average_lat),2);
            double m = EARTH_ECCENTRICITY*(1-E)/Math.Pow(w2,1.5);
            double n = EARTH_ECCENTRICITY/Math.Sqrt(1-E*Math.Sin(average_lat)*Math.Sin(average_lat));
            double f_coord = 2.0 * Math.Asin(Math.Sqrt(Math.Pow(Math.Sin(delta_lat/2.0),2)+Math.Cos(pt1_lat_deg*RADIANS_TO_DEGREES)* Math.Cos(pt0_lat_deg*RADIANS_TO_DEGREES)*Math.Pow(Math.Sin(delta_lon/2.0),2)));
            double alpha = Math.Asin(Math.Cos(pt1_lat_deg * RADIANS_TO_DEGREES) * Math.Sin(delta_lon) / Math.Sin(f_coord));
           
            double r = m * n / (m * Math.Pow(Math.Sin(alpha),2) + n * Math.Pow(Math.Cos(alpha),2));
            double dist = f_coord * r; 

            return dist;
        }

        public static double CalcDistance(gps_data_frame pt0, gps_data_frame pt1)
        {
            return CalcDistance(pt0.latitude_deg, pt0.longitude_deg, pt1.latitude_deg, pt1.longitude_deg);
        }

        public static double CalcDistance(WGS84Point pt0, WGS84Point pt1)
        {
            return CalcDistance(pt0.get_latitude_deg(), pt0.get_longitude_deg(), pt1.get_latitude_deg(), pt1.get_longitude_deg());
        }

        public static double CalcDistance(MercatorPoint pt0, MercatorPoint pt1, int zoom)
        {
            // Both pixels go through the current source's inverse projection, so the result
            // depends on Headers.MapNetSource and zoom.
            return CalcDistance(MercatorPointToLatLon(pt0, zoom), MercatorPointToLatLon(pt1, zoom));
        }

        
    }
}
