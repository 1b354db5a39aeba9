namespace ServiceCensusCore.RequestResponseEntities
{
    /// <summary>
    /// Devices (Google device ids) to move into the OU path.
    /// </summary>
    public class RequestSetDevicesOU
    {
        public string[] Devices { get; set; }
        public string OU { get; set; }
    }
}
