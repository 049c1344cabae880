namespace ThirdGenProtocolLib
{
    /// <summary>
    /// One request to a receiving card: an address and the data to write, or the length to read.
    /// </summary>
    public class PackageRequestV3
    {
        /// <summary>
        /// The card's register address.
        /// </summary>
        public uint ScanboardAddr { get; set; }

        /// <summary>
        /// The bytes to write.
        /// </summary>
        public byte[] DataThree { get; set; }

        /// <summary>
        /// The number of bytes to read.
        /// </summary>
        public int Length { get; set; }

        /// <summary>
        /// How long, in ms, the card may take to answer this package.
        /// </summary>
        public int Timeout { get; set; }

        /// <summary>
        /// How long, in ms, to wait after the package; kept for the link, not used by the accessor.
        /// </summary>
        public int AfterTimeout { get; set; }
    }
}
