/*
 * Holds the internal data shapes used with the REST location service: coordinates, bounding boxes,
 * addresses, parsed location records, and enums for match quality and routing. Each enum has the
 * same members in the same order as its public counterpart in BingTypes, such as MatchCode and
 * BingMatchCode, so both share the same underlying numbers. Coordinate and box types cannot change
 * once built. The address and location records are plain settable bags that
 * BingSearchData.ParseLocation fills.
 */
using System;

namespace DevExpress.Map.Native {
    public enum MatchCode { Good, Ambiguous, UpHierarchy }
    public enum Confidence { High, Medium, Low }
    public enum TravelMode { Driving, Walking, Transit }
    public enum RouteOptimization { Distance, Time, TimeWithTraffic, TimeAvoidClosure }
    public enum DistanceUnit { Kilometer, Mile }
    public enum WarningType { Accident, BlockedRoad, Congestion, Construction, TollRoad, TrafficFlow, Other }
    public enum Severity { None, LowImpact, Minor, Moderate, Serious }
    /// <summary>
    /// Each member is its own bit, so options combine with OR: Highways | Tolls gives 3, and None
    /// (0) means no bit is set.
    /// </summary>
    [Flags]
    public enum AvoidRoadsCore { None = 0, Highways = 1, Tolls = 2, MinimizeHighways = 4, MinimizeTolls = 8, Ferry = 16, BorderCrossing = 32 }

    /// <summary>
    /// An immutable latitude/longitude pair; SendRequest writes it to userLocation as
    /// "latitude,longitude".
    /// </summary>
    public class CoordinatesCore {
        readonly double latitude;
        readonly double longitude;
        public double Latitude { get { return latitude; } }
        public double Longitude { get { return longitude; } }
        public CoordinatesCore(double latitude, double longitude) {
            this.latitude = latitude;
            this.longitude = longitude;
        }
    }

    public abstract class BoundingBoxCoreBase {
        readonly double southLatitude;
        readonly double westLongitude;
        readonly double northLatitude;
        readonly double eastLongitude;
        public double SouthLatitude { get { return southLatitude; } }
        public double WestLongitude { get { return westLongitude; } }
        public double NorthLatitude { get { return northLatitude; } }
        public double EastLongitude { get { return eastLongitude; } }
        /// <summary>
        /// The argument order south, west, north, east matches the userMapView text that
        /// SendRequest builds. SearchBoundingBox in BingTypes takes its edges in a different order.
        /// </summary>
        protected BoundingBoxCoreBase(double southLatitude, double westLongitude, double northLatitude, double eastLongitude) {
            this.southLatitude = southLatitude;
            this.westLongitude = westLongitude;
            this.northLatitude = northLatitude;
            this.eastLongitude = eastLongitude;
        }
    }
    public class BingBoundingBoxCore : BoundingBoxCoreBase {
        public BingBoundingBoxCore(double southLatitude, double westLongitude, double northLatitude, double eastLongitude)
            : base(southLatitude, westLongitude, northLatitude, eastLongitude) {
        }
    }

    public abstract class AddressCoreBase {
    }
    public class BingAddressCore : AddressCoreBase {
        public string AddressLine { get; set; }
        public string AdminDistrict { get; set; }
        public string AdminDistrict2 { get; set; }
        public string CountryRegion { get; set; }
        public string FormattedAddress { get; set; }
        public string Locality { get; set; }
        public string PostalCode { get; set; }
    }

    /// <summary>
    /// Holds one Location element of a service response. ParseLocation always puts a
    /// BingAddressCore in Address and a BingBoundingBoxCore in BoundingBox.
    /// </summary>
    public class BingLocationData {
        public AddressCoreBase Address { get; set; }
        public BoundingBoxCoreBase BoundingBox { get; set; }
        public CoordinatesCore Point { get; set; }
        public string EntityType { get; set; }
        public string Name { get; set; }
        public Confidence Confidence { get; set; }
        public MatchCode MatchCode { get; set; }
    }

    public class Hint {
        public string HintType { get; set; }
        public string Text { get; set; }
    }
    public class Detail {
        public int CompassDegrees { get; set; }
        public string Name { get; set; }
        public string RoadType { get; set; }
    }

    /// <summary>
    /// A route point is given either by coordinates (LocationWaypoint) or by a search keyword
    /// (KeywordWaypoint).
    /// </summary>
    public abstract class RouteWaypointCoreBase {
    }
    public class LocationWaypoint : RouteWaypointCoreBase {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }
    public class KeywordWaypoint : RouteWaypointCoreBase {
        public string Keyword { get; set; }
    }
}
