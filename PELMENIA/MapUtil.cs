/*
 * Converts between latitude and longitude in radians and integer pixel coordinates of a tiled map
 * at a given zoom, and measures distances. The public conversions choose a projection from
 * Headers.MapNetSource: Source1 takes the ellipsoidal path through metres and a 2^31-wide grid.
 * The other listed sources use the spherical formula, and any unlisted value throws
 * NotSupportedException. All CalcDistance overloads reduce to the degree-based one, and Mercator
 * points are first converted back through the current projection.
 */
using System;
using drarorio;

namespace PELMENIA
{
    public static class MapUtil
    {
        public static double Deg2Rad(double angleInDegrees)
        {
            return ((angleInDegrees * Math.PI) / 180);
        }

        public static double Rad2Deg(double angleInRadians)
        {
            return ((angleInRadians * 180) / Math.PI);
        }

        public static MercatorPoint MapBlockFromMercatorPoint(MercatorPoint mpt)
        {
            // Integer division and remainder split a pixel into a block index and an offset: with
            // block size B, x = 2B+5 gives block 2 and offset 5. Negative values truncate toward
            // zero.
            return new MercatorPoint(mpt.x / MapConst.MapBlockSize, mpt.y / MapConst.MapBlockSize);
        }

        public static MercatorPoint PointInBlockFromMercatorPoint(MercatorPoint mpt)
        {
            return new MercatorPoint(mpt.x % MapConst.MapBlockSize, mpt.y % MapConst.MapBlockSize);
        }

        public static int GetMapBlockCount(int zoomLevel)
        {
            // The number of blocks per axis doubles with each zoom level: zoom 0 gives 1 and zoom
            // 3 gives 8.
            return 1 << zoomLevel;
        }

        public static int GetMapSize(int zoomLevel)
        {
            return GetMapBlockCount(zoomLevel) * MapConst.MapBlockSize;
        }

        private static MercatorPoint LatLonToMercatorPointY(double lat, double lon, int zoom)
        {
            double e = 0.0818191908426; //Eccentricity
            double PI = Math.PI;
            // lat is in radians. s, the eccentricity times sin(lat), corrects the spherical
            // tangent term below.
            double s = e * Math.Sin(lat);
            double y = Math.Tan(PI / 4 + lat / 2);
            double y2 = Math.Pow(Math.Tan(PI / 4 + Math.Asin(s) / 2), e);
            double y3 = y / y2;
            int x = (int)(6378137 * lon);
            int y1 = (int)(6378137 * Math.Log(y3));

            MercatorPoint mercator = new MercatorPoint(x, y1);
            MercatorPoint tiles = mercatorToTiles(mercator);
            return getPixCoordFromTileCoord(tiles, zoom);
        }

        private static MercatorPoint getPixCoordFromTileCoord(MercatorPoint point, int zoom)
        {
            // The intermediate grid is 2^31 units wide, so shifting right by 23 - zoom leaves
            // 2^(8+zoom) units per axis, e.g. 256 at zoom 0.
            int shift = 23 - zoom;
            int new_x = point.x >> shift;
            int new_y = point.y >> shift;
            return new MercatorPoint(new_x, new_y);
        }

        private static MercatorPoint getTileCoordFromPixCoord(MercatorPoint point, int zoom)
        {
            int shift = 23 - zoom;
            // This is the inverse shift. The low bits dropped on the way in come back as zeros, so
            // a round trip lands on the top-left corner of the pixel.
            int new_x = point.x << shift;
            int new_y = point.y << shift;
            return new MercatorPoint(new_x, new_y);
        }

        private static MercatorPoint mercatorToTiles(MercatorPoint point)
        {
            // The offset equals pi times 6378137, which moves x from -pi..pi radians in metres to
            // a range starting at 0. y is flipped so that it grows southward. The factor
            // 53.5865938 scales that full width to about 2^31.
            double x = 2.0037508342789E7 + point.x, y = 2.0037508342789E7 - point.y;
            x = Math.Round(x * 53.5865938);
            y = Math.Round(y * 53.5865938);
            // Clamping to 0..int.MaxValue keeps the int cast from overflowing; points beyond an
            // edge stick to that edge.
            x = boundaryRestrict(x, 0, 2.147483647E9);
            y = boundaryRestrict(y, 0, 2.147483647E9);
            return new MercatorPoint((int)x, (int)y);
        }

