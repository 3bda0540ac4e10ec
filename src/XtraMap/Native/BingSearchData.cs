/*
 * Runs location searches against the REST Locations endpoint and turns the XML answer into
 * LocationInformation records and pushpins. Both Search overloads build a query string and call
 * SendRequest, which adds the shared parameters and starts an asynchronous download.
 * OnDownloadStringCompleted parses the response, replaces Addresses, and raises RequestCompleted
 * before SearchCompleted.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;
using DevExpress.Map.Native;

namespace DevExpress.XtraMap.Native {
    public static class ServiceUtils {
        /// <summary>
        /// Null maps to null, so a missing location stays missing.
        /// </summary>
        public static GeoPoint ConvertToGeoPoint(CoordinatesCore point) {
            if(point == null)
                return null;
            return new GeoPoint(point.Latitude, point.Longitude);
        }
    }

    public class BingSearchData : IInformationData {
        const string DefaultServiceUrl = "https://dev.virtualearth.net/REST/v1/";
        static readonly XNamespace Rest = "http://schemas.microsoft.com/search/local/ws/rest/v1";
        readonly BingSearchOptions searchOptions = new BingSearchOptions();
        /// <summary>
        /// Starts empty and is replaced, never edited, when a request finishes; on error it becomes
        /// empty again.
        /// </summary>
        LocationInformation[] addresses = new LocationInformation[0];

        public BingSearchOptions SearchOptions { get { return searchOptions; } }
        public LocationInformation[] Addresses { get { return addresses; } }

        public event BingSearchCompletedEventHandler SearchCompleted;
        public event EventHandler<RequestCompletedEventArgs> RequestCompleted;

        public void Search(string keyword, string culture, GeoPoint searchAnchorPoint, SearchBoundingBox boundingBox) {
            StringBuilder query = new StringBuilder();
            // The keyword also becomes the download's user state, so it comes back with the
            // completed results. For "Paris, TX" the query starts with query=Paris%2C%20TX.
            AppendParameter(query, "query", keyword);
            SendRequest(query, keyword, culture, searchAnchorPoint, boundingBox);
        }
        public void Search(BingAddress address, string culture, GeoPoint searchAnchorPoint, SearchBoundingBox boundingBox) {
            BingAddressCore addressCore = BingServicesUtils.ConvertToAddressCore(address);
            StringBuilder query = new StringBuilder();
            AppendParameter(query, "countryRegion", addressCore.CountryRegion);
            AppendParameter(query, "adminDistrict", addressCore.AdminDistrict);
            AppendParameter(query, "locality", addressCore.Locality);
            AppendParameter(query, "postalCode", addressCore.PostalCode);
            AppendParameter(query, "addressLine", addressCore.AddressLine);
            // A structured search passes no keyword, so the user state is null. AppendParameter
            // skips empty address parts.
            SendRequest(query, null, culture, searchAnchorPoint, boundingBox);
        }
        void SendRequest(StringBuilder query, string keyword, string culture, GeoPoint searchAnchorPoint, SearchBoundingBox boundingBox) {
            // With a keyword of Paris, a ResultsCount of 5, culture fr-FR and no anchor or box,
            // the finished query is query=Paris&maxResults=5&c=fr-FR&o=xml.
            AppendParameter(query, "maxResults", SearchOptions.ResultsCount.ToString(CultureInfo.InvariantCulture));
            AppendParameter(query, "c", culture);
            CoordinatesCore location = BingServicesUtils.ConvertToCoordinateCore(searchAnchorPoint);
            if(location != null)
                AppendParameter(query, "userLocation", string.Format(CultureInfo.InvariantCulture, "{0},{1}", location.Latitude, location.Longitude));
            BingBoundingBoxCore mapView = BingServicesUtils.ConvertToBoundingBoxCore(boundingBox);
            if(mapView != null)
                AppendParameter(query, "userMapView", string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3}",
                    mapView.SouthLatitude, mapView.WestLongitude, mapView.NorthLatitude, mapView.EastLongitude));
            AppendParameter(query, "o", "xml");
            // When set, the environment variable replaces the default endpoint. It must end with a
            // slash, because Locations is appended directly.
            string serviceUrl = Environment.GetEnvironmentVariable("BING_MAPS_REST_URL") ?? DefaultServiceUrl;
            // Each request gets its own client, so searches can overlap, and Addresses then holds
            // whichever one finishes last.
            WebClient client = new WebClient() { Encoding = Encoding.UTF8 };
            client.DownloadStringCompleted += OnDownloadStringCompleted;
            client.DownloadStringAsync(new Uri(serviceUrl + "Locations?" + query), keyword);
        }
        /// <summary>
        /// A null or empty value adds nothing. The first parameter gets no leading &amp;, and
        /// values are percent-escaped, so a space becomes %20.
        /// </summary>
        static void AppendParameter(StringBuilder query, string name, string value) {
            if(string.IsNullOrEmpty(value))
                return;
            if(query.Length > 0)
                query.Append('&');
            query.Append(name).Append('=').Append(Uri.EscapeDataString(value));
        }
        void OnDownloadStringCompleted(object sender, DownloadStringCompletedEventArgs e) {
            ((WebClient)sender).Dispose();
            MapItem[] items = null;
            SearchRequestResult result = null;
            // Cleared before parsing, so a failed request leaves no stale results. A response that
            // is not well-formed XML throws from this handler, and neither event fires.
            addresses = new LocationInformation[0];
            if(e.Error == null) {
                addresses = BingServicesUtils.CreateInfoLocations(ParseLocations(e.Result));
                items = Array.ConvertAll(addresses, address => (MapItem)new MapPushpin() { Location = address.Location, Text = address.DisplayName });
                result = new SearchRequestResult(new List<LocationInformation>(addresses), (string)e.UserState);
            }
            // RequestCompleted is raised first, so a listening layer has its items before
            // SearchCompleted handlers run. On error, items and result stay null.
            if(RequestCompleted != null)
                RequestCompleted(this, new RequestCompletedEventArgs(items, e.Error, e.Cancelled, e.UserState));
            if(SearchCompleted != null)
                SearchCompleted(this, new BingSearchCompletedEventArgs(result, e.Error, e.Cancelled, e.UserState));
        }
        static BingLocationData[] ParseLocations(string response) {
            return XDocument.Parse(response).Descendants(Rest + "Location").Select(ParseLocation).ToArray();
        }
        static BingLocationData ParseLocation(XElement location) {
            XElement point = location.Element(Rest + "Point");
            XElement box = location.Element(Rest + "BoundingBox");
            XElement address = location.Element(Rest + "Address");
            // The explicit double casts parse with XML number rules regardless of culture, and a
            // missing Point, BoundingBox or coordinate throws. Missing address parts become null
            // strings. Enum.Parse is case-sensitive and throws on a missing or unknown Confidence
            // or MatchCode.
            return new BingLocationData() {
                Name = (string)location.Element(Rest + "Name"),
                EntityType = (string)location.Element(Rest + "EntityType"),
                Point = new CoordinatesCore((double)point.Element(Rest + "Latitude"), (double)point.Element(Rest + "Longitude")),
                BoundingBox = new BingBoundingBoxCore((double)box.Element(Rest + "SouthLatitude"), (double)box.Element(Rest + "WestLongitude"),
                    (double)box.Element(Rest + "NorthLatitude"), (double)box.Element(Rest + "EastLongitude")),
                Address = new BingAddressCore() {
                    AddressLine = (string)address.Element(Rest + "AddressLine"),
                    AdminDistrict = (string)address.Element(Rest + "AdminDistrict"),
                    AdminDistrict2 = (string)address.Element(Rest + "AdminDistrict2"),
                    CountryRegion = (string)address.Element(Rest + "CountryRegion"),
                    FormattedAddress = (string)address.Element(Rest + "FormattedAddress"),
                    Locality = (string)address.Element(Rest + "Locality"),
                    PostalCode = (string)address.Element(Rest + "PostalCode")
                },
                Confidence = (Confidence)Enum.Parse(typeof(Confidence), (string)location.Element(Rest + "Confidence")),
                MatchCode = (MatchCode)Enum.Parse(typeof(MatchCode), (string)location.Element(Rest + "MatchCode"))
            };
        }
    }
}
