/*
 * Plain settable property bag describing a collection: its name, relation, link flag, item type
 * and URLs.
 */
namespace BowTieServer.WebApi.Rest
{
    public class CollectionMetadata
    {
        /// <summary>
        /// Leaves every string property null and isLinkCollection false until a caller sets them.
        /// </summary>
        public CollectionMetadata() { }
        public string name { get; set; }
        public string relation { get; set; }
        public bool isLinkCollection { get; set; }
        public string itemType { get; set; }
        public string itemUrl { get; set; }
        public string queryUrl { get; set; }
    }
}
