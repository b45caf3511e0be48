/*
 * Groups a define/edit view's event-handler delegates into one object, with one settable property
 * per delegate. Nothing here raises or combines them, so assigning a handler replaces the one
 * stored before.
 */
using System;
using System.ComponentModel;
using ZalnoVex.VentricleAnalysis.DefineEdit;

namespace ZalnoVex.Xva.UI
{
    public class DefineEditEventHandlerContainer
    {
        public System.EventHandler<ViewportAttachedEventArgs> ViewportAttached { get; set; }

        public System.EventHandler ContourAvailable { get; set; }

        public System.EventHandler ContourDeleted { get; set; }

        public System.EventHandler GoToFrameWithContourEvent { get; set; }

        /// <summary>
        /// This handler receives CancelEventArgs, so whoever raises it can read the Cancel flag
        /// after the handler returns.
        /// </summary>
        public System.EventHandler<CancelEventArgs> EpicardialContourAvailable { get; set; }

        public System.EventHandler RightClickOccured { get; set; }

        public System.EventHandler<CountourEditedEventArgs> ContourEdited { get; set; }

        public System.EventHandler ContourSmoothed { get; set; }
    }
}
