/*
 * Provides a WinForms control that holds information layers and an optional search panel.
 * LayerCollection keeps each layer's Map pointing at the control that holds it, which lets a layer
 * report finished requests back. The search panel sends the typed text to every layer whose
 * provider accepts search requests and lists the names that come back.
 */
using System.Collections.ObjectModel;
using System.Windows.Forms;
using DevExpress.XtraMap.Native;

namespace DevExpress.XtraMap {
    public class LayerCollection : Collection<InformationLayer> {
        readonly MapControl map;
        public LayerCollection(MapControl map) {
            this.map = map;
        }
        protected override void InsertItem(int index, InformationLayer item) {
            base.InsertItem(index, item);
            item.Map = map;
        }
        /// <summary>
        /// The outgoing layer is detached before the swap, so it no longer reports to this map.
        /// </summary>
        protected override void SetItem(int index, InformationLayer item) {
            this[index].Map = null;
            base.SetItem(index, item);
            item.Map = map;
        }
        protected override void RemoveItem(int index) {
            this[index].Map = null;
            base.RemoveItem(index);
        }
        protected override void ClearItems() {
            // Every layer is detached before the base class clears the list, while the layers can
            // still be enumerated.
            foreach(InformationLayer layer in this)
                layer.Map = null;
            base.ClearItems();
        }
    }

    public class MapControl : Control {
        readonly LayerCollection layers;
        readonly TextBox searchBox = new TextBox() { Dock = DockStyle.Top, Visible = false };
        readonly ListBox searchResults = new ListBox() { Dock = DockStyle.Top, Visible = false };
        bool showSearchPanel;

        public LayerCollection Layers { get { return layers; } }
        public bool ShowSearchPanel {
            get { return showSearchPanel; }
            set {
                showSearchPanel = value;
                searchBox.Visible = value;
                searchResults.Visible = value;
            }
        }

        public MapControl() {
            layers = new LayerCollection(this);
            searchBox.KeyDown += OnSearchBoxKeyDown;
            Controls.Add(searchResults);
            // WinForms docks controls in reverse z-order, so the box added last sits above the
            // results list.
            Controls.Add(searchBox);
        }
        void OnSearchBoxKeyDown(object sender, KeyEventArgs e) {
            if(e.KeyCode != Keys.Enter)
                return;
            // Every layer with a search-capable provider gets the same text, so several layers can
            // search at once.
            foreach(InformationLayer layer in layers) {
                ISearchPanelRequestSender requestSender = layer.DataProvider as ISearchPanelRequestSender;
                if(requestSender != null)
                    requestSender.SearchByString(searchBox.Text);
            }
        }
        internal void OnLayerDataRequestCompleted(InformationLayer layer) {
            ISearchPanelRequestSender requestSender = layer.DataProvider as ISearchPanelRequestSender;
            if(requestSender == null)
                return;
            // The list is rebuilt from the provider's Addresses, so it shows the latest completed
            // search.
            searchResults.Items.Clear();
            foreach(LocationInformation address in requestSender.Addresses)
                searchResults.Items.Add(address.DisplayName);
        }
    }
}
