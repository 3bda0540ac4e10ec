/*
 * Declares the public types the map exposes for location search and routing: enums that mirror
 * those in BingCore, search results, route details, request results and event arguments. Most
 * classes cannot change after construction and take every value through the constructor.
 * LocationInformation and BingAddress are settable records filled in after a search.
 * MapNotificationOptions is the base for option groups that report changes through
 * INotifyPropertyChanged and reset through a method each subclass supplies.
 */
using System;
using System.ComponentModel;

namespace DevExpress.XtraMap {
    public enum BingMatchCode { Good, Ambiguous, UpHierarchy }
    public enum BingConfidence { High, Medium, Low }
    public enum BingTravelMode { Driving, Walking, Transit }
    public enum BingRouteOptimization { Distance, Time, TimeWithTraffic, TimeAvoidClosure }
    public enum DistanceMeasureUnit { Kilometer, Mile }
    public enum BingItineraryWarningType { Accident, BlockedRoad, Congestion, Construction, TollRoad, TrafficFlow, Other }
    public enum BingItineraryWarningSeverity { None, LowImpact, Minor, Moderate, Serious }
    /// <summary>
    /// These bit flags have the same values as AvoidRoadsCore, so MinimizeTolls | Ferry is 24 in
    /// both enums.
    /// </summary>
    [Flags]
    public enum BingAvoidRoads { None = 0, Highways = 1, Tolls = 2, MinimizeHighways = 4, MinimizeTolls = 8, Ferry = 16, BorderCrossing = 32 }
    public enum BingManeuverType {
        DepartStart, ArriveFinish, TurnLeft, TurnRight, BearLeft, BearRight, KeepLeft, KeepRight, KeepStraight,
        UTurn, Merge, RoadNameChange, TakeRampLeft, TakeRampRight, EnterRoundabout, ExitRoundabout, Unknown
    }

    /// <summary>
    /// The search area a caller passes to BingSearchData.Search. SendRequest converts it to a
    /// BingBoundingBoxCore and writes it as userMapView when that conversion returns a box.
    /// </summary>
    public class SearchBoundingBox {
        readonly double westLongitude;
        readonly double northLatitude;
        readonly double eastLongitude;
        readonly double southLatitude;
        public double WestLongitude { get { return westLongitude; } }
        public double NorthLatitude { get { return northLatitude; } }
        public double EastLongitude { get { return eastLongitude; } }
        public double SouthLatitude { get { return southLatitude; } }
        /// <summary>
        /// Arguments run west, north, east, south, unlike BingBoundingBoxCore, which starts with
        /// the south edge. All four are doubles, so swapped arguments still compile without
        /// warning.
        /// </summary>
        public SearchBoundingBox(double westLongitude, double northLatitude, double eastLongitude, double southLatitude) {
            this.westLongitude = westLongitude;
            this.northLatitude = northLatitude;
            this.eastLongitude = eastLongitude;
            this.southLatitude = southLatitude;
        }
    }

    public abstract class AddressBase {
    }
    public class BingAddress : AddressBase {
        public string AddressLine { get; set; }
        public string AdminDistrict { get; set; }
        public string CountryRegion { get; set; }
        public string FormattedAddress { get; set; }
        public string PostalCode { get; set; }
        public string Locality { get; set; }
        public string District { get; set; }
        public string PostalTown { get; set; }
    }

    /// <summary>
    /// One search result. In BingSearchData, Location becomes the pushpin position, and DisplayName
    /// becomes the pushpin text and the entry in the map's search list.
    /// </summary>
    public class LocationInformation {
        public GeoPoint Location { get; set; }
        public string EntityType { get; set; }
        public string DisplayName { get; set; }
        public AddressBase Address { get; set; }
    }
    public class BingLocationInformation : LocationInformation {
        public SearchBoundingBox BoundingBox { get; set; }
        public BingConfidence Confidence { get; set; }
        public BingMatchCode MatchCode { get; set; }
    }

    public class BingHint {
        readonly string hintType;
        readonly string text;
        public string HintType { get { return hintType; } }
        public string Text { get { return text; } }
        public BingHint(string hintType, string text) {
            this.hintType = hintType;
            this.text = text;
        }
    }
    public class BingDetail {
        readonly int compassDegrees;
        readonly string name;
        readonly string roadType;
        public int CompassDegrees { get { return compassDegrees; } }
        public string Name { get { return name; } }
        public string RoadType { get { return roadType; } }
        public BingDetail(int compassDegrees, string name, string roadType) {
            this.compassDegrees = compassDegrees;
            this.name = name;
            this.roadType = roadType;
        }
    }
    public class BingItineraryItemWarning {
        readonly BingItineraryWarningType type;
        readonly BingItineraryWarningSeverity severity;
        readonly string text;
        public BingItineraryWarningType Type { get { return type; } }
        public BingItineraryWarningSeverity Severity { get { return severity; } }
        public string Text { get { return text; } }
        public BingItineraryItemWarning(BingItineraryWarningType type, BingItineraryWarningSeverity severity, string text) {
            this.type = type;
            this.severity = severity;
            this.text = text;
        }
    }
    /// <summary>
    /// Exactly one of the two fields is set: the keyword constructor leaves Location null, and the
    /// location constructor leaves Keyword null.
    /// </summary>
    public class RouteWaypoint {
        readonly string keyword;
        readonly GeoPoint location;
        public string Keyword { get { return keyword; } }
        public GeoPoint Location { get { return location; } }
        public RouteWaypoint(string keyword) {
            this.keyword = keyword;
        }
        public RouteWaypoint(GeoPoint location) {
            this.location = location;
        }
    }

    /// <summary>
    /// Success is the only code, so ResultCode can hold no other value. FaultReason is whatever
    /// text the creator passes.
    /// </summary>
    public enum RequestResultCode { Success }
    public abstract class RequestResultBase {
        readonly RequestResultCode resultCode;
        readonly string faultReason;
        public RequestResultCode ResultCode { get { return resultCode; } }
        public string FaultReason { get { return faultReason; } }
        protected RequestResultBase(RequestResultCode resultCode, string faultReason) {
            this.resultCode = resultCode;
            this.faultReason = faultReason;
        }
    }
    /// <summary>
    /// RequestResult is returned as given, without the RaiseExceptionIfNecessary check, so a
    /// handler must test Error before using it.
    /// </summary>
    public class SearchCompletedEventArgs : AsyncCompletedEventArgs {
        readonly SearchRequestResult requestResult;
        public SearchRequestResult RequestResult { get { return requestResult; } }
        public SearchCompletedEventArgs(SearchRequestResult requestResult, Exception error, bool cancelled, object userState)
            : base(error, cancelled, userState) {
            this.requestResult = requestResult;
        }
    }
    public delegate void BingSearchCompletedEventHandler(object sender, BingSearchCompletedEventArgs e);

    public abstract class MapNotificationOptions : INotifyPropertyChanged {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Listeners receive only the property name; oldValue and newValue are not passed on.
        /// Nothing is raised when no handler is attached.
        /// </summary>
        protected void OnChanged(string name, object oldValue, object newValue) {
            if(PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }
        protected internal abstract void ResetCore();
        /// <summary>
        /// Reset is the public entry point; each subclass restores its own defaults in ResetCore.
        /// </summary>
        public void Reset() {
            ResetCore();
        }
    }
}
