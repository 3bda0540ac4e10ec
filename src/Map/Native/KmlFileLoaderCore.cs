/*
 * Reads a KML 2.2 document from a stream and turns the Point, LineString and Polygon of every
 * Placemark into map items through an IMapItemFactory, so the caller chooses which objects are
 * built. Coordinates are parsed lazily and passed to the factory as CoordinatesCore values.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace DevExpress.Map.Native {
    public interface IMapItemFactory {
        object CreatePushpin(CoordinatesCore location, string text);
        object CreatePolyline(IEnumerable<CoordinatesCore> points);
        object CreatePolygon(IEnumerable<CoordinatesCore> points);
    }

    public abstract class MapLoaderCoreBase {
        readonly IMapItemFactory factory;
        protected IMapItemFactory Factory { get { return factory; } }
        protected MapLoaderCoreBase(IMapItemFactory factory) {
            this.factory = factory;
        }
        public abstract List<object> Load(Stream stream);
    }

    public class KmlFileLoaderCore : MapLoaderCoreBase {
        /// <summary>
        /// Elements are matched only in this namespace, so a file using another KML namespace
        /// yields no items.
        /// </summary>
        static readonly XNamespace Kml = "http://www.opengis.net/kml/2.2";

        public KmlFileLoaderCore(IMapItemFactory factory) : base(factory) {
        }
        public override List<object> Load(Stream stream) {
            List<object> items = new List<object>();
            // Items come out grouped by placemark: its points first, then its lines, then its
            // polygons, not in document order. Descendants also finds geometries nested inside a
            // MultiGeometry.
            foreach(XElement placemark in XDocument.Load(stream).Descendants(Kml + "Placemark")) {
                foreach(XElement point in placemark.Descendants(Kml + "Point"))
                    items.Add(Factory.CreatePushpin(ReadCoordinates(point).First(), (string)placemark.Element(Kml + "name")));
                foreach(XElement line in placemark.Descendants(Kml + "LineString"))
                    items.Add(Factory.CreatePolyline(ReadCoordinates(line)));
                // Only the outer ring is read; innerBoundaryIs rings are left out.
                foreach(XElement polygon in placemark.Descendants(Kml + "Polygon"))
                    items.Add(Factory.CreatePolygon(ReadCoordinates(polygon.Element(Kml + "outerBoundaryIs"))));
            }
            return items;
        }
        static IEnumerable<CoordinatesCore> ReadCoordinates(XElement geometry) {
            string coordinates = (string)geometry.Descendants(Kml + "coordinates").First();
            // A null separator array splits on whitespace, and KML writes each tuple as
            // longitude,latitude[,altitude]. For "2.35,48.85,35" this gives latitude 48.85 and
            // longitude 2.35, and the altitude is dropped.
            foreach(string tuple in coordinates.Split((char[])null, StringSplitOptions.RemoveEmptyEntries)) {
                string[] values = tuple.Split(',');
                yield return new CoordinatesCore(double.Parse(values[1], CultureInfo.InvariantCulture), double.Parse(values[0], CultureInfo.InvariantCulture));
            }
        }
    }
}
