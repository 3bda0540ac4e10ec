/*
 * Async completion arguments that add an array of generated map items to the standard error,
 * cancellation and user-state values.
 */
using System;
using System.ComponentModel;
using DevExpress.Map.Native;
using DevExpress.Utils;

namespace DevExpress.XtraMap {
    public class RequestCompletedEventArgs : AsyncCompletedEventArgs {
        readonly MapItem[] items;
        public MapItem[] Items { get { return items; } }
        public RequestCompletedEventArgs(MapItem[] items, Exception error, bool cancelled, object userState) : base(error, cancelled, userState) {
            this.items = items;
        }
    }
    /// <summary>
    /// Has the same shape as RequestCompletedEventArgs; it is a separate type so it can be told
    /// apart from it.
    /// </summary>
    public class LayerItemsGeneratingEventArgs : AsyncCompletedEventArgs {
        readonly MapItem[] items;
        public MapItem[] Items { get { return items; } }
        public LayerItemsGeneratingEventArgs(MapItem[] items, Exception error, bool cancelled, object userState)
            : base(error, cancelled, userState) {
            this.items = items;
        }
    }
}
