/*
 * Plain data holder describing one property: its type, name and key flag.
 */
namespace BowTieServer.WebApi.Rest
{
    public class PropertyMetadata
    {
        
        public string type { get; set; }
        public string name { get; set; }
        public bool isKey { get; set; }
    }
}
