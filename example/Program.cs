/*
 * Builds two simulated cards and selects them in a master-slave wireless mode through the shared
 * SelectedEquipmentManager. It then runs every backup and restore job of the command set held by
 * BackupCommon, printing each result and the writes each card took. The selection is process-wide
 * state, so it is filled in before any job runs. After the mode changes to Ethernet, SetCommand is
 * called before BackupRestore is read again, so the last job runs on the command set for that
 * mode.
 */
using System;
using System.Collections.Generic;
using BackUpRestoreAccessor;
using SI.ControllerMode;
using SI.ControllerMode.Equipment;
using Singleton;
using Stubs;

namespace Example
{
    /// <summary>
    /// Runs every backup and restore job on two simulated cards.
    /// </summary>
    public class Program
    {
        /// <summary>
        /// Selects two cards in a master-slave wireless mode and runs the jobs.
        /// </summary>
        public static void Main(string[] args)
        {
            SimulatedCard first = new SimulatedCard();
            SimulatedCard second = new SimulatedCard();
            // 0x08 sets only bit 3 of this register, the bit the tests show IsSupportBackup
            // depends on.
            first.Set(0x0200022EU, 0x08);
            // Both cards read 90 here; the tests show a write job fails when any card reads
            // another value, such as 91.
            first.Set(0x020004CEU, 90);
            second.Set(0x020004CEU, 90);
            List<AbstractEquipment> cards = new List<AbstractEquipment>() { first, second };
            SelectedEquipmentManager selection = NormalSingleton<SelectedEquipmentManager>.Instance;
            selection.SelectedEquipmentConnectionMode = EquipmentConnectionMode.MasterSlaveWireLessSynOrEtherNet;
            selection.SelectedEquipmentList = cards;

            // Held in a local, so a later SetCommand does not change which object this refers to;
            // the Ethernet job reads BackupRestore afresh.
            IBackupRestore commands = BackupCommon.Instance.BackupRestore;
            Console.WriteLine("IsSupportBackup: " + commands.IsSupportBackup(first));
            Console.WriteLine("IsHasBackupData: " + commands.IsHasBackupData(first));
            // No card reads 90 at 0x0200019B yet, so the tests expect false and no writes here.
            Show("RestoreFromFactory, no backup data", commands.RestoreFromFactory(cards), cards);
            Show("BackupToFactory", commands.BackupToFactory(cards), cards);
            Show("BackupToUser", commands.BackupToUser(cards), cards);
            // Setting this flag on the first card alone is enough, per the tests, for
            // RestoreFromFactory to succeed on both.
            first.Set(0x0200019BU, 90);
            Console.WriteLine("IsHasBackupData: " + commands.IsHasBackupData(first));
            Show("RestoreFromFactory", commands.RestoreFromFactory(cards), cards);
            Show("RestoreFromUser", commands.RestoreFromUser(cards), cards);

            // The tests expect Ethernet to select BackupRestoreV4, whose BackupToFactory returns
            // false.
            selection.SelectedEquipmentConnectionMode = EquipmentConnectionMode.EtherNet;
            BackupCommon.Instance.SetCommand();
            Show("BackupToFactory over Ethernet", BackupCommon.Instance.BackupRestore.BackupToFactory(cards), cards);
        }

        /// <summary>
        /// Prints a job's result and what each card was sent, then clears that record.
        /// </summary>
        private static void Show(string job, bool result, List<AbstractEquipment> cards)
        {
            Console.WriteLine(job + ": " + result);
            for (int i = 0; i < cards.Count; i++)
            {
                // The cast holds because every card in the list is a SimulatedCard; any other
                // AbstractEquipment would throw InvalidCastException.
                SimulatedCard card = (SimulatedCard)cards[i];
                Console.WriteLine("  card " + (i + 1) + " was sent: " + string.Join(", ", card.Received));
                // Clearing makes the next job print only its own writes.
                card.Received.Clear();
            }
        }
    }
}
