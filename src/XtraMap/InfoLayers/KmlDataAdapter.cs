/*
 * Loads map items from a KML file. The file location and coordinate system are kept by the file
 * adapter base class, and the adapter supplies a KML loader that builds the items through a map
 * item factory. The coordinate system is fixed to geographic and is never saved by the designer.
 */
using DevExpress.Map.Native;
using DevExpress.Utils;
using DevExpress.XtraMap.Native;
using System;
using System.ComponentModel;

namespace DevExpress.XtraMap {
    [
    DesignerAttribute("DevExpress.XtraMap.Design.KmlFileDataAdapterDesigner, DevExpress.XtraMap.v17.1.Design")
    ]
    public class KmlFileDataAdapter : FileDataAdapterBase {
        /// <summary>
        /// Redeclares the base property only to attach the designer's KML file editor and URI
        /// converter, and it still stores the value in the base class.
        /// </summary>
        [
        DevExpressXtraMapLocalizedDescription("KmlFileDataAdapterFileUri"),TypeConverter("DevExpress.XtraMap.Design.MapUriTypeConverter,DevExpress.XtraMap.v17.1.Design"),
        RefreshProperties(RefreshProperties.All), DefaultValue(null),
        Category(CategoryNames.Data), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
        Editor("DevExpress.XtraMap.Design.KmlFileUrlEditor,DevExpress.XtraMap.v17.1.Design",typeof(System.Drawing.Design.UITypeEditor))]
        public new Uri FileUri { get { return base.FileUri; } set { base.FileUri = value; } }

        [DevExpressXtraMapLocalizedDescription("KmlFileDataAdapterSourceCoordinateSystem"), Category(CategoryNames.Data),  DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new GeoSourceCoordinateSystem SourceCoordinateSystem { get { return (GeoSourceCoordinateSystem)base.SourceCoordinateSystem; } set { base.SourceCoordinateSystem = value; } }
        void ResetSourceCoordinateSystem() {}
        /// <summary>
        /// Always false, and the empty reset method beside it does nothing, so the designer never
        /// writes or restores this property.
        /// </summary>
        bool ShouldSerializeSourceCoordinateSystem() { return false; }

        protected override MapLoaderCoreBase CreateInnerLoader() {
            // A new loader is created on each call, and its item factory is built with the
            // coordinate system in effect at that moment.
            return new KmlFileLoaderCore(new Native.WinMapItemFactory(GetActualCoordinateSystem()));
        }

        public override string ToString() {
            return "(KmlFileDataAdapter)";
        }
    }
}
