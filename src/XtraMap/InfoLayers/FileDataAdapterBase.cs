/*
 * Loads map items from a file URI. Load opens the URI as a stream, lets the loader from the
 * subclass's CreateInnerLoader parse it, and stores the results in Items. WinMapItemFactory turns
 * the loader's CoordinatesCore values into pushpins, polylines and polygons through a
 * SourceCoordinateSystem.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using DevExpress.Map.Native;

namespace DevExpress.XtraMap {
    public abstract class FileDataAdapterBase {
        readonly List<MapItem> items = new List<MapItem>();

        public Uri FileUri { get; set; }
        public SourceCoordinateSystem SourceCoordinateSystem { get; set; }
        public List<MapItem> Items { get { return items; } }

        protected FileDataAdapterBase() {
            SourceCoordinateSystem = new GeoSourceCoordinateSystem();
        }
        /// <summary>
        /// Falls back to geographic coordinates when SourceCoordinateSystem has been set to null.
        /// </summary>
        protected SourceCoordinateSystem GetActualCoordinateSystem() {
            return SourceCoordinateSystem ?? new GeoSourceCoordinateSystem();
        }
        protected abstract MapLoaderCoreBase CreateInnerLoader();
        public void Load() {
            // Items is cleared first, so each Load replaces the previous results. If opening or
            // parsing the file throws, the list stays empty.
            items.Clear();
            // WebClient.OpenRead accepts file URIs as well as HTTP ones, which is how the example
            // reads a local KML file.
            using(WebClient client = new WebClient())
            using(Stream stream = client.OpenRead(FileUri)) {
                foreach(object item in CreateInnerLoader().Load(stream))
                    items.Add((MapItem)item);
            }
        }
    }

    namespace Native {
        public class WinMapItemFactory : IMapItemFactory {
            readonly SourceCoordinateSystem coordinateSystem;
            public WinMapItemFactory(SourceCoordinateSystem coordinateSystem) {
                this.coordinateSystem = coordinateSystem;
            }
            GeoPoint CreatePoint(CoordinatesCore coordinates) {
                // Longitude is passed as x and latitude as y, and GeoSourceCoordinateSystem swaps
                // them back. So latitude 48.85, longitude 2.35 comes out unchanged.
                return coordinateSystem.CreatePoint(coordinates.Longitude, coordinates.Latitude);
            }
            public object CreatePushpin(CoordinatesCore location, string text) {
                return new MapPushpin() { Location = CreatePoint(location), Text = text };
            }
            public object CreatePolyline(IEnumerable<CoordinatesCore> points) {
                MapPolyline polyline = new MapPolyline();
                polyline.Points.AddRange(points.Select(CreatePoint));
                return polyline;
            }
            public object CreatePolygon(IEnumerable<CoordinatesCore> points) {
                MapPolygon polygon = new MapPolygon();
                polygon.Points.AddRange(points.Select(CreatePoint));
                return polygon;
            }
        }
    }
}
