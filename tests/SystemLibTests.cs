/*
 * Tests how SystemLib.Initialize registers this machine. It keeps the system ID in the local
 * Settings and matches, adds or updates this machine's print, the six values of IdLib.SystemID, in
 * the server's Systems table. The constructor resets the server and clears the saved ID and
 * Confirmed flag. The helper initializes RegistrationTables before SystemLib, and the offline case
 * runs this assembly's Main in a child process that has no network.
 */
using System;
using System.Diagnostics;
using System.Linq;
using Tools;
using WelriRa;
using Xunit;
using Settings = WelriRa.Properties.Settings;

namespace Tests
{
    public class SystemLibTests
    {
        /// <summary>
        /// The six print columns are listed in IdLib.SystemID order, so a selected row compares
        /// directly with that array.
        /// </summary>
        const string PrintColumns = "CPU_ID, BIOS_ID, HDD_ID, MOBO_ID, VGA_ID, MAC_ID";

        public SystemLibTests()
        {
            Server.Reset();
            Settings.Default.System_ID = null;
            Settings.Default.Confirmed = 0;
            Settings.Default.Save();
        }

        static void Initialize()
        {
            RegistrationTables.Instance.Initialize();
            SystemLib.Instance.Initialize();
        }

        [Fact]
        public void InitializeAddsThisSystemAndItsUserOnceThenReusesThem()
        {
            Initialize();
            string ID = Settings.Default.System_ID;
            // The second Initialize must reuse the saved ID, so the counts below stay at one
            // system and one user.
            Initialize();

            Assert.Equal(ID, Settings.Default.System_ID);
            Assert.Equal(new object[] { ID, Environment.MachineName }.Concat(IdLib.SystemID), Server.Row("SELECT System_ID, System_Name, " + PrintColumns + " FROM Systems"));
            // The user row is created with the system ID and NONE in each of its other four
            // columns.
            Assert.Equal(new object[] { ID, "NONE", "NONE", "NONE", "NONE" }, Server.Row("SELECT * FROM Users"));
            Assert.Equal(new object[] { 1L, 1L }, Server.Row("SELECT (SELECT COUNT(*) FROM Systems), (SELECT COUNT(*) FROM Users)"));
        }

        [Fact]
        public void ClearedSystemIdIsRecoveredByThisMachinesPrint()
        {
            // This machine's row sits between two rows with different prints. It is found only by
            // an exact print match, and no row is added, so the count stays at three.
            Server.AddSystem("Other 1", IdLib.SystemID.Select(Id => "other " + Id).ToArray());
            Server.AddSystem("Mine", IdLib.SystemID);
            Server.AddSystem("Other 2", IdLib.SystemID.Select(Id => Id + " other").ToArray());

            Initialize();

            Assert.Equal("Mine", Settings.Default.System_ID);
            Assert.Equal(3L, Server.Row("SELECT COUNT(*) FROM Systems")[0]);
        }

        [Fact]
        public void ALoneRowOfAnotherMachineIsNotAdopted()
        {
            // This print differs from this machine's in every value. That row is left unchanged,
            // and this machine gets a row of its own, which makes two.
            string[] OtherPrint = IdLib.SystemID.Select(Id => "other " + Id).ToArray();
            Server.AddSystem("Other", OtherPrint);

            Initialize();

            Assert.NotEqual("Other", Settings.Default.System_ID);
            Assert.Equal(OtherPrint, Server.Row("SELECT " + PrintColumns + " FROM Systems WHERE System_ID = @p0", "Other"));
            Assert.Equal(2L, Server.Row("SELECT COUNT(*) FROM Systems")[0]);
        }

        [Fact]
        public void InitializeReplacesAStalePrintAndKeepsTheServersConfirmed()
        {
            // The server holds an old print with Confirmed 1, and the settings already name this
            // row. Initialize must overwrite the print but keep Confirmed.
            Server.AddSystem("Mine", IdLib.SystemID.Select(Id => "old " + Id).ToArray(), 1);
            Settings.Default.System_ID = "Mine";

            Initialize();

            Assert.Equal(IdLib.SystemID, Server.Row("SELECT " + PrintColumns + " FROM Systems"));
            Assert.True(SystemLib.Instance.Confirmed);
        }

        [Fact]
        public void OfflineInitializeKeepsThePrintLocally()
        {
            using Process Child = Process.Start("unshare", "-n dotnet \"" + typeof(Program).Assembly.Location + "\"");
            // The child runs Program.Main below and reports through its exit code: 0 passes, 1
            // means the stored print differs, 2 means a network was still reachable.
            Child.WaitForExit();

            Assert.Equal(0, Child.ExitCode);
        }
    }

    public static class Program
    {
        /// <summary>
        /// Run by OfflineInitializeKeepsThePrintLocally in a network namespace where no interface
        /// is up, so that no server can be reached. Exits 0 when the local settings hold this
        /// machine's print as soon as Initialize returns.
        /// </summary>
        public static int Main()
        {
            // Exits with 2 while a network is reachable, so the check below only runs offline.
            if (Methods.IsOnline) return 2;
            // RegistrationTables is never initialized here, and no server can be reached, yet the
            // print must still end up in Settings.
            SystemLib.Instance.Initialize();
            string[] LocalPrint = { Settings.Default.CPU_ID, Settings.Default.BIOS_ID, Settings.Default.HDD_ID,
                                    Settings.Default.MOBO_ID, Settings.Default.VGA_ID, Settings.Default.MAC_ID };
            return LocalPrint.SequenceEqual(IdLib.SystemID) ? 0 : 1;
        }
    }
}
