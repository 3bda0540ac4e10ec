/*
 * Connects a data provider to a layer. The layer subscribes to the provider's lazily created data
 * source. When a request completes, the layer refills its item list and passes the news to the
 * provider's handlers, then its own handlers, then the owning map.
 */
using System;
using System.Collections.Generic;
using DevExpress.XtraMap.Native;

namespace DevExpress.XtraMap {
    public delegate void LayerItemsGeneratingEventHandler(object sender, LayerItemsGeneratingEventArgs e);

    public abstract class BingMapDataProviderBase {
        IInformationData data;
        InformationLayer layer;

        /// <summary>
        /// Created on first read through the subclass's CreateData and reused after that. The
        /// layer's DataProvider setter reads it, so attaching a provider already creates it.
        /// </summary>
        protected internal IInformationData Data {
            get {
                if(data == null)
                    data = CreateData();
                return data;
            }
        }
        public InformationLayer Layer { get { return layer; } internal set { layer = value; } }

        public event LayerItemsGeneratingEventHandler LayerItemsGenerating;

        protected abstract IInformationData CreateData();
        internal void RaiseLayerItemsGenerating(LayerItemsGeneratingEventArgs e) {
            if(LayerItemsGenerating != null)
                LayerItemsGenerating(this, e);
        }
    }

    public class InformationLayer {
        readonly List<MapItem> items = new List<MapItem>();
        BingMapDataProviderBase dataProvider;

        public List<MapItem> Items { get { return items; } }
        public MapControl Map { get; internal set; }
        public BingMapDataProviderBase DataProvider {
            get { return dataProvider; }
            set {
                // Assigning the same provider again returns early, so the handler is never
                // subscribed twice.
                if(dataProvider == value)
                    return;
                if(dataProvider != null) {
                    dataProvider.Data.RequestCompleted -= OnDataRequestCompleted;
                    dataProvider.Layer = null;
                }
                dataProvider = value;
                if(dataProvider != null) {
                    dataProvider.Layer = this;
                    dataProvider.Data.RequestCompleted += OnDataRequestCompleted;
                }
            }
        }

        public event EventHandler<RequestCompletedEventArgs> DataRequestCompleted;

        /// <summary>
        /// The order matters. LayerItemsGenerating sees the new items before the list is touched;
        /// then the list is replaced; only then do DataRequestCompleted handlers and the map read
        /// it. When e.Items is null, as BingSearchData sends on error, the layer ends up empty.
        /// </summary>
        void OnDataRequestCompleted(object sender, RequestCompletedEventArgs e) {
            dataProvider.RaiseLayerItemsGenerating(new LayerItemsGeneratingEventArgs(e.Items, e.Error, e.Cancelled, e.UserState));
            ClearResults();
            if(e.Items != null)
                items.AddRange(e.Items);
            if(DataRequestCompleted != null)
                DataRequestCompleted(this, e);
            if(Map != null)
                Map.OnLayerDataRequestCompleted(this);
        }
        public void ClearResults() {
            items.Clear();
        }
    }

    namespace Native {
        public interface IInformationData {
            event EventHandler<RequestCompletedEventArgs> RequestCompleted;
        }
        public interface ISearchPanelRequestSender {
            IEnumerable<LocationInformation> Addresses { get; }
            void SearchByString(string keyword);
        }
    }
}
