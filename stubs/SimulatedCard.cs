// Device stand-in: a receiving card is hardware that this machine lacks. This plain stand-in holds
// a card's registers, one byte an address, and records what it is sent. It emulates no firmware:
// a flag such as the one at 0x020004CE reads what the caller set.
using System;
using System.Collections.Generic;
using SI.ControllerMode.Equipment;

namespace Stubs
{
    /// <summary>
    /// A simulated receiving card: registers that a caller can preset, and every write kept in order.
    /// </summary>
    public class SimulatedCard : AbstractEquipment
    {
        /// <summary>
        /// The registers; an address never set reads 0.
        /// </summary>
        private readonly Dictionary<uint, byte> registers = new Dictionary<uint, byte>();

        /// <summary>
        /// Every write the card took, in order, as "ADDRESS=DATA" in hex.
        /// </summary>
        public List<string> Received { get; private set; }

        /// <summary>
        /// When true the card answers nothing.
        /// </summary>
        public bool Silent { get; set; }

        /// <summary>
        /// Creates a card with every register 0.
        /// </summary>
        public SimulatedCard()
        {
            Received = new List<string>();
        }

        /// <summary>
        /// Presets one register.
        /// </summary>
        public void Set(uint address, byte value)
        {
            registers[address] = value;
        }

        /// <summary>
        /// Stores data from the address on and records the write; false when silent.
        /// </summary>
        public override bool Write(uint address, byte[] data, int timeout)
        {
            if (Silent)
            {
                return false;
            }
            for (int i = 0; i < data.Length; i++)
            {
                registers[(uint)(address + i)] = data[i];
            }
            Received.Add(string.Format("{0:X8}={1}", address, BitConverter.ToString(data)));
            return true;
        }

        /// <summary>
        /// Reads length bytes from the address on; null when silent.
        /// </summary>
        public override byte[] Read(uint address, int length, int timeout)
        {
            if (Silent)
            {
                return null;
            }
            byte[] data = new byte[length];
            for (int i = 0; i < length; i++)
            {
                byte value;
                registers.TryGetValue((uint)(address + i), out value);
                data[i] = value;
            }
            return data;
        }
    }
}
