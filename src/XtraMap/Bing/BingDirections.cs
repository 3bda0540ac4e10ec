/*
 * Immutable result objects for a driving-directions request, nested three deep: a route result
 * holds the whole path, the totals and a list of legs, each leg holds its end points and a list of
 * itinerary items, and each item describes one maneuver. Every class stores its constructor
 * arguments in readonly fields and exposes them through getter-only properties. Lists and arrays
 * are stored by reference, so callers that keep the list they passed in can still change its
 * contents. The shorter constructors chain to the full ones and fill the newer fields with empty
 * or null defaults.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using DevExpress.Map;
using DevExpress.Map.Native;
using DevExpress.Services;
using DevExpress.Utils;
using DevExpress.XtraMap.Native;
using DevExpress.XtraPrinting;
using DevExpress.XtraPrinting.Drawing;

namespace DevExpress.XtraMap {
    public class BingItineraryItem {
        /// <summary>
        /// Every field is assigned only in the full constructor, and no property has a setter, so
        /// an item's values cannot be replaced after construction.
        /// </summary>
        readonly GeoPoint location;
        readonly BingManeuverType maneuver;
        readonly string maneuverInstruction;
        readonly List<BingItineraryItemWarning> warnings;
        readonly double distance;
        readonly TimeSpan time;
        readonly string compassDirection;
        readonly BingDetail detail;
        readonly BingHint[] hints;
        readonly string sideOfStreet;
        readonly string[] signs;
        readonly string towardsRoadName;

        [DevExpressXtraMapLocalizedDescription("BingItineraryItemLocation")]
        public GeoPoint Location { get { return location; } }

        [DevExpressXtraMapLocalizedDescription("BingItineraryItemManeuver")]
        public BingManeuverType Maneuver { get { return maneuver; } }

        [DevExpressXtraMapLocalizedDescription("BingItineraryItemManeuverInstruction")]
        public string ManeuverInstruction { get { return maneuverInstruction; } }

        [DevExpressXtraMapLocalizedDescription("BingItineraryItemWarnings")]
        public List<BingItineraryItemWarning> Warnings { get { return warnings; } }

        [DevExpressXtraMapLocalizedDescription("BingItineraryItemDistance")]
        public double Distance { get { return distance; } }

        [DevExpressXtraMapLocalizedDescription("BingItineraryItemTime")]
        public TimeSpan Time { get { return time; } }

        public string CompassDirection { get { return compassDirection; } }

        public BingDetail Detail { get { return detail; } }

        public BingHint[] Hints { get { return hints; } }

        public string SideOfStreet { get { return sideOfStreet; } }

        public string[] Signs { get { return signs; } }

        public string TowardsRoadName { get { return towardsRoadName; } }

        /// <summary>
        /// Chains to the full constructor with empty strings, a null detail and empty hint and sign
        /// arrays, so only Detail can be null on items built here.
        /// </summary>
        public BingItineraryItem(GeoPoint location, BingManeuverType maneuver, string maneuverInstruction, List<BingItineraryItemWarning> warnings, double distance, TimeSpan time) :
            this(location, maneuver, maneuverInstruction, warnings, distance, time, string.Empty, null, new BingHint[] { }, string.Empty, new string[] { }, string.Empty) {}

        public BingItineraryItem(GeoPoint location, BingManeuverType maneuver, string maneuverInstruction, List<BingItineraryItemWarning> warnings, double distance, TimeSpan time, 
            string compassDirection, BingDetail detail, BingHint[] hints, string sideOfStreet, string[] signs, string towardsRoadName) {
            this.location = location;
            this.maneuver = maneuver;
            this.maneuverInstruction = maneuverInstruction;
            this.warnings = warnings;
            this.distance = distance;
            this.time = time;
            this.compassDirection = compassDirection;
            this.detail = detail;
            this.hints = hints;
            this.sideOfStreet = sideOfStreet;
            this.signs = signs;
            this.towardsRoadName = towardsRoadName;
        }

        /// <summary>
        /// Returns a fixed type marker rather than any of the item's values, and the leg and result
        /// classes do the same.
        /// </summary>
        public override string ToString() {
            return "(BingItineraryItem)";
        }
    }

    public class BingRouteLeg {
        readonly GeoPoint startPoint;
        readonly GeoPoint endPoint;
        readonly LocationInformation startLocation;
        readonly LocationInformation endLocation;
        readonly List<BingItineraryItem> itinerary;
        readonly string description;
        readonly double distance;
        readonly TimeSpan time;    

        [DevExpressXtraMapLocalizedDescription("BingRouteLegStartPoint")]
        public GeoPoint StartPoint { get { return startPoint; } }

        [DevExpressXtraMapLocalizedDescription("BingRouteLegEndPoint")]
        public GeoPoint EndPoint { get { return endPoint; } }

        public LocationInformation StartLocation { get { return startLocation; } }

        public LocationInformation EndLocation { get { return endLocation; } }

        [DevExpressXtraMapLocalizedDescription("BingRouteLegItinerary")]
        public List<BingItineraryItem> Itinerary { get { return itinerary; } }

        public string Description { get { return description; } }

        [DevExpressXtraMapLocalizedDescription("BingRouteLegDistance")]
        public double Distance { get { return distance; } }

        [DevExpressXtraMapLocalizedDescription("BingRouteLegTime")]
        public TimeSpan Time { get { return time; } }

        /// <summary>
        /// Leaves both location records null and the description empty, so code reading
        /// StartLocation or EndLocation must allow for null.
        /// </summary>
        public BingRouteLeg(GeoPoint startPoint, GeoPoint endPoint, List<BingItineraryItem> itinerary, double distance, TimeSpan time) :
            this(startPoint, endPoint, null, null, itinerary, string.Empty, distance, time) { }

        /// <summary>
        /// Start and end points are the raw coordinates, while the location records may carry
        /// richer address data for the same ends.
        /// </summary>
        public BingRouteLeg(GeoPoint startPoint, GeoPoint endPoint, LocationInformation startLocation, LocationInformation endLocation, 
            List<BingItineraryItem> itinerary, string description, double distance, TimeSpan time) {
            this.startPoint = startPoint;
            this.endPoint = endPoint;
            this.startLocation = startLocation;
            this.endLocation = endLocation;
            this.itinerary = itinerary;
            this.description = description;
            this.distance = distance;
            this.time = time;
        }

        public override string ToString() {
            return "(BingRouteLeg)";
        }
    }

    public class BingRouteResult {
        readonly List<GeoPoint> routePath;
        readonly double distance;
        readonly TimeSpan time;
        readonly TimeSpan trafficTime;
        readonly List<BingRouteLeg> legs;
        readonly SearchBoundingBox boundingBox;

        [DevExpressXtraMapLocalizedDescription("BingRouteResultRoutePath")]
        public List<GeoPoint> RoutePath { get { return routePath; } }

        [DevExpressXtraMapLocalizedDescription("BingRouteResultDistance")]
        public double Distance { get { return distance; } }

        [DevExpressXtraMapLocalizedDescription("BingRouteResultTime")]
        public TimeSpan Time { get { return time; } }      

        [DevExpressXtraMapLocalizedDescription("BingRouteResultLegs")]
        public List<BingRouteLeg> Legs { get { return legs; } }

        public TimeSpan TrafficTime { get { return trafficTime; } }

        public SearchBoundingBox BoundingBox { get { return boundingBox; } }

        /// <summary>
        /// TrafficTime defaults to TimeSpan.Zero and BoundingBox to null when this shorter form is
        /// used.
        /// </summary>
        public BingRouteResult(List<GeoPoint> routePath, double distance, TimeSpan time, List<BingRouteLeg> legs) 
            : this(routePath, distance, time, default(TimeSpan), legs, null) {}

        /// <summary>
        /// The parameter order differs from the field order, with trafficTime placed before legs,
        /// so positional callers must follow the signature rather than the property list.
        /// </summary>
        public BingRouteResult(List<GeoPoint> routePath, double distance, TimeSpan time, TimeSpan trafficTime, List<BingRouteLeg> legs, SearchBoundingBox boundingBox) {
            this.routePath = routePath;
            this.distance = distance;
            this.time = time;
            this.legs = legs;
            this.trafficTime = trafficTime;
            this.boundingBox = boundingBox;
        }

        public override string ToString() {
            return "(BingRouteResult)";
        }
    }
}
