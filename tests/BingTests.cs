/*
 * Exercises the Bing map helpers. One class checks the plain conversions between the public
 * search, route and geocode types and their Bing-side counterparts. The other drives
 * BingSearchDataProvider against the REST address held in Service and checks what reaches event
 * arguments, an InformationLayer and the map's search panel. Every awaited search goes through
 * SearchAsync, which turns the provider's SearchCompleted event into a task with a 20-second
 * limit. The WinForms test instead pumps messages itself, because its results show up in the
 * panel's list box rather than in an event the test awaits.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using DevExpress.Map.Native;
using DevExpress.XtraMap.Native;
using Stubs;
using Xunit;

namespace DevExpress.XtraMap.Tests {
    public class BingServicesUtilsTests {
        [Fact]
        public void ConvertersKeepEveryValue() {
            // The SearchBoundingBox arguments are west, north, east, south, as the last assertion
            // reads them back; the core box orders them south, west, north, east, so 48.8 comes
            // first.
            BingBoundingBoxCore boxCore = BingServicesUtils.ConvertToBoundingBoxCore(new SearchBoundingBox(2.2, 48.9, 2.5, 48.8));
            Assert.Equal(new[] { 48.8, 2.2, 48.9, 2.5 }, new[] { boxCore.SouthLatitude, boxCore.WestLongitude, boxCore.NorthLatitude, boxCore.EastLongitude });
            SearchBoundingBox box = BingServicesUtils.ConvertToSearchBoundingBox(boxCore);
            Assert.Equal(new[] { 2.2, 48.9, 2.5, 48.8 }, new[] { box.WestLongitude, box.NorthLatitude, box.EastLongitude, box.SouthLatitude });

            Assert.Equal(TravelMode.Walking, BingServicesUtils.ConvertToTravelMode(BingTravelMode.Walking));
            Assert.Equal(RouteOptimization.TimeWithTraffic, BingServicesUtils.ConvertToRouteOptimization(BingRouteOptimization.TimeWithTraffic));
            Assert.Equal(AvoidRoadsCore.Tolls | AvoidRoadsCore.Ferry, BingServicesUtils.ConvertToAvoidRoadsCore(BingAvoidRoads.Tolls | BingAvoidRoads.Ferry));
            Assert.Equal(DistanceUnit.Mile, BingServicesUtils.ConvertToDistanceUnit(DistanceMeasureUnit.Mile));
            Assert.Equal(BingItineraryWarningType.Construction, BingServicesUtils.ConvertToBingWarningType(WarningType.Construction));
            Assert.Equal(BingItineraryWarningSeverity.Serious, BingServicesUtils.ConvertToBingSeverity(Severity.Serious));
            Assert.Equal(BingManeuverType.TakeRampRight, BingServicesUtils.ConvertToBingManeuverType("TakeRampRight"));
            Assert.Equal(BingMatchCode.UpHierarchy, BingServicesUtils.ConvertToMatchCode(MatchCode.UpHierarchy));
            Assert.Equal(BingConfidence.Low, BingServicesUtils.ConvertToBingConfidence(Confidence.Low));

            // A null entry in the input array stays null at the same index rather than being
            // skipped, so hints keep their positions.
            BingHint[] hints = BingServicesUtils.ConvertToBinHints(new[] { new Hint() { HintType = "NextIntersection", Text = "Main St" }, null });
            Assert.Equal(new[] { "NextIntersection", "Main St" }, new[] { hints[0].HintType, hints[0].Text });
            Assert.Null(hints[1]);
            BingDetail detail = BingServicesUtils.ConvertToBingDetail(new Detail() { CompassDegrees = 90, Name = "Main St", RoadType = "Street" });
            Assert.Equal(90, detail.CompassDegrees);
            Assert.Equal(new[] { "Main St", "Street" }, new[] { detail.Name, detail.RoadType });

            // Text becomes a KeywordWaypoint and a GeoPoint becomes a LocationWaypoint; GeoPoint
            // takes latitude first, so 48.85 must come back as the latitude.
            Assert.Equal("Paris", Assert.IsType<KeywordWaypoint>(BingServicesUtils.CreateCoreWaypoint(new RouteWaypoint("Paris"))).Keyword);
            LocationWaypoint waypoint = Assert.IsType<LocationWaypoint>(BingServicesUtils.CreateCoreWaypoint(new RouteWaypoint(new GeoPoint(48.85, 2.35))));
            Assert.Equal(new[] { 48.85, 2.35 }, new[] { waypoint.Latitude, waypoint.Longitude });
        }
    }

    public class BingSearchTests {
        static readonly BingMapsRestStandIn Service = new BingMapsRestStandIn();

        /// <summary>
        /// Runs once before the class is first used, so BING_MAPS_REST_URL already holds
        /// Service.Url when any test creates a provider.
        /// </summary>
        static BingSearchTests() {
            Environment.SetEnvironmentVariable("BING_MAPS_REST_URL", Service.Url);
        }

        static async Task<BingSearchCompletedEventArgs> SearchAsync(BingSearchDataProvider provider, Action<BingSearchDataProvider> search) {
            TaskCompletionSource<BingSearchCompletedEventArgs> completed = new TaskCompletionSource<BingSearchCompletedEventArgs>();
            // Subscribed before search runs, so a completion raised synchronously inside Search is
            // still captured; TrySetResult ignores any later raise instead of throwing.
            provider.SearchCompleted += (sender, e) => completed.TrySetResult(e);
            search(provider);
            // WhenAny returns whichever task finishes first; if the 20-second delay wins,
            // Assert.Same fails the test instead of letting it hang.
            Assert.Same(completed.Task, await Task.WhenAny(completed.Task, Task.Delay(TimeSpan.FromSeconds(20))));
            return completed.Task.Result;
        }

        [Fact]
        public async Task KeywordSearchMapsTheFoundPlace() {
            BingSearchDataProvider provider = new BingSearchDataProvider();
            // Limiting the count to one lets Assert.Single succeed, while searching Paris with the
            // default count yields two places in the layer test below.
            provider.SearchOptions.ResultsCount = 1;
            BingSearchCompletedEventArgs e = await SearchAsync(provider, p => p.Search("paris"));
            Assert.Null(e.Error);
            Assert.Equal("paris", e.RequestResult.Keyword);
            BingLocationInformation place = Assert.IsType<BingLocationInformation>(Assert.Single(e.RequestResult.SearchResults));
            Assert.Equal("Paris, France", place.DisplayName);
            Assert.Equal("PopulatedPlace", place.EntityType);
            Assert.Equal(new[] { 48.8566, 2.3522 }, new[] { place.Location.Latitude, place.Location.Longitude });
            BingAddress address = Assert.IsType<BingAddress>(place.Address);
            Assert.Equal(new[] { "Paris", "Ile-de-France", "France", "75001", "Paris, France" },
                new[] { address.Locality, address.AdminDistrict, address.CountryRegion, address.PostalCode, address.FormattedAddress });
            // The edges sit 0.1 degrees around the location, e.g. 48.8566 - 0.1 = 48.7566, so they
            // are compared at six decimal places rather than exactly.
            Assert.Equal(48.7566, place.BoundingBox.SouthLatitude, 6);
            Assert.Equal(2.2522, place.BoundingBox.WestLongitude, 6);
            Assert.Equal(48.9566, place.BoundingBox.NorthLatitude, 6);
            Assert.Equal(2.4522, place.BoundingBox.EastLongitude, 6);
            Assert.Equal(BingConfidence.Medium, place.Confidence);
            Assert.Equal(BingMatchCode.Ambiguous, place.MatchCode);
        }

        [Fact]
        public async Task AnchorPutsTheNearerPlaceFirst() {
#pragma warning disable 618
            // Warning 618 is suppressed because this anchored overload is obsolete; the anchor at
            // 33, -96 lies in Texas, so Paris, TX must come first, the reverse of the unanchored
            // order below.
            BingSearchCompletedEventArgs e = await SearchAsync(new BingSearchDataProvider(), p => p.Search("Paris", "", new GeoPoint(33.0, -96.0)));
#pragma warning restore 618
            Assert.Equal(new[] { "Paris, TX", "Paris, France" }, e.RequestResult.SearchResults.Select(place => place.DisplayName));
        }

        [Fact]
        public async Task AddressSearchFindsItsPlace() {
            // With the country set to United States, only Paris, TX is expected, with High
            // confidence and a Good match code instead of the keyword search's Medium and
            // Ambiguous.
            BingAddress address = new BingAddress() { Locality = "paris", CountryRegion = "United States" };
            BingSearchCompletedEventArgs e = await SearchAsync(new BingSearchDataProvider(), p => p.Search(address));
            BingLocationInformation place = Assert.IsType<BingLocationInformation>(Assert.Single(e.RequestResult.SearchResults));
            Assert.Equal("Paris, TX", place.DisplayName);
            Assert.Equal(BingConfidence.High, place.Confidence);
            Assert.Equal(BingMatchCode.Good, place.MatchCode);
        }

        [Fact]
        public async Task EmptyKeywordEndsWithError() {
            // An empty keyword must not throw from Search; the failure arrives through
            // SearchCompleted with Error set and no RequestResult.
            BingSearchCompletedEventArgs e = await SearchAsync(new BingSearchDataProvider(), p => p.Search(""));
            Assert.NotNull(e.Error);
            Assert.Null(e.RequestResult);
        }

        [Fact]
        public void ResultsCountNotifiesAndResets() {
            BingSearchOptions options = new BingSearchOptions();
            string changed = null;
            options.PropertyChanged += (sender, e) => changed = e.PropertyName;
            options.ResultsCount = 3;
            Assert.Equal("ResultsCount", changed);
            options.Reset();
            Assert.Equal(10, options.ResultsCount);
        }

        [Fact]
        public async Task ResultsReachTheLayerAndAreCleared() {
            InformationLayer layer = new InformationLayer();
            BingSearchDataProvider provider = new BingSearchDataProvider();
            layer.DataProvider = provider;
            int generating = 0, completed = 0;
            // Each search must raise both events exactly once: generating carries the two found
            // places, and completed carries the layer's own Items.
            provider.LayerItemsGenerating += (sender, e) => { generating++; Assert.Equal(2, e.Items.Length); };
            layer.DataRequestCompleted += (sender, e) => { completed++; Assert.Equal(layer.Items, e.Items); };
            await SearchAsync(provider, p => p.Search("Paris"));
            Assert.Equal(new[] { 1, 1 }, new[] { generating, completed });
            MapPushpin[] pushpins = layer.Items.Cast<MapPushpin>().ToArray();
            Assert.Equal(new[] { "Paris, France", "Paris, TX" }, pushpins.Select(pushpin => pushpin.Text));
            Assert.Equal(-95.5555, pushpins[1].Location.Longitude);
            provider.ClearResults();
            Assert.Empty(layer.Items);
        }

        [Fact]
        public void SearchPanelListsFoundPlaces() {
            // Installs a WinForms synchronization context, so work posted through it is delivered
            // only while messages are pumped, which the DoEvents loop below does.
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            using(MapControl map = new MapControl()) {
                InformationLayer layer = new InformationLayer();
                BingSearchDataProvider provider = new BingSearchDataProvider();
                layer.DataProvider = provider;
                map.Layers.Add(layer);
#pragma warning disable 618
                provider.ShowSearchPanel = true;
#pragma warning restore 618
                Assert.True(map.ShowSearchPanel);
                TextBox box = map.Controls.OfType<TextBox>().Single();
                ListBox list = map.Controls.OfType<ListBox>().Single();
                box.Text = "Paris";
                // OnKeyDown is protected, so reflection calls it on the text box to simulate
                // pressing Enter with the typed text.
                typeof(Control).GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(box, new object[] { new KeyEventArgs(Keys.Enter) });
                Stopwatch watch = Stopwatch.StartNew();
                // Pumps messages until the list fills or 20 seconds pass; on timeout the list
                // stays empty and the assertion fails instead of hanging.
                while(list.Items.Count == 0 && watch.Elapsed < TimeSpan.FromSeconds(20))
                    Application.DoEvents();
                Assert.Equal(new[] { "Paris, France", "Paris, TX" }, list.Items.Cast<string>());
            }
        }
    }
}
