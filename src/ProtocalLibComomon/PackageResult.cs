namespace ProtocalLibComomon
{
    /// <summary>
    /// The outcome of sending or reading a package.
    /// </summary>
    public enum PackageResult
    {
        /// <summary>
        /// Every card answered.
        /// </summary>
        Success,
        /// <summary>
        /// A card did not answer.
        /// </summary>
        Failed
    }
}
