/*
 * A search provider is exposed on the map, and every call, option and event handler it receives is
 * forwarded to a BingSearchData object that it creates itself through CreateData. Results arrive
 * as SearchRequestResult objects, while BingSearchOptions holds the result limit and raises change
 * notifications. BingServicesUtils converts values in both directions between the public map types
 * and the core service types: location data, addresses and bounding boxes coming back, and
 * addresses, boxes, waypoints and enumerations going out. Older overloads and properties remain
 * for compatibility and map onto the current calls.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using DevExpress.Data.Helpers;
using DevExpress.Map;
using DevExpress.Map.Native;
using DevExpress.XtraMap.Native;
using SysPath = System.IO.Path;

namespace DevExpress.XtraMap {
    /// <summary>
    /// Adds no members; it passes the search result and the standard async completion values
    /// straight to the base class.
    /// </summary>
    public class BingSearchCompletedEventArgs : SearchCompletedEventArgs  {
        public BingSearchCompletedEventArgs(SearchRequestResult requestResult, Exception error, bool cancelled, object userState)
            : base(requestResult, error, cancelled, userState) {
        }
    }
    public class BingSearchDataProvider : BingMapDataProviderBase, ISearchPanelRequestSender {
        /// <summary>
        /// The cast relies on CreateData returning a BingSearchData, so a subclass that overrides
        /// CreateData with another type makes this getter throw InvalidCastException.
        /// </summary>
        internal BingSearchData SearchData {
            get {
                return (BingSearchData)Data;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), PreferableMember("MapControl", "ShowSearchPanel", "Boolean"),
        Obsolete("The ShowSearchPanel is obsolete now. Use the MapControl.ShowSearchPanel property instead."), Browsable(false)]
        public bool ShowSearchPanel {
            // Reads false whenever the provider is not attached to a layer, or the layer is not
            // attached to a map.
            get { return Layer != null && Layer.Map != null && Layer.Map.ShowSearchPanel; }
            // When the provider is detached, the assignment is dropped without an error, so the
            // value is not remembered for a later attach.
            set { if(Layer != null && Layer.Map != null) Layer.Map.ShowSearchPanel = value; }
        }

        /// <summary>
        /// Returns the data object's own options instance, and Content serialization makes the
        /// designer save its nested properties instead of replacing the object.
        /// </summary>
        [DevExpressXtraMapLocalizedDescription("BingSearchDataProviderSearchOptions"), Category(CategoryNames.Behavior), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public BingSearchOptions SearchOptions { get { return SearchData.SearchOptions; } }

        [DevExpressXtraMapLocalizedDescription("BingSearchDataProviderSearchCompleted")]
        public event BingSearchCompletedEventHandler SearchCompleted {
            // Handlers are stored on the data object, not on the provider, so a new data object
            // does not carry over handlers added earlier.
            add { SearchData.SearchCompleted += value; }
            remove { SearchData.SearchCompleted -= value; }
        }
        protected override IInformationData CreateData() {
            return new BingSearchData();
        }
        /// <summary>
        /// The search panel reaches this virtual method through the explicit interface below, so a
        /// subclass can change panel searches without changing the public Search overloads.
        /// </summary>
        protected virtual void SearchByString(string keyword) {
            Search(keyword);
        }

        /// <summary>
        /// The search panel reads the addresses held by the data object.
        /// </summary>
        IEnumerable<LocationInformation> ISearchPanelRequestSender.Addresses { get { return SearchData.Addresses; } }
        void ISearchPanelRequestSender.SearchByString(string keyword) {
            SearchByString(keyword);
        }

        public void Search(string keyword) {
            // Culture, anchor point and bounding box are passed as null, leaving those choices to
            // the data object.
            SearchData.Search(keyword, null, null, null);
        }
        public void Search(string keyword, GeoPoint searchAnchorPoint) {
            SearchData.Search(keyword, null, searchAnchorPoint, null);
        }
        public void Search(string keyword, string culture, GeoPoint searchAnchorPoint, SearchBoundingBox boundingBox) {
            SearchData.Search(keyword, culture, searchAnchorPoint, boundingBox);
        }
        public void Search(BingAddress address) {
            SearchData.Search(address, null, null, null);
        }
        public void Search(BingAddress address, string culture, GeoPoint searchAnchorPoint, SearchBoundingBox boundingBox) {
            SearchData.Search(address, culture, searchAnchorPoint, boundingBox); 
        }
        public override string ToString() {
            return "(BingSearchDataProvider)";
        }
        public void ClearResults() {
            // Clearing is a no-op while the provider has no layer.
            if(Layer != null) Layer.ClearResults();
        }

        #region Legacy API
        [EditorBrowsable(EditorBrowsableState.Never), Obsolete("Due to changing Bing SOAP API to REST API, several options are not supported now. Please refer to the https://msdn.microsoft.com/en-us/library/cc980922.aspx topic to learn more."), PreferableMember("BingSearchDataProvider", "Search", "")]
        public void Search(string keyword, int startingIndex) {
            Search(keyword);
        }
        [EditorBrowsable(EditorBrowsableState.Never), Obsolete("Due to changing Bing SOAP API to REST API, several options are not supported now. Please refer to the https://msdn.microsoft.com/en-us/library/cc980922.aspx topic to learn more."), PreferableMember("BingSearchDataProvider", "Search", "")]
        public void Search(string keyword, string location) {
            Search(keyword);
        }
        [EditorBrowsable(EditorBrowsableState.Never), Obsolete("Due to changing Bing SOAP API to REST API, several options are not supported now. Please refer to the https://msdn.microsoft.com/en-us/library/cc980922.aspx topic to learn more."), PreferableMember("BingSearchDataProvider", "Search", "")]
        public void Search(string keyword, string location, int startingIndex) {
            Search(keyword);
        }
        [EditorBrowsable(EditorBrowsableState.Never), Obsolete("Due to changing Bing SOAP API to REST API, several options are not supported now. Please refer to the https://msdn.microsoft.com/en-us/library/cc980922.aspx topic to learn more."), PreferableMember("BingSearchDataProvider", "Search", "")]
        public void Search(string keyword, string location, GeoPoint searchAnchorPoint){
            Search(keyword, searchAnchorPoint);
        }
        [EditorBrowsable(EditorBrowsableState.Never), Obsolete("Due to changing Bing SOAP API to REST API, several options are not supported now. Please refer to the https://msdn.microsoft.com/en-us/library/cc980922.aspx topic to learn more."), PreferableMember("BingSearchDataProvider", "Search", "")]
        public void Search(string keyword, string location, GeoPoint searchAnchorPoint, int startingIndex) {
            Search(keyword, searchAnchorPoint);
        }
        #endregion
    }

    /// <summary>
    /// Wraps the found locations together with the keyword that produced them.
    /// </summary>
    public class SearchRequestResult : RequestResultBase {
        readonly List<LocationInformation> searchResults;
        string keyword;

        [DevExpressXtraMapLocalizedDescription("SearchRequestResultSearchResults")]
        public List<LocationInformation> SearchResults { get { return searchResults; } }

        /// <summary>
        /// Derived from the list itself, so it always equals the number of results returned, not a
        /// server-side estimate, and it throws if the list is null.
        /// </summary>
        [DevExpressXtraMapLocalizedDescription("SearchRequestResultEstimatedMatches")]
        public int EstimatedMatches { get { return searchResults.Count; } }

        [DevExpressXtraMapLocalizedDescription("SearchRequestResultKeyword")]
        public string Keyword { get { return keyword; } }

        /// <summary>
        /// Results built through this constructor are always marked as successful with no fault
        /// reason.
        /// </summary>
        public SearchRequestResult(List<LocationInformation> searchResults, string keyword)
            : base(RequestResultCode.Success, null) {
            this.searchResults = searchResults;
            this.keyword = keyword;
        }

        [Obsolete("Due to changing Bing SOAP API to REST API, several options are not supported now. Please refer to the https://msdn.microsoft.com/en-us/library/cc980922.aspx topic to learn more. Use the SearchResults property instead."), PreferableMember("SearchRequestResult", "SearchResults", "List`1"), EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
        public LocationInformation SearchRegion { get { return searchResults.Count > 0 ? searchResults[0] : null; } }

        [EditorBrowsable(EditorBrowsableState.Never), Obsolete("Due to changing Bing SOAP API to REST API, several options are not supported now. Please refer to the https://msdn.microsoft.com/en-us/library/cc980922.aspx topic to learn more. Use the SearchResults property instead."), PreferableMember("SearchRequestResult", "SearchResults", "List`1"), Browsable(false)]
        public List<LocationInformation> AlternateSearchRegions { get { return searchResults.Count > 1 ? searchResults.GetRange(1, searchResults.Count - 1) : new List<LocationInformation>(); } }

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never), Obsolete("Due to changing Bing SOAP API to REST API, several options are not supported now. Please refer to the https://msdn.microsoft.com/en-us/library/cc980922.aspx topic to learn more."), PreferableMember("SearchRequestResult", "Location", "String")]
        public string Location { get { return string.Empty; } }

        /// <summary>
        /// Of the legacy arguments, only the status, fault reason, result list and keyword are
        /// kept. SearchRegion, AlternateSearchRegions and EstimatedMatches are derived from the
        /// result list.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never), Obsolete("Due to changing Bing SOAP API to REST API, several options are not supported now. Please refer to the https://msdn.microsoft.com/en-us/library/cc980922.aspx topic to learn more."), PreferableMember("SearchRequestResult", "", "")]
        public SearchRequestResult(RequestResultCode statusCode, string faultReason, List<LocationInformation> searchResults, 
            LocationInformation searchRegion, List<LocationInformation> alternateSearchRegions, int estimatedMatches, string keyword, string location) : base(statusCode, faultReason) {
            this.searchResults = searchResults;
            this.keyword = keyword;
        }

        public override string ToString() {
            return "(SearchRequestResult)";
        }
    }

    /// <summary>
    /// Search settings whose changes are reported through the base class's OnChanged notification.
    /// </summary>
    public class BingSearchOptions : MapNotificationOptions {
        const int DefaultResultsCount = 10;
        int resultsCount = DefaultResultsCount;

        [DevExpressXtraMapLocalizedDescription("BingSearchOptionsResultsCount"), DefaultValue(DefaultResultsCount), Category(CategoryNames.Behavior)]
        public int ResultsCount {
            get { return resultsCount; }
            set {
                // Returning early on an equal value means setting the current value raises no
                // change notification.
                if(resultsCount == value)
                    return;
                int oldValue = resultsCount;
                resultsCount = value;
                // Passes both the old and the new value so listeners can compare them.
                OnChanged("ResultsCount", oldValue, resultsCount);
            }
        }

        [Obsolete("Due to changing Bing SOAP API to REST API, several options are not supported now. Please refer to the https://msdn.microsoft.com/en-us/library/cc980922.aspx topic to learn more."), PreferableMember("BingSearchOptions", "AutocorrectQuery", "Boolean")]
        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool AutocorrectQuery { get; set; }

        [Obsolete("Due to changing Bing SOAP API to REST API, several options are not supported now. Please refer to the https://msdn.microsoft.com/en-us/library/cc980922.aspx topic to learn more."), PreferableMember("BingSearchOptions", "SearchRadius", "Double")]
        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public double SearchRadius { get; set; }

        [Obsolete("Due to changing Bing SOAP API to REST API, several options are not supported now. Please refer to the https://msdn.microsoft.com/en-us/library/cc980922.aspx topic to learn more."), PreferableMember("BingSearchOptions", "DistanceUnit", "DistanceMeasureUnit")]
        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DistanceMeasureUnit DistanceUnit { get; set; }

        protected internal override void ResetCore() {
            // Writes the field directly instead of going through the setter, so a reset raises no
            // ResultsCount change notification.
            resultsCount = DefaultResultsCount;
        }

        public override string ToString() {
            return "(BingSearchOptions)";
        }
    }

    namespace Native {
        /// <summary>
        /// Static conversions between public map types and core service types. The name-based enum
        /// conversions throw on unknown names, while the cast-based ones pass numeric values
        /// through unchanged.
        /// </summary>
        public static class BingServicesUtils {
            #region Bing to Internals
            /// <summary>
            /// Returns null for any address that is not a BingAddressCore, including null. District
            /// is taken from AdminDistrict2.
            /// </summary>
            static AddressBase ConvertToBingAddress(AddressCoreBase address) {
                BingAddressCore bingAdress = address as BingAddressCore;
                if(bingAdress == null)
                   return null;
                return new BingAddress() {
                    AddressLine = bingAdress.AddressLine,
                    AdminDistrict = bingAdress.AdminDistrict,
                    CountryRegion = bingAdress.CountryRegion,
                    FormattedAddress = bingAdress.FormattedAddress,
                    PostalCode = bingAdress.PostalCode,
                    Locality = bingAdress.Locality,
                    District = bingAdress.AdminDistrict2,
                    PostalTown = bingAdress.PostalCode
                };
            }
            public static SearchBoundingBox ConvertToSearchBoundingBox(BoundingBoxCoreBase boundingBox) {
                if (boundingBox == null)
                    return null;
                // SearchBoundingBox takes west, north, east and south in that order, which differs
                // from the core box constructor further below.
                return new SearchBoundingBox(
                    boundingBox.WestLongitude, boundingBox.NorthLatitude, boundingBox.EastLongitude, boundingBox.SouthLatitude
                );
            }
            public static BingMatchCode ConvertToMatchCode(MatchCode matchCode) {
                // Matches by member name, ignoring case, so the two enumerations only need the
                // same names. Enum.Parse throws ArgumentException if the core value has no
                // same-named member.
                return (BingMatchCode)Enum.Parse(typeof(BingMatchCode), matchCode.ToString(), true);
            }
            public static BingConfidence ConvertToBingConfidence(Confidence confidence) {
                return (BingConfidence)Enum.Parse(typeof(BingConfidence), confidence.ToString(), true);
            }
            public static BingLocationInformation CreateInfoLocation(BingLocationData locationData) {
                // A null location gives a null result, and the other fields are filled through the
                // neighbouring converters, so an unknown confidence or match code name throws
                // here.
                if(locationData == null)
                    return null;
                return new BingLocationInformation {
                    Address = ConvertToBingAddress(locationData.Address),
                    BoundingBox = ConvertToSearchBoundingBox(locationData.BoundingBox),
                    Location = ServiceUtils.ConvertToGeoPoint(locationData.Point),
                    EntityType = locationData.EntityType,
                    DisplayName = locationData.Name,
                    Confidence = ConvertToBingConfidence(locationData.Confidence),
                    MatchCode = ConvertToMatchCode(locationData.MatchCode),
                };
            }
            public static LocationInformation[] CreateInfoLocations(BingLocationData[] locations) {
                // The output array has the same length and order as the input, and null entries
                // become null. A null array throws.
                LocationInformation[] infoLocations = new LocationInformation[locations.Length];
                for(int i = 0; i < infoLocations.Length; i++) {
                    infoLocations[i] = CreateInfoLocation(locations[i]);
                }
                return infoLocations;
            }
            #endregion

            /// <summary>
            /// Converts the other way, from a public address to a core address, copying six address
            /// fields. Null maps to null.
            /// </summary>
            public static BingAddressCore ConvertToAddressCore(BingAddress address) {
                if (address == null)
                    return null;
                return new BingAddressCore() {
                    AddressLine = address.AddressLine,
                    AdminDistrict = address.AdminDistrict,
                    CountryRegion = address.CountryRegion,
                    FormattedAddress = address.FormattedAddress,
                    Locality = address.Locality,
                    PostalCode = address.PostalCode
                };
            }
            public static BingBoundingBoxCore ConvertToBoundingBoxCore(SearchBoundingBox boundingBox) {
                if (boundingBox == null)
                    return null;
                // The core box takes south, west, north and east in that order, so the named edges
                // are reordered to fit this constructor.
                return new BingBoundingBoxCore(
                    boundingBox.SouthLatitude, boundingBox.WestLongitude, boundingBox.NorthLatitude, boundingBox.EastLongitude
                );
            }
            public static TravelMode ConvertToTravelMode(BingTravelMode travelMode) {
                // Converts by numeric value, not by name, so it depends on both enumerations
                // sharing underlying values. An unmatched value becomes an undefined member rather
                // than an exception.
                return (TravelMode)(int)travelMode;
            }
            public static RouteOptimization ConvertToRouteOptimization(BingRouteOptimization routeOptimization) {
                return (RouteOptimization)(int)routeOptimization;
            }
            public static DistanceUnit ConvertToDistanceUnit(DistanceMeasureUnit measureUnit) {
                return (DistanceUnit)(int)measureUnit;
            }
            public static BingItineraryWarningType ConvertToBingWarningType(WarningType warningType) {
                return (BingItineraryWarningType)(int)warningType;
            }
            public static BingItineraryWarningSeverity ConvertToBingSeverity(Severity severity) {
                return (BingItineraryWarningSeverity)(int)severity;
            }
            public static BingManeuverType ConvertToBingManeuverType(string maneuverType) {
                // The service sends the maneuver as text. The parse ignores case and throws on
                // null or on a name that BingManeuverType lacks.
                return (BingManeuverType)Enum.Parse(typeof(BingManeuverType), maneuverType, true);
            }
            public static BingHint[] ConvertToBinHints(Hint[] hints) {
                BingHint[] result = new BingHint[hints.Length];
                for (int i = 0; i < result.Length; i++) {
                    // Null hints stay null at the same index, so the output lines up with the
                    // input. A null array throws on the Length read.
                    result[i] = hints[i] != null ? new BingHint(hints[i].HintType, hints[i].Text) : null;
                }
                return result;
            }
            public static BingDetail ConvertToBingDetail(Detail detail) {
                if (detail == null)
                    return null;
                return new BingDetail(detail.CompassDegrees, detail.Name, detail.RoadType);
            }
            public static List<CoordinatesCore> ConvertToCoordinatesCore(IEnumerable<GeoPoint> points) {
                // A null sequence gives null rather than an empty list, and a null point inside it
                // becomes a null element.
                if (points == null)
                    return null;
                List<CoordinatesCore> result = new List<CoordinatesCore>();
                foreach (GeoPoint point in points)
                    result.Add(ConvertToCoordinateCore(point));
                return result;
            }
            public static RouteWaypointCoreBase CreateCoreWaypoint(RouteWaypoint routeWaypoint) {
                // A location takes priority, and the keyword is used only when Location is null,
                // so a waypoint with both set is sent as coordinates. A null waypoint throws.
                if(routeWaypoint.Location != null)
                    return new LocationWaypoint() { Latitude = routeWaypoint.Location.Latitude, Longitude = routeWaypoint.Location.Longitude };
                return new KeywordWaypoint() { Keyword = routeWaypoint.Keyword };
            }
            public static CoordinatesCore ConvertToCoordinateCore(GeoPoint point) {
                if (point == null)
                    return null;
                return new CoordinatesCore(point.Latitude, point.Longitude);
            }
            public static AvoidRoadsCore ConvertToAvoidRoadsCore(BingAvoidRoads avoidRoads) {
                // Same numeric cast as the other enumeration converters, so any combined values
                // pass through unchanged.
                return (AvoidRoadsCore)(int)avoidRoads;
            }

        }
    }
}
