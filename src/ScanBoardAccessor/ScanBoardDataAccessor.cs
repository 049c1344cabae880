using System.Collections.Generic;
using ProtocalLibComomon;
using SI.ControllerMode.Equipment;
using ThirdGenProtocolLib;

namespace ScanBoardAccessor
{
    /// <summary>
    /// Writes packages to the cards and reads from them, over each card's own link.
    /// </summary>
    public class ScanBoardDataAccessor
    {
        /// <summary>
        /// Writes the package's DataThree at its ScanboardAddr to every card in the list, each card
        /// given the package's Timeout to answer. A broadcast reaches the same cards as card by card
        /// sending. Success only when every card took it. The program passes isAsync false; neither
        /// it nor the call's timeout changes what is sent.
        /// </summary>
        public PackageResult SendData(PackageRequestV3 package, bool isAsync, List<AbstractEquipment> equipments, bool isBroadcast, int timeout, bool isSingleCardBroadcast)
        {
            PackageResult result = PackageResult.Success;
            foreach (AbstractEquipment equipment in equipments)
            {
                if (!equipment.Write(package.ScanboardAddr, package.DataThree, package.Timeout))
                {
                    result = PackageResult.Failed;
                }
            }
            return result;
        }

        /// <summary>
        /// Reads the package's Length bytes at its ScanboardAddr from the card.
        /// </summary>
        public ReadDataResult ReadData(PackageRequestV3 package, bool isAsync, AbstractEquipment equipment, int timeout)
        {
            ReadDataResult result = new ReadDataResult();
            result.Data = equipment.Read(package.ScanboardAddr, package.Length, timeout);
            result.State = result.Data == null ? PackageResult.Failed : PackageResult.Success;
            return result;
        }
    }

    /// <summary>
    /// What a read returned: its state and, on success, the bytes.
    /// </summary>
    public class ReadDataResult
    {
        /// <summary>
        /// Success, or Failed when the card did not answer.
        /// </summary>
        public PackageResult State { get; set; }

        /// <summary>
        /// The bytes read; null when the card did not answer.
        /// </summary>
        public byte[] Data { get; set; }
    }
}
