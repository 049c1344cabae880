/*
 * Picks a backup/restore implementation based on the selected equipment's connection mode, then
 * runs backups and restores on scan boards. BackupCommon is a lazily created singleton. Its
 * constructor calls SetCommand, which sets BackupRestore from the SelectedEquipmentManager
 * connection mode. Serial and Ethernet modes get BackupRestoreV4; the two master-slave wireless
 * modes get BackupRestoreV3. Each V3 backup or restore sends a setup packet and then an execute
 * packet to the given equipment, logs both, and reads a status byte back from each card. It
 * succeeds only when both sends succeed and every card reports 90.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Singleton;
using SI.ControllerMode.Equipment;
using ProtocalLibComomon;
using SI.ControllerMode;

namespace BackUpRestoreAccessor
{
    /// <summary>
    /// 备份还原命令分发
    /// </summary>
    public class BackupCommon
    {
        /// <summary>
        /// 单例类实例
        /// </summary>
        private static BackupCommon instance;
        /// <summary>
        /// 属性，创建单例类
        /// </summary>
        public static BackupCommon Instance
        {
            // Double-checked locking. The outer null test skips the lock once the instance exists.
            // The inner test stops two threads that both saw null from each creating an instance.
            // syncRoot is set by static initialization before this getter can run, so the lock
            // object is never null.
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                        {
                            instance = new BackupCommon();
                        }
                    }
                }
                return instance;
            }
        }

        #region 类属性

        /// <summary>
        /// 备份还原命令
        /// </summary>
        public IBackupRestore BackupRestore { get; set; }

        #endregion

        #region 构造函数
        /// <summary>
        /// BackupRestore has no initializer, so it is always null here and SetCommand always runs
        /// once at construction. If the current mode matches no case, BackupRestore stays null and
        /// callers receive null from the property.
        /// </summary>
        private BackupCommon()
        {
            if (BackupRestore == null)
            {
                SetCommand();
            }
        }
        #endregion

        #region 公共方法
        /// <summary>
        /// 根据当前通讯方式设置要调用的命令
        /// </summary>
        public void SetCommand()
        {
            // The mode is read only when this method runs. The chosen implementation stays fixed
            // until SetCommand is called again, for example after the selected equipment changes.
            EquipmentConnectionMode mode = NormalSingleton<SelectedEquipmentManager>.Instance.SelectedEquipmentConnectionMode;
            switch (mode)
            {
                case EquipmentConnectionMode.SerialProt:
                case EquipmentConnectionMode.EtherNet:
                    BackupRestore = new BackupRestoreV4();
                    break;
                case EquipmentConnectionMode.MasterSlaveWireLessAsynOrEtherNet:
                case EquipmentConnectionMode.MasterSlaveWireLessSynOrEtherNet:
                    BackupRestore = new BackupRestoreV3();
                    break;
                // Any other mode leaves BackupRestore unchanged. On the first call that means
                // null; on a later call it keeps the earlier implementation.
                default:
                    break;
            }
        }
        #endregion

        #region 静态只读
        /// <summary>
        /// 线程锁
        /// </summary>
        private static readonly object syncRoot = new object();
        #endregion
    }

    /// <summary>
    /// Every member returns false without contacting a device. Serial and Ethernet callers
    /// therefore see "not supported", "no backup" and "failed" for every query and operation.
    /// </summary>
    public class BackupRestoreV4 : IBackupRestore
    {

        public bool BackupToFactory(List<AbstractEquipment> equipments)
        {
            return false;
        }

        public bool BackupToUser(List<AbstractEquipment> equipments)
        {
            return false;
        }

        public bool IsHasBackupData(AbstractEquipment equipment)
        {
            return false;
        }

        public bool IsSupportBackup(AbstractEquipment equipment)
        {
            return false;
        }

        public bool RestoreFromFactory(List<AbstractEquipment> equipments)
        {
            return false;
        }

        public bool RestoreFromUser(List<AbstractEquipment> equipments)
        {
            return false;
        }
    }

    /// <summary>
    /// Each write operation reuses one PackageRequestV3 for two sends, changing its address, data
    /// and timeouts in between. The final result also depends on a per-card status read through
    /// IsSuccess.
    /// </summary>
    public class BackupRestoreV3:IBackupRestore
    {

        public bool BackupToFactory(List<AbstractEquipment> equipments)
        {
            bool result = false;
            if (equipments == null || equipments.Count == 0)
            {
                return result;
            }
            // Broadcast mode is used only when the list is as long as the selected equipment list.
            // With 3 selected and 3 passed it broadcasts; with 2 of 3 passed it sends per card.
            bool is_cardboardcast = equipments.Count > 0 && (NormalSingleton<SelectedEquipmentManager>.Instance.SelectedEquipmentList.Count == equipments.Count);
            ThirdGenProtocolLib.PackageRequestV3 package = new ThirdGenProtocolLib.PackageRequestV3();
            package.DataThree = new byte[1] { 0x00 };
            package.ScanboardAddr = 0x01000095U;
            package.Timeout = 12000;
            package.AfterTimeout = 1000;

            // The first send still returns normally on failure. Its outcome is kept in sent, and
            // the second step runs regardless; the failure is folded in only at the end.
            PackageResult send_result = ScanBoardAccessor.SendScanBoardParameters.Instance.Accessor.SendData(package, false, equipments, is_cardboardcast, 30000, NormalSingleton<SelectedEquipmentManager>.Instance.IsSingleCardBoardCast);

            // string.Format prints the uint address in decimal, so 0x01000095 logs as 16777365
            // (16777216 + 149). The data byte 0x00 logs as 0, and the last field is True or False
            // for the send result.
            Common.Log.LogHelper.WriteLog(new Common.Log.MsgInfo() { Caption = "备份数据到工厂区", Content = string.Format("addr={0}|data={1}|{2}", package.ScanboardAddr, package.DataThree[0], send_result == PackageResult.Success), ErrLevel = Common.Log.ErrLevel.Info });
            bool sent = send_result == PackageResult.Success;

            // 开始执行备份到工厂区
            package.DataThree = new byte[1] { 0xAA };
            package.ScanboardAddr = 0x010000A8U;
            package.Timeout = 15000;
            package.AfterTimeout = 1000;
            // This execute write goes to 0x010000A8 with data 0xAA. BackupToUser writes 0x00 to
            // the same address, so the data byte is what separates the two backups at that
            // register.
            send_result = ScanBoardAccessor.SendScanBoardParameters.Instance.Accessor.SendData(package, false, equipments, is_cardboardcast, 30000, NormalSingleton<SelectedEquipmentManager>.Instance.IsSingleCardBoardCast);

            Common.Log.LogHelper.WriteLog(new Common.Log.MsgInfo() { Caption = "备份数据到工厂区", Content = string.Format("addr={0}|data={1}|{2}", package.ScanboardAddr,  package.DataThree[0], send_result == PackageResult.Success), ErrLevel = Common.Log.ErrLevel.Info });

            // Success needs both packets taken by every card and every card's status flag at 90.
            result = sent && send_result == PackageResult.Success && equipments.All(IsSuccess);
            return result;
        }

        /// <summary>
        /// Follows the same two-send pattern as BackupToFactory. The setup packet goes to
        /// 0x01000011 with a longer 21000 timeout, and the execute packet writes 0x00 to
        /// 0x010000A8.
        /// </summary>
        public bool BackupToUser(List<AbstractEquipment> equipments)
        {
            bool result = false;
            if (equipments == null || equipments.Count == 0)
            {
                return result;
            }
            bool is_cardboardcast = equipments.Count > 0 && (NormalSingleton<SelectedEquipmentManager>.Instance.SelectedEquipmentList.Count == equipments.Count);
            ThirdGenProtocolLib.PackageRequestV3 package = new ThirdGenProtocolLib.PackageRequestV3();
            package.DataThree = new byte[1] { 0x00 };
            package.ScanboardAddr = 0x01000011U;
            package.Timeout = 21000;
            package.AfterTimeout = 1000;

            PackageResult send_result = ScanBoardAccessor.SendScanBoardParameters.Instance.Accessor.SendData(package, false, equipments, is_cardboardcast, 30000, NormalSingleton<SelectedEquipmentManager>.Instance.IsSingleCardBoardCast);

            Common.Log.LogHelper.WriteLog(new Common.Log.MsgInfo() { Caption = "备份数据到应用区", Content = string.Format("addr={0}|data={1}|{2}", package.ScanboardAddr,  package.DataThree[0], send_result == PackageResult.Success), ErrLevel = Common.Log.ErrLevel.Info });
            bool sent = send_result == PackageResult.Success;

            // 开始执行备份到应用区
            package.DataThree = new byte[1] { 0x00 };
            package.ScanboardAddr = 0x010000A8U;
            package.Timeout = 15000;
            package.AfterTimeout = 1000;
            send_result = ScanBoardAccessor.SendScanBoardParameters.Instance.Accessor.SendData(package, false, equipments, is_cardboardcast, 30000, NormalSingleton<SelectedEquipmentManager>.Instance.IsSingleCardBoardCast);

            Common.Log.LogHelper.WriteLog(new Common.Log.MsgInfo() { Caption = "备份数据到应用区", Content = string.Format("addr={0}|data={1}|{2}", package.ScanboardAddr, package.DataThree[0], send_result == PackageResult.Success), ErrLevel = Common.Log.ErrLevel.Info });

            // Because && short-circuits, the per-card status reads happen only when both sends
            // succeeded. All also stops at the first card that does not report 90, so later cards
            // are not read.
            result = sent && send_result == PackageResult.Success && equipments.All(IsSuccess);
            return result;
        }

        /// <summary>
        /// 是否备份过数据
        /// </summary>
        public bool IsHasBackupData(AbstractEquipment equipment)
        {
            // Reads one byte at 0x0200019B from a single equipment. A failed read returns false,
            // the same as "no backup", so callers cannot tell the two apart from the return value.
            ThirdGenProtocolLib.PackageRequestV3 package = new ThirdGenProtocolLib.PackageRequestV3();
            package.ScanboardAddr = 0x0200019BU;
            package.Length = 0x01;

            var result = ScanBoardAccessor.SendScanBoardParameters.Instance.Accessor.ReadData(package, false, equipment, 30000);
            if (result.State != PackageResult.Success)
            {
                Common.Log.LogHelper.WriteLog(new Common.Log.MsgInfo() { Caption = "是否备份过数据", Content = "读取失败！", ErrLevel = Common.Log.ErrLevel.Info });
                return false;
            }

            Common.Log.LogHelper.WriteLog(new Common.Log.MsgInfo() { Caption = "是否备份过数据", Content = string.Format("addr={0}|data={1}|{2}", package.ScanboardAddr, result.Data[0], result.Data[0] == 90), ErrLevel = Common.Log.ErrLevel.Info });

            // 90 is 0x5A. IsSuccess checks for the same value; any other byte, including 0, means
            // no backup.
            return result.Data[0] == 90;
        }

        /// <summary>
        /// 是否支持备份
        /// </summary>
        public bool IsSupportBackup(AbstractEquipment equipment)
        {
            // Reads one byte at 0x0200022E. Support is reported when GetBitsValue(data, 3, 3)
            // returns 1; the same extraction feeds both the log line and the return value. A
            // failed read reports no support.
            ThirdGenProtocolLib.PackageRequestV3 package = new ThirdGenProtocolLib.PackageRequestV3();
            package.ScanboardAddr = 0x0200022EU;
            package.Length = 0x01;

            var result = ScanBoardAccessor.SendScanBoardParameters.Instance.Accessor.ReadData(package, false, equipment, 30000);
            if (result.State != PackageResult.Success)
            {
                Common.Log.LogHelper.WriteLog(new Common.Log.MsgInfo() { Caption = "是否支持备份", Content = "读取备份功能列表失败", ErrLevel = Common.Log.ErrLevel.Info });
                return false;
            }

            Common.Log.LogHelper.WriteLog(new Common.Log.MsgInfo() { Caption = "是否支持备份", Content = string.Format("addr={0}|data={1}|{2}", package.ScanboardAddr, result.Data[0], Nova.SampleFrameWork.Utilities.PrimitiveTypeOperation.ByteOperation.GetBitsValue(result.Data[0], 3, 3) == 1), ErrLevel = Common.Log.ErrLevel.Info });

            return Nova.SampleFrameWork.Utilities.PrimitiveTypeOperation.ByteOperation.GetBitsValue(result.Data[0], 3, 3) == 1;
        }

        /// <summary>
        /// Same two-send pattern as the backups. It first checks that backup data exists and sends
        /// nothing when it does not.
        /// </summary>
        public bool RestoreFromFactory(List<AbstractEquipment> equipments)
        {
            bool result = false;
            if (equipments == null || equipments.Count == 0)
            {
                return result;
            }

            // Only the first equipment is checked for backup data. If it has none, the method
            // returns false before any packet is sent, even if other cards have a backup.
            if (!IsHasBackupData(equipments[0]))
            {
                Common.Log.LogHelper.WriteLog(new Common.Log.MsgInfo() { Caption = "从工厂区还原", Content = "无备份数据", ErrLevel = Common.Log.ErrLevel.Info });
                return result;
            }

            bool is_cardboardcast = equipments.Count > 0 && (NormalSingleton<SelectedEquipmentManager>.Instance.SelectedEquipmentList.Count == equipments.Count);
            ThirdGenProtocolLib.PackageRequestV3 package = new ThirdGenProtocolLib.PackageRequestV3();
            package.DataThree = new byte[1] { 0x00 };
            package.ScanboardAddr = 0x01000096U;
            package.Timeout = 21000;
            package.AfterTimeout = 1000;

            // The setup packet goes to 0x01000096 with a 21000 timeout, compared with 12000 for
            // the setup step of RestoreFromUser.
            PackageResult send_result = ScanBoardAccessor.SendScanBoardParameters.Instance.Accessor.SendData(package, false, equipments, is_cardboardcast, 30000, NormalSingleton<SelectedEquipmentManager>.Instance.IsSingleCardBoardCast);

            Common.Log.LogHelper.WriteLog(new Common.Log.MsgInfo() { Caption = "从工厂区还原", Content = string.Format("addr={0}|data={1}|{2}", package.ScanboardAddr,  package.DataThree[0], send_result == PackageResult.Success), ErrLevel = Common.Log.ErrLevel.Info });
            bool sent = send_result == PackageResult.Success;

            // 开始执行
            package.DataThree = new byte[1] { 0x06 };
            package.ScanboardAddr = 0x01000006U;
            package.Timeout = 5000;
            package.AfterTimeout = 500;
            // The execute write goes to 0x01000006 with data 0x06 here and 0x07 in
            // RestoreFromUser, so this byte selects which area is restored. Its timeouts of 5000
            // and 500 are shorter than those of the setup step.
            send_result = ScanBoardAccessor.SendScanBoardParameters.Instance.Accessor.SendData(package, false, equipments, is_cardboardcast, 30000, NormalSingleton<SelectedEquipmentManager>.Instance.IsSingleCardBoardCast);

            Common.Log.LogHelper.WriteLog(new Common.Log.MsgInfo() { Caption = "从工厂区还原", Content = string.Format("addr={0}|data={1}|{2}", package.ScanboardAddr,  package.DataThree[0], send_result == PackageResult.Success), ErrLevel = Common.Log.ErrLevel.Info });

            result = sent && send_result == PackageResult.Success && equipments.All(IsSuccess);
            return result;
        }

        /// <summary>
        /// Unlike RestoreFromFactory, this method sends without first calling IsHasBackupData.
        /// Whether the restore worked is seen only through the final per-card status read.
        /// </summary>
        public bool RestoreFromUser(List<AbstractEquipment> equipments)
        {
            bool result = false;
            if (equipments == null || equipments.Count == 0)
            {
                return result;
            }

            bool is_cardboardcast = equipments.Count > 0 && (NormalSingleton<SelectedEquipmentManager>.Instance.SelectedEquipmentList.Count == equipments.Count);
            ThirdGenProtocolLib.PackageRequestV3 package = new ThirdGenProtocolLib.PackageRequestV3();
            package.DataThree = new byte[1] { 0x00 };
            package.ScanboardAddr = 0x01000010U;
            package.Timeout = 12000;
            package.AfterTimeout = 1000;

            PackageResult send_result = ScanBoardAccessor.SendScanBoardParameters.Instance.Accessor.SendData(package, false, equipments, is_cardboardcast, 30000, NormalSingleton<SelectedEquipmentManager>.Instance.IsSingleCardBoardCast);

            Common.Log.LogHelper.WriteLog(new Common.Log.MsgInfo() { Caption = "从应用区还原", Content = string.Format("addr={0}|data={1}|{2}", package.ScanboardAddr,  package.DataThree[0], send_result == PackageResult.Success), ErrLevel = Common.Log.ErrLevel.Info });
            bool sent = send_result == PackageResult.Success;

            // 开始执行
            package.DataThree = new byte[1] { 0x07 };
            package.ScanboardAddr = 0x01000006U;
            package.Timeout = 5000;
            package.AfterTimeout = 500;
            send_result = ScanBoardAccessor.SendScanBoardParameters.Instance.Accessor.SendData(package, false, equipments, is_cardboardcast, 30000, NormalSingleton<SelectedEquipmentManager>.Instance.IsSingleCardBoardCast);

            Common.Log.LogHelper.WriteLog(new Common.Log.MsgInfo() { Caption = "从应用区还原", Content = string.Format("addr={0}|data={1}|{2}", package.ScanboardAddr,  package.DataThree[0], send_result == PackageResult.Success), ErrLevel = Common.Log.ErrLevel.Info });

            result = sent && send_result == PackageResult.Success && equipments.All(IsSuccess);
            return result;
        }

        /// <summary>
        /// Reads the completion flag byte at 0x020004CE from one card after an operation. It
        /// returns true only when that byte is 90. A failed read counts as not complete, which
        /// makes the All check in the caller false.
        /// </summary>
        private bool IsSuccess(AbstractEquipment equip)
        {
            ThirdGenProtocolLib.PackageRequestV3 package = new ThirdGenProtocolLib.PackageRequestV3();
            package.ScanboardAddr = 0x020004CEU;
            package.Length = 0x01;

            var result = ScanBoardAccessor.SendScanBoardParameters.Instance.Accessor.ReadData(package, false, equip, 30000);
            if (result.State != PackageResult.Success)
            {
                Common.Log.LogHelper.WriteLog(new Common.Log.MsgInfo() { Caption = "操作完成状态标志", Content = "读取状态失败", ErrLevel = Common.Log.ErrLevel.Info });
                return false;
            }

            Common.Log.LogHelper.WriteLog(new Common.Log.MsgInfo() { Caption = "操作完成状态标志", Content = string.Format("addr={0}|data={1}|{2}", package.ScanboardAddr, result.Data[0], result.Data[0] == 90), ErrLevel = Common.Log.ErrLevel.Info });

            return result.Data[0] == 90;
        }
    }
}
