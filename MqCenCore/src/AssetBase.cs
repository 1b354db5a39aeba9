namespace Entities
{
    /// <summary>
    /// A Census asset; ExternalID is the Google device id.
    /// </summary>
    public class AssetBase
    {
        public string ExternalID { get; set; }
        public string AssetTag { get; set; }
        public string Location { get; set; }
        public string UserName { get; set; }
        public string Comments { get; set; }
    }
}
