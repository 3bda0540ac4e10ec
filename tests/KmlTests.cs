/*
 * Loads a KML file from the test output directory and checks that it yields three items in file
 * order: a pushpin, a polyline and a polygon, each with its coordinates.
 */
using System;
using System.IO;
using Xunit;

namespace DevExpress.XtraMap.Tests {
    public class KmlFileDataAdapterTests {
        [Fact]
        public void LoadGivesAnItemForEachPlacemark() {
            // BaseDirectory keeps the path independent of the working directory; Load fills Items
            // from the file.
            KmlFileDataAdapter adapter = new KmlFileDataAdapter() { FileUri = new Uri(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sample.kml")) };
            adapter.Load();
            Assert.Equal(3, adapter.Items.Count);
            MapPushpin pushpin = Assert.IsType<MapPushpin>(adapter.Items[0]);
            Assert.Equal("Eiffel Tower", pushpin.Text);
            Assert.Equal(new[] { 48.8584, 2.2945 }, new[] { pushpin.Location.Latitude, pushpin.Location.Longitude });
            MapPolyline polyline = Assert.IsType<MapPolyline>(adapter.Items[1]);
            Assert.Equal(new[] { 48.8738, 48.8656 }, new[] { polyline.Points[0].Latitude, polyline.Points[1].Latitude });
            MapPolygon polygon = Assert.IsType<MapPolygon>(adapter.Items[2]);
            Assert.Equal(5, polygon.Points.Count);
            Assert.Equal(new[] { 40.7644, -73.9730 }, new[] { polygon.Points[1].Latitude, polygon.Points[1].Longitude });
        }
    }
}
