namespace SI.ControllerMode.Equipment
{
    /// <summary>
    /// One card that the program talks to; each kind of connection implements the link.
    /// </summary>
    public abstract class AbstractEquipment
    {
        /// <summary>
        /// Writes data at the address; false when the card does not answer within timeout ms.
        /// </summary>
        public abstract bool Write(uint address, byte[] data, int timeout);

        /// <summary>
        /// Reads length bytes from the address; null when the card does not answer within timeout ms.
        /// </summary>
        public abstract byte[] Read(uint address, int length, int timeout);
    }
}
