using System.Collections.Generic;
using SI.ControllerMode.Equipment;

namespace SI.ControllerMode
{
    /// <summary>
    /// The program's current selection: the connection mode and the cards it works on.
    /// </summary>
    public class SelectedEquipmentManager
    {
        /// <summary>
        /// Creates an empty selection.
        /// </summary>
        public SelectedEquipmentManager()
        {
            SelectedEquipmentList = new List<AbstractEquipment>();
        }

        /// <summary>
        /// The connection mode of the selected equipment.
        /// </summary>
        public EquipmentConnectionMode SelectedEquipmentConnectionMode { get; set; }

        /// <summary>
        /// The selected cards.
        /// </summary>
        public List<AbstractEquipment> SelectedEquipmentList { get; set; }

        /// <summary>
        /// Whether a broadcast goes to a single card.
        /// </summary>
        public bool IsSingleCardBoardCast { get; set; }
    }
}