        private static MercatorPoint tileToMercator(MercatorPoint point)
        {
            double x = point.x / 53.5865938 - 2.0037508342789E7, y = 2.0037508342789E7 - point.y / 53.5865938;
            x = Math.Round(x);
            y = Math.Round(y);
            return new MercatorPoint((int)x, (int)y);
        }

        private static double boundaryRestrict(double value, double min, double max)
        {
            return Math.Max(Math.Min(value, max), min);
        }

        private static MercatorPoint LatLonToMercatorPointG(double lat, double lon, int zoom)
        {
            int mapsize = GetMapSize(zoom);
            int conv = mapsize / 2;
            // The spherical projection has its origin at the map centre: lon = 0 gives x =
            // mapsize/2, and lon = pi gives x = mapsize.
            int x = conv + (int)((lon * mapsize) / (2.0 * Math.PI));
            double siny = Math.Sin(lat);
            // The log term is twice the inverse hyperbolic tangent of sin(lat). lat = 0 gives y =
            // mapsize/2, and y shrinks northward.
            int y = conv - (int)((double)mapsize * Math.Log((1.0 + siny) / (1.0 - siny)) / (4 * Math.PI));

            return new MercatorPoint(x, y);
        }

        private static WGS84Point MercatorPointToLatLonY(MercatorPoint mpt, int zoom)
        {
            // Pixels first go back through the 2^31 grid to metres before the latitude is
            // recovered from y.
            mpt = tileToMercator(getTileCoordFromPixCoord(mpt, zoom));
            double PI = Math.PI;
            double piDiv2 = PI / 2;
            double r_major = 6378137.000;
            double c2 = 0.003356551468879694;
            double c4 = 6.57187271079536e-06;
            double c6 = 1.764564338702e-08;
            double c8 = 5.328478445e-11;

            double ts = Math.Exp(-mpt.y / r_major);
            // phi is the spherical latitude for this y. The sine series with c2 to c8 then
            // produces the latitude that is returned.
            double phi = piDiv2 - 2 * Math.Atan(ts);

            double lat = phi + c2 * Math.Sin(2 * phi) + c4 * Math.Sin(4 * phi) +
                         c6 * Math.Sin(6 * phi) + c8 * Math.Sin(8 * phi);
            double lon = mpt.x / r_major;

            return new WGS84Point(lat, lon);
        }

        private static WGS84Point MercatorPointToLatLonG(MercatorPoint mpt, int zoom)
        {
            int mapsize = GetMapSize(zoom);
            // Points outside 0..mapsize on either axis are not converted; the WGS84Point(true)
            // value is returned instead.
            if (mpt.x < 0 || mpt.x > mapsize || mpt.y < 0 || mpt.y > mapsize)
            {
                return new WGS84Point(true);
            }
            int conv = mapsize / 2;
            double lon = (double)(mpt.x - conv) * (2.0 * Math.PI) / mapsize;
            double lat = (2.0 * Math.PI * (mpt.y - conv)) / -(double)(mapsize);
            // This inverts the spherical forward formula: v = 0 gives latitude 0, and the result
            // is in radians.
            double res = 2.0 * Math.Atan(Math.Exp(lat)) - Math.PI / 2.0;

            return new WGS84Point(res, lon);
        }

        public static MercatorPoint LatLonToMercatorPoint(double lat, double lon, int zoom)
        {
            // Both directions switch on the same setting, so a point must be converted back under
            // the MapNetSource it was projected with.
            switch (Headers.MapNetSource)
            {
                case MapSource.Source0:
                    {
                        return LatLonToMercatorPointG(lat, lon, zoom);
                    }
                case MapSource.Source1:
                    {
                        return LatLonToMercatorPointY(lat, lon, zoom);
                    }
                case MapSource.Source2:
                    {
                        return LatLonToMercatorPointG(lat, lon, zoom);
                    }
                case MapSource.Source3:
                    {
                        return LatLonToMercatorPointG(lat, lon, zoom);
                    }
                default:
                    throw new NotSupportedException();
            }
        }

