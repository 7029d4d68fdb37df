/*
 * Exercises RegistrationTables and the RegistrationTableEntries wrappers against the server
 * database that Server resets before each test. Rows are seeded with Server.Execute and loaded by
 * Initialize, then read or changed through System, User and Software objects built from their IDs.
 * Changes go back to the server through WriteTable or WriteTables. Reopen disposes the shared
 * instance and initializes it again between steps, so the later checks read what the server
 * returned.
 */
using System;
using System.Data;
using System.Linq;
using WelriRa;
using Xunit;
using static WelriRa.RegistrationTableEntries;

namespace Tests
{
    public class RegistrationTests
    {
        /// <summary>
        /// xUnit creates a new instance for every test, so this constructor resets the server
        /// before each one.
        /// </summary>
        public RegistrationTests() => Server.Reset();

        static void Reopen()
        {
            RegistrationTables.Instance.Dispose();
            RegistrationTables.Instance.Initialize();
        }

        [Fact]
        public void InitializeReadsTheThreeTablesAndReadTablesRefreshesThem()
        {
            // The trailing 1 is what makes the Confirmed check below come out true.
            Server.AddSystem("S1", new[] { "C", "B", "H", "M", "V", "A" }, 1);
            Server.Execute("INSERT INTO Users VALUES (@p0, @p1, @p2, @p3, @p4)", "S1", "Ann", "Acme", "ann@mail.example", "555");
            Server.Execute("INSERT INTO Software VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6)", "S1", "SW1", "Mapper", 5, 1, "DEMO", new DateTime(2026, 1, 2));

            RegistrationTables.Instance.Initialize();

            // Each wrapper is built from keys alone and reads from the tables Initialize loaded;
            // Software needs both the system ID and the software ID.
            Assert.Equal("Name of S1", new RegistrationTableEntries.System("S1").SystemName);
            Assert.True(new RegistrationTableEntries.System("S1").Confirmed);
            Assert.Equal("Acme", new User("S1").UserCompany);
            Assert.Equal(new DateTime(2026, 1, 2), new Software("S1", "SW1").SoftwareFirstRunDate);

            // This changes the server row behind the loaded tables, and ReadTables brings the new
            // value in. Assert.Single also shows that the refresh added no second user row.
            Server.Execute("UPDATE Users SET User_Name = @p0", "Bea");
            RegistrationTables.Instance.ReadTables();

            Assert.Equal("Bea", Assert.Single(GetUsers()).UserName);
        }

        [Fact]
        public void AddedRowsAreStoredChangedAndRemovedOnTheServer()
        {
            RegistrationTables.Instance.Initialize();
            User NewUser = new User("ID1");
            NewUser.Add();
            NewUser.UserName = "Ann";
            // GetUsersSystem gives a System wrapper for the same ID, and that wrapper still needs
            // its own Add.
            RegistrationTableEntries.System NewSystem = NewUser.GetUsersSystem();
            NewSystem.Add();
            NewSystem.SystemName = "Desk";
            Software NewSoftware = new Software("ID1", "SW1");
            NewSoftware.Add();
            NewSoftware.SoftwareName = "Mapper";
            NewSoftware.SoftwareTrialCount = 5;
            // Each table is written on its own here, while the later steps use WriteTables for all
            // three.
            RegistrationTables.Instance.WriteTable(RegistrationTables.Instance.Users);
            RegistrationTables.Instance.WriteTable(RegistrationTables.Instance.Systems);
            RegistrationTables.Instance.WriteTable(RegistrationTables.Instance.Software);

            Reopen();
            // Only the name is changed after reopening; the asserts below show that the trial
            // count and the user and system links survive this write.
            new Software("ID1", "SW1").SoftwareName = "Mapper 2";
            RegistrationTables.Instance.WriteTables();
            Reopen();

            Software Stored = Assert.Single(new RegistrationTableEntries.System("ID1").GetSystemSoftware());
            Assert.Equal("Mapper 2", Stored.SoftwareName);
            Assert.Equal(5UL, Stored.SoftwareTrialCount);
            Assert.Equal("Ann", Stored.GetSoftwareUsers().UserName);
            Assert.Equal("Desk", Stored.GetSoftwareSystem().SystemName);

            // All three rows are removed and written back. COUNT(*) comes back as long values, so
            // the expected counts are written as 0L.
            Stored.Remove();
            new User("ID1").Remove();
            new RegistrationTableEntries.System("ID1").Remove();
            RegistrationTables.Instance.WriteTables();

            Assert.Equal(new object[] { 0L, 0L, 0L }, Server.Row("SELECT (SELECT COUNT(*) FROM Systems), (SELECT COUNT(*) FROM Users), (SELECT COUNT(*) FROM Software)"));
        }

        [Fact]
        public void GetEntriesSkipDeletedRows()
        {
            foreach (string ID in new[] { "A", "B" })
            {
                Server.AddSystem(ID, new[] { ID, ID, ID, ID, ID, ID });
                Server.Execute("INSERT INTO Users (User_ID) VALUES (@p0)", ID);
                Server.Execute("INSERT INTO Software (System_ID, Software_ID) VALUES (@p0, @p1)", ID, "SW");
            }
            RegistrationTables.Instance.Initialize();

            // No write follows, so this checks the loaded tables only: the Get methods must
            // already leave out the rows that Remove took away.
            new User("A").Remove();
            new RegistrationTableEntries.System("A").Remove();
            new Software("A", "SW").Remove();

            Assert.Equal("B", Assert.Single(GetUsers()).UserID);
            Assert.Equal("B", Assert.Single(GetSystems()).SystemID);
            Assert.Equal("B", Assert.Single(GetSoftware()).SystemID);
        }

        [Fact]
        public void SoftwareStateFollowsStoredStateAndTrials()
        {
            // The seeded row has trial count 5, trials run 4 and state DEMO, so it reads as Demo.
            // Raising trials run to 5 reaches the count, and the state then reads Expired.
            Server.Execute("INSERT INTO Software VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6)", "S1", "SW1", "Mapper", 5, 4, "DEMO", DateTime.Today);
            RegistrationTables.Instance.Initialize();
            Software Mapper = new Software("S1", "SW1");

            Assert.Equal(Status.Demo, Mapper.SoftwareState);
            Mapper.SoftwareTrialsRun = 5;
            Assert.Equal(Status.Expired, Mapper.SoftwareState);
            Mapper.SoftwareState = Status.Registered;
            Assert.Equal(Status.Registered, Mapper.SoftwareState);
            Mapper.SoftwareState = Status.DeRegistered;
            Assert.Equal(Status.DeRegistered, Mapper.SoftwareState);
            // A stored text that the code does not recognise reads back as Indeterminate.
            Mapper.DataRow.SetField("Software_State", "LAPSED");
            Assert.Equal(Status.Indeterminate, Mapper.SoftwareState);
            // Setting Expired stores the text DEMO, so Expired is never stored; it is derived from
            // the trial numbers.
            Mapper.SoftwareState = Status.Expired;
            Assert.Equal("DEMO", Mapper.DataRow.Field<string>("Software_State"));
        }
    }
}
