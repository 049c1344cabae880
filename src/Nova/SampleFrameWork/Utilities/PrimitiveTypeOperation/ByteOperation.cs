namespace Nova.SampleFrameWork.Utilities.PrimitiveTypeOperation
{
    /// <summary>
    /// Operations on single bytes.
    /// </summary>
    public static class ByteOperation
    {
        /// <summary>
        /// The bits startBit to endBit inclusive of value, bit 0 the lowest, shifted down to bit 0.
        /// </summary>
        public static int GetBitsValue(byte value, int startBit, int endBit)
        {
            int mask = (1 << (endBit - startBit + 1)) - 1;
            return (value >> startBit) & mask;
        }
    }
}
