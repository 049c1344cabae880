/*
 * Checks each backup and restore job against two simulated cards: the return value, the exact
 * writes each card receives, and how flags read back from the cards change the outcome. The
 * constructor selects both cards and presets the done flag, so each test starts where the write
 * jobs succeed and changes one thing. The selection and BackupCommon are process-wide singletons,
 * so parallel tests would overwrite each other's selection; that is why parallelization is turned
 * off.
 */
using System;
using System.Collections.Generic;
using System.IO;
using BackUpRestoreAccessor;
using SI.ControllerMode;
using SI.ControllerMode.Equipment;
using Singleton;
using Stubs;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BackUpRestoreAccessor.Tests
{
    /// <summary>
    /// The jobs, run through BackupCommon.Instance.BackupRestore on two selected simulated cards.
    /// </summary>
    public class BackupRestoreTests
    {
        /// <summary>
        /// xUnit builds a new instance of this class for each test, so the cards and their Received
        /// lists start empty every time.
        /// </summary>
        private readonly SimulatedCard first = new SimulatedCard();
        private readonly SimulatedCard second = new SimulatedCard();
        private readonly List<AbstractEquipment> cards;
        /// <summary>
        /// Read after Select in the constructor, so it is the command set for the asynchronous
        /// wireless mode.
        /// </summary>
        private readonly IBackupRestore commands;

        /// <summary>
        /// Selects both cards in a master-slave wireless mode; both report the operation done.
        /// </summary>
        public BackupRestoreTests()
        {
            cards = new List<AbstractEquipment>() { first, second };
            // Select also calls SetCommand, so BackupRestore matches this mode before it is read
            // on the next line.
            Select(EquipmentConnectionMode.MasterSlaveWireLessAsynOrEtherNet);
            commands = BackupCommon.Instance.BackupRestore;
            // Both cards must read 90 here for the write jobs to return true;
            // EveryWriteJobFailsWhenAnotherCardIsNotDone changes it on one card.
            first.Set(0x020004CEU, 90);
            second.Set(0x020004CEU, 90);
        }

        /// <summary>
        /// Sets the mode and the card list, then calls SetCommand last, after the new mode is in
        /// place; SetCommandPicksTheCommandSetFromTheConnectionMode depends on that call switching
        /// BackupRestore.
        /// </summary>
        private void Select(EquipmentConnectionMode mode)
        {
            NormalSingleton<SelectedEquipmentManager>.Instance.SelectedEquipmentConnectionMode = mode;
            NormalSingleton<SelectedEquipmentManager>.Instance.SelectedEquipmentList = cards;
            BackupCommon.Instance.SetCommand();
        }

        /// <summary>
        /// Assert.Equal compares the sequences in order, so each card must receive exactly these
        /// writes and no others. Called with no arguments, it asserts that neither card was
        /// written.
        /// </summary>
        private void AssertEachCardReceived(params string[] packets)
        {
            Assert.Equal(packets, first.Received);
            Assert.Equal(packets, second.Received);
        }

        [Fact]
        public void SetCommandPicksTheCommandSetFromTheConnectionMode()
        {
            Select(EquipmentConnectionMode.SerialProt);
            Assert.IsType<BackupRestoreV4>(BackupCommon.Instance.BackupRestore);
            Select(EquipmentConnectionMode.EtherNet);
            Assert.IsType<BackupRestoreV4>(BackupCommon.Instance.BackupRestore);
            // Both cards read 90, yet the Ethernet command set's BackupToFactory is expected to
            // return false.
            Assert.False(BackupCommon.Instance.BackupRestore.BackupToFactory(cards));
            Select(EquipmentConnectionMode.MasterSlaveWireLessSynOrEtherNet);
            Assert.IsType<BackupRestoreV3>(BackupCommon.Instance.BackupRestore);
            Select(EquipmentConnectionMode.MasterSlaveWireLessAsynOrEtherNet);
            Assert.IsType<BackupRestoreV3>(BackupCommon.Instance.BackupRestore);
        }

        [Fact]
        public void BackupToFactory()
        {
            Assert.True(commands.BackupToFactory(cards));
            // Each string is one write record, "ADDRESS=DATA" in hex, and both cards must get the
            // same pair.
            AssertEachCardReceived("01000095=00", "010000A8=AA");
        }

        [Fact]
        public void BackupToUser()
        {
            Assert.True(commands.BackupToUser(cards));
            AssertEachCardReceived("01000011=00", "010000A8=00");
        }

        [Fact]
        public void RestoreFromFactory()
        {
            first.Set(0x0200019BU, 90);
            Assert.True(commands.RestoreFromFactory(cards));
            AssertEachCardReceived("01000096=00", "01000006=06");
        }

        [Fact]
        public void RestoreFromUser()
        {
            // Unlike RestoreFromFactory, this succeeds without the 0x0200019B flag on either card.
            Assert.True(commands.RestoreFromUser(cards));
            AssertEachCardReceived("01000010=00", "01000006=07");
        }

        [Fact]
        public void EachRestoreLogsItsOwnArea()
        {
            first.Set(0x0200019BU, 90);
            // Console.Out is swapped so each job's log lands in its own writer. It is restored in
            // finally, so a throwing call cannot leave later tests writing into a StringWriter.
            TextWriter console = Console.Out;
            StringWriter userLog = new StringWriter();
            StringWriter factoryLog = new StringWriter();
            try
            {
                Console.SetOut(userLog);
                commands.RestoreFromUser(cards);
                Console.SetOut(factoryLog);
                commands.RestoreFromFactory(cards);
            }
            finally
            {
                Console.SetOut(console);
            }
            Assert.Contains("从应用区还原", userLog.ToString());
            Assert.DoesNotContain("从工厂区还原", userLog.ToString());
            Assert.Contains("从工厂区还原", factoryLog.ToString());
        }

        [Fact]
        public void IsHasBackupDataReadsTheFlag()
        {
            first.Set(0x0200019BU, 90);
            Assert.True(commands.IsHasBackupData(first));
            Assert.False(commands.IsHasBackupData(second));
        }

        [Fact]
        public void IsSupportBackupReadsBitThree()
        {
            // 0xFF and 0xF7 (1111 0111) differ only in bit 3, so the two answers depend on that
            // bit alone.
            first.Set(0x0200022EU, 0xFF);
            second.Set(0x0200022EU, 0xF7);
            Assert.True(commands.IsSupportBackup(first));
            Assert.False(commands.IsSupportBackup(second));
        }

        [Fact]
        public void WriteJobsRefuseANullOrEmptyList()
        {
            // Both a null list and an empty one must make every write job return false.
            foreach (List<AbstractEquipment> none in new List<AbstractEquipment>[] { null, new List<AbstractEquipment>() })
            {
                Assert.False(commands.BackupToFactory(none));
                Assert.False(commands.BackupToUser(none));
                Assert.False(commands.RestoreFromFactory(none));
                Assert.False(commands.RestoreFromUser(none));
            }
        }

        [Fact]
        public void EveryJobFailsWhenTheFirstCardDoesNotAnswer()
        {
            first.Set(0x0200019BU, 90);
            first.Set(0x0200022EU, 0xFF);
            // A silent card returns null from Read and false from Write, so all six calls,
            // including the two reads, must fail.
            first.Silent = true;
            Assert.False(commands.BackupToFactory(cards));
            Assert.False(commands.BackupToUser(cards));
            Assert.False(commands.RestoreFromFactory(cards));
            Assert.False(commands.RestoreFromUser(cards));
            Assert.False(commands.IsHasBackupData(first));
            Assert.False(commands.IsSupportBackup(first));
        }

        [Fact]
        public void EveryWriteJobFailsWhenAnotherCardIsNotDone()
        {
            first.Set(0x0200019BU, 90);
            // Only the second card is off 90, so the write jobs check every card's flag, not just
            // the first.
            second.Set(0x020004CEU, 91);
            Assert.False(commands.BackupToFactory(cards));
            Assert.False(commands.BackupToUser(cards));
            Assert.False(commands.RestoreFromFactory(cards));
            Assert.False(commands.RestoreFromUser(cards));
        }

        [Fact]
        public void OnlyFlagNinetyCountsAsDone()
        {
            // 89 sits just below 90 and must not count as having backup data.
            first.Set(0x0200019BU, 89);
            Assert.False(commands.IsHasBackupData(first));
            first.Set(0x0200019BU, 90);
            first.Set(0x020004CEU, 91);
            Assert.False(commands.BackupToFactory(cards));
            Assert.False(commands.BackupToUser(cards));
            Assert.False(commands.RestoreFromFactory(cards));
            Assert.False(commands.RestoreFromUser(cards));
        }

        [Fact]
        public void RestoreFromFactoryWithoutBackupDataSendsNothing()
        {
            // No card reads 90 at 0x0200019B, so the job returns false, and the empty assertion
            // confirms that no write went out.
            Assert.False(commands.RestoreFromFactory(cards));
            AssertEachCardReceived();
        }
    }
}