        public static WGS84Point MercatorPointToLatLon(MercatorPoint mpt, int zoom)
        {
            switch (Headers.MapNetSource)
            {
                case MapSource.Source0:
                    {
                        return MercatorPointToLatLonG(mpt, zoom);
                    }
                case MapSource.Source1:
                    {
                        return MercatorPointToLatLonY(mpt, zoom);
                    }
                case MapSource.Source2:
                    {
                        return MercatorPointToLatLonG(mpt, zoom);
                    }
                case MapSource.Source3:
                    {
                        return MercatorPointToLatLonG(mpt, zoom);
                    }
                default:
                    throw new NotSupportedException();
            }

        }

        public static MercatorPoint LatLonToMercatorPoint(WGS84Point wgspt, int zoom)
        {
            return LatLonToMercatorPoint(wgspt.latitude, wgspt.longitude, zoom);
        }

        public static MercatorPoint LatLonToMercatorPoint(gps_data_frame pt, int zoom)
        {
            // The projection expects radians; this overload passes the latitude and longitude
            // fields, while CalcDistance uses the _deg fields.
            return LatLonToMercatorPoint(pt.latitude, pt.longitude, zoom);
        }

        public static WGS84Point MercatorPointToLatLon(int x, int y, int zoom)
        {
            return MercatorPointToLatLon(new MercatorPoint(x, y), zoom);
        }

        public static double CalcDistance(double pt0_lat_deg, double pt0_lon_deg, double pt1_lat_deg, double pt1_lon_deg)
        {
        	// Any coordinate exactly 0 gives 0. Identical points also give 0 below, which keeps
        	// Sin(distancia) in the az step from being zero.
        	if ((pt0_lat_deg == 0) || (pt0_lon_deg == 0) ||
        		(pt1_lat_deg == 0) || (pt1_lon_deg == 0))
        		return 0;

            const double d2r = Math.PI / 180.0;
            const double a = 6378137; /* WGS84 semi-major axis of earth's elipsoid */
            const double f = 0.00673949674233346;

            double dlong = (pt0_lon_deg - pt1_lon_deg) * d2r;
            double dlat = (pt0_lat_deg - pt1_lat_deg) * d2r;
            
            if ((dlong == 0) && (dlat == 0))
                return 0;

            // The radii rm and rn are built from a and f at the mean latitude of the two points.
            double mlat = (pt0_lat_deg + pt1_lat_deg) / 2.0 * d2r;

            double d = 1.0 - f * Math.Pow(Math.Sin(mlat), 2.0);
            double rm = a * (1.0 - f) / Math.Pow(d, 1.5);
            double rn = a / Math.Sqrt(1.0 - f * Math.Sin(mlat) * Math.Sin(mlat));

            double distancia = 2.0 * Math.Asin(Math.Sqrt(Math.Pow(Math.Sin(dlat / 2.0), 2.0) + Math.Cos(pt1_lat_deg * d2r) * Math.Cos(pt0_lat_deg * d2r) * Math.Pow(Math.Sin(dlong / 2.0), 2.0)));
            // For two points on one meridian, dlong is 0, so az is 0 and distt reduces to rm.
            double az = Math.Asin(Math.Cos(pt1_lat_deg * d2r) * Math.Sin(dlong) / Math.Sin(distancia));
            double distt = rm * rn / (rm * Math.Pow(Math.Sin(az), 2.0) + rn * Math.Pow(Math.Cos(az), 2.0));

            // The central angle times the radius gives a length in the units of a.
            return distancia * distt;
        }

        public static double CalcDistance(gps_data_frame pt0, gps_data_frame pt1)
        {
            return CalcDistance(pt0.latitude_deg, pt0.longitude_deg, pt1.latitude_deg, pt1.longitude_deg);
        }

        public static double CalcDistance(WGS84Point pt0, WGS84Point pt1)
        {
            return CalcDistance(pt0.get_latitude_deg(), pt0.get_longitude_deg(), 
                                pt1.get_latitude_deg(), pt1.get_longitude_deg());
        }

        public static double CalcDistance(MercatorPoint pt0, MercatorPoint pt1, int zoom)
        {
            return CalcDistance(MercatorPointToLatLon(pt0, zoom), MercatorPointToLatLon(pt1, zoom));
        }
    }
}
