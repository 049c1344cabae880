namespace ScanBoardAccessor
{
    /// <summary>
    /// Sends parameters to the receiving cards through its accessor.
    /// </summary>
    public class SendScanBoardParameters
    {
        /// <summary>
        /// 单例类实例
        /// </summary>
        private static readonly SendScanBoardParameters instance = new SendScanBoardParameters();

        /// <summary>
        /// The one instance.
        /// </summary>
        public static SendScanBoardParameters Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// Creates the accessor.
        /// </summary>
        private SendScanBoardParameters()
        {
            Accessor = new ScanBoardDataAccessor();
        }

        /// <summary>
        /// Writes packages to the cards and reads from them.
        /// </summary>
        public ScanBoardDataAccessor Accessor { get; private set; }
    }
}
