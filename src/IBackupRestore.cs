using System.Collections.Generic;
using SI.ControllerMode.Equipment;

namespace BackUpRestoreAccessor
{
    /// <summary>
    /// 备份还原命令: the backup and restore operations of one command set
    /// </summary>
    public interface IBackupRestore
    {
        /// <summary>
        /// Backs up the cards' parameters to their factory area.
        /// </summary>
        bool BackupToFactory(List<AbstractEquipment> equipments);

        /// <summary>
        /// Backs up the cards' parameters to their user area.
        /// </summary>
        bool BackupToUser(List<AbstractEquipment> equipments);

        /// <summary>
        /// Tells whether the card holds backup data.
        /// </summary>
        bool IsHasBackupData(AbstractEquipment equipment);

        /// <summary>
        /// Tells whether the card supports backup.
        /// </summary>
        bool IsSupportBackup(AbstractEquipment equipment);

        /// <summary>
        /// Restores the cards' parameters from their factory area.
        /// </summary>
        bool RestoreFromFactory(List<AbstractEquipment> equipments);

        /// <summary>
        /// Restores the cards' parameters from their user area.
        /// </summary>
        bool RestoreFromUser(List<AbstractEquipment> equipments);
    }
}
