namespace Egg.Forms.Shared.DataModels
{
    /// <summary>
    /// Response of ScanPackage. ActionToPerform comes back from the server as a plain string.
    /// </summary>
    public class PackageInfoWithStaticActionDto
    {
        /// <summary>
        /// The package's latest history item, whose fields its page shows.
        /// </summary>
        public TransportTaskHistoryItemDto Task { get; set; }
        public string ActionToPerform { get; set; }
    }

    public class PackageInfoDto
    {
        public string Status { get; set; }
        public string SendingHub { get; set; }
        public string ReceivingHub { get; set; }
        public string MerchantRef { get; set; }
        public string AddressStr { get; set; }
        public string AreaStr { get; set; }
    }
}
