namespace ActionEnumeration
{
    /// <summary>
    /// Identifier of a layer of a diagram document (GoLayer.Identifier).
    /// </summary>
    internal sealed class LayerKey
    {
        /// <summary>
        /// LayerKey does not override Equals, so two keys made from the same name are not equal;
        /// always pass the shared fields of LayerNames.
        /// </summary>
        private readonly string name;

        internal LayerKey(string name)
        {
            this.name = name;
        }

        /// <summary>
        /// The document's layer identifier is this name, so it must match the layer's name exactly.
        /// </summary>
        public override string ToString()
        {
            return name;
        }
    }

    /// <summary>
    /// The layers diagram objects are put in. A layer is found by its key; an object whose layer
    /// the document lacks goes to the default layer.
    /// </summary>
    internal static class LayerNames
    {
        /// <summary>
        /// Each key below is one shared instance, so compare keys by reference. Markers and
        /// MarkerLayer are separate layers even though their names look alike.
        /// </summary>
        public static readonly LayerKey Default = new LayerKey("Default");
        public static readonly LayerKey Standard = new LayerKey("Standard");
        public static readonly LayerKey Foreground = new LayerKey("Foreground");
        public static readonly LayerKey Tool = new LayerKey("Tool");
        public static readonly LayerKey Markers = new LayerKey("Markers");
        public static readonly LayerKey MarkerLayer = new LayerKey("MarkerLayer");
        public static readonly LayerKey Labels = new LayerKey("Labels");
        public static readonly LayerKey ZoneLabels = new LayerKey("ZoneLabels");
        public static readonly LayerKey TimelineActors = new LayerKey("TimelineActors");
        public static readonly LayerKey IncidentLinks = new LayerKey("IncidentLinks");
        public static readonly LayerKey LinkLayer = new LayerKey("LinkLayer");
        public static readonly LayerKey EventLayer = new LayerKey("EventLayer");
        public static readonly LayerKey HighlightLayer = new LayerKey("HighlightLayer");
        public static readonly LayerKey ChartLayer = new LayerKey("ChartLayer");
        public static readonly LayerKey DropIndicatorLayer = new LayerKey("DropIndicatorLayer");
        public static readonly LayerKey Ribbon = new LayerKey("Ribbon");
        public static readonly LayerKey BackgroundLayer = new LayerKey("BackgroundLayer");
        public static readonly LayerKey BackgroundBorderLayer = new LayerKey("BackgroundBorderLayer");
        public static readonly LayerKey BackgroundTimeLayer = new LayerKey("BackgroundTimeLayer");
        public static readonly LayerKey BackgroundZoneLayer = new LayerKey("BackgroundZoneLayer");
    }
}
