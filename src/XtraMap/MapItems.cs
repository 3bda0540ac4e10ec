/*
 * Defines geographic points, the three kinds of map item, and the coordinate system that turns x/y
 * source values into points.
 */
using System.Collections.Generic;

namespace DevExpress.XtraMap {
    public class GeoPoint {
        readonly double latitude;
        readonly double longitude;
        public double Latitude { get { return latitude; } }
        public double Longitude { get { return longitude; } }
        public GeoPoint(double latitude, double longitude) {
            this.latitude = latitude;
            this.longitude = longitude;
        }
    }

    public abstract class SourceCoordinateSystem {
        public abstract GeoPoint CreatePoint(double x, double y);
    }
    public class GeoSourceCoordinateSystem : SourceCoordinateSystem {
        /// <summary>
        /// x is longitude and y is latitude, so CreatePoint(2.35, 48.85) gives latitude 48.85 and
        /// longitude 2.35.
        /// </summary>
        public override GeoPoint CreatePoint(double x, double y) {
            return new GeoPoint(y, x);
        }
    }

    public abstract class MapItem {
    }
    public class MapPushpin : MapItem {
        public GeoPoint Location { get; set; }
        public string Text { get; set; }
    }
    public class MapPolyline : MapItem {
        /// <summary>
        /// The list reference cannot change, but callers fill it in place, as WinMapItemFactory
        /// does with AddRange.
        /// </summary>
        readonly List<GeoPoint> points = new List<GeoPoint>();
        public List<GeoPoint> Points { get { return points; } }
    }
    public class MapPolygon : MapItem {
        readonly List<GeoPoint> points = new List<GeoPoint>();
        public List<GeoPoint> Points { get { return points; } }
    }
}
