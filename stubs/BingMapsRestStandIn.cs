// Stand-in for the Bing Maps REST Locations service: an HttpListener on a free 127.0.0.1 port that answers
// GET {Url}Locations with the XML of the REST contract, from a few real places built in.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace Stubs {
    public class BingMapsRestStandIn : IDisposable {
        static readonly XNamespace Rest = "http://schemas.microsoft.com/search/local/ws/rest/v1";
        static readonly string[] AddressParameters = { "countryRegion", "adminDistrict", "locality", "postalCode", "addressLine" };
        static readonly Place[] Places = {
            new Place("Paris, France", 48.8566, 2.3522, "Paris", "Ile-de-France", "France", "75001"),
            new Place("Paris, TX", 33.6609, -95.5555, "Paris", "TX", "United States", "75460"),
            new Place("London, United Kingdom", 51.5074, -0.1278, "London", "England", "United Kingdom", "SW1A 1AA"),
            new Place("Berlin, Germany", 52.52, 13.405, "Berlin", "Berlin", "Germany", "10117")
        };
        readonly HttpListener listener = new HttpListener();
        readonly string url;

        public string Url { get { return url; } }

        public BingMapsRestStandIn() {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/REST/v1/";
            probe.Stop();
            listener.Prefixes.Add(url);
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }
        public void Dispose() {
            listener.Close();
        }
        void Serve() {
            while(true) {
                HttpListenerContext context;
                try {
                    context = listener.GetContext();
                } catch(Exception) {
                    return;
                }
                XElement answer = Answer(context.Request.QueryString);
                // Errors come back as the plain text Bad Request, whereas the real Locations
                // service answers with an XML Response that holds ErrorDetails.
                context.Response.StatusCode = answer == null ? 400 : 200;
                byte[] body = Encoding.UTF8.GetBytes(answer == null ? "Bad Request" : answer.ToString());
                context.Response.ContentType = "application/xml; charset=utf-8";
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }
        static XElement Answer(NameValueCollection request) {
            string query = request["query"];
            string[] parts = AddressParameters.Where(name => !string.IsNullOrEmpty(request[name])).ToArray();
            if(string.IsNullOrEmpty(query) && parts.Length == 0)
                return null;
            List<Place> found = Places.Where(place => !string.IsNullOrEmpty(query) ? place.MatchesQuery(query) : parts.All(name => place.Matches(name, request[name]))).ToList();
            if(!string.IsNullOrEmpty(request["userLocation"])) {
                double[] user = request["userLocation"].Split(',').Select(value => double.Parse(value, CultureInfo.InvariantCulture)).ToArray();
                found = found.OrderBy(place => place.DistanceTo(user[0], user[1])).ToList();
            }
            int maxResults = request["maxResults"] != null ? int.Parse(request["maxResults"], CultureInfo.InvariantCulture) : 5;
            // Confidence and MatchCode depend only on whether exactly one place matched, not on
            // match quality as in the real service.
            bool single = found.Count == 1;
            return new XElement(Rest + "Response",
                new XElement(Rest + "StatusCode", 200),
                new XElement(Rest + "ResourceSets", new XElement(Rest + "ResourceSet",
                    new XElement(Rest + "EstimatedTotal", found.Count),
                    new XElement(Rest + "Resources", found.Take(maxResults).Select(place => place.ToXml(single))))));
        }

        class Place {
            readonly double latitude;
            readonly double longitude;
            readonly Dictionary<string, string> address = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

            public Place(string formattedAddress, double latitude, double longitude, string locality, string adminDistrict, string countryRegion, string postalCode) {
                this.latitude = latitude;
                this.longitude = longitude;
                address["AdminDistrict"] = adminDistrict;
                address["CountryRegion"] = countryRegion;
                address["FormattedAddress"] = formattedAddress;
                address["Locality"] = locality;
                address["PostalCode"] = postalCode;
            }
            public bool MatchesQuery(string query) {
                string text = string.Join(" ", address.Values);
                return query.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries)
                    .All(word => text.IndexOf(word, StringComparison.OrdinalIgnoreCase) >= 0);
            }
            public bool Matches(string part, string value) {
                string own;
                return address.TryGetValue(part, out own) && string.Equals(own, value, StringComparison.OrdinalIgnoreCase);
            }
            public double DistanceTo(double userLatitude, double userLongitude) {
                double dx = (longitude - userLongitude) * Math.Cos(latitude * Math.PI / 180);
                return dx * dx + (latitude - userLatitude) * (latitude - userLatitude);
            }
            public XElement ToXml(bool single) {
                return new XElement(Rest + "Location",
                    new XElement(Rest + "Name", address["FormattedAddress"]),
                    new XElement(Rest + "Point", new XElement(Rest + "Latitude", latitude), new XElement(Rest + "Longitude", longitude)),
                    new XElement(Rest + "BoundingBox",
                        new XElement(Rest + "SouthLatitude", latitude - 0.1), new XElement(Rest + "WestLongitude", longitude - 0.1),
                        new XElement(Rest + "NorthLatitude", latitude + 0.1), new XElement(Rest + "EastLongitude", longitude + 0.1)),
                    new XElement(Rest + "EntityType", "PopulatedPlace"),
                    new XElement(Rest + "Address", address.Select(part => new XElement(Rest + part.Key, part.Value))),
                    new XElement(Rest + "Confidence", single ? "High" : "Medium"),
                    new XElement(Rest + "MatchCode", single ? "Good" : "Ambiguous"));
            }
        }
    }
}
