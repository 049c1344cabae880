namespace SI.ControllerMode.Equipment
{
    /// <summary>
    /// How the program is connected to its equipment.
    /// </summary>
    public enum EquipmentConnectionMode
    {
        /// <summary>
        /// Serial port.
        /// </summary>
        SerialProt,
        /// <summary>
        /// Ethernet.
        /// </summary>
        EtherNet,
        /// <summary>
        /// Master-slave wireless, asynchronous, or Ethernet.
        /// </summary>
        MasterSlaveWireLessAsynOrEtherNet,
        /// <summary>
        /// Master-slave wireless, synchronous, or Ethernet.
        /// </summary>
        MasterSlaveWireLessSynOrEtherNet
    }
}
