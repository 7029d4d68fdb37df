/*
 * Wraps the rows of the registration tables for users, systems and software in small entry objects
 * keyed by ID strings, so callers read and write columns through properties instead of touching
 * DataRow objects. Each entry holds only its key; every property access looks the row up again in
 * the shared RegistrationTables.Instance tables, so entries see later table changes. Reads mostly
 * yield default values when Methods.IsOnline is false or no row matches, while the System entry
 * falls back to application settings. User and System entries share the same ID value, which is
 * how a user is linked to its system and that system's software.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Tools;
using WelriRa.Properties;

namespace WelriRa
{
    public static class RegistrationTableEntries

    
    {

        /// <summary>
        /// The returned queries are deferred, so they run against the table's state at enumeration
        /// time. Deleted rows are filtered out before Field is read, because reading a field of a
        /// deleted row throws DeletedRowInaccessibleException.
        /// </summary>
        public static IEnumerable<User> GetUsers()
        {
            return RegistrationTables.Instance.Users
                .AsEnumerable()
                .Where(Row => Row.RowState != DataRowState.Deleted)
                .Select(Row => new User(Row.Field<string>("User_ID")));
        }
        public static IEnumerable<System> GetSystems()
        {
            return RegistrationTables.Instance.Systems
                 .AsEnumerable()
                 .Where(Row => Row.RowState != DataRowState.Deleted)
                 .Select(Row => new System(Row.Field<string>("System_ID")));
        }
        /// <summary>
        /// Software rows have a two-part key, so each entry carries both the System_ID and the
        /// Software_ID of its row.
        /// </summary>
        public static IEnumerable<Software> GetSoftware()
        {
            return RegistrationTables.Instance.Software
                .AsEnumerable()
                .Where(Row => Row.RowState != DataRowState.Deleted)
                .Select(Row => new Software(Row.Field<string>("System_ID"), Row.Field<string>("Software_ID")));
        }

        /// <summary>
        /// Returns getField from the first row whose whereField equals equalsVal. Offline, and
        /// whenever the lookup or conversion throws (for example First finding no match), it yields
        /// default(T): null for strings, 0 for numbers.
        /// </summary>
        private static T Get<T>(DataTable table, string whereField, string equalsVal, string getField)
        {
            if (Methods.IsOnline)
            {
                try
                {
                    return table.AsEnumerable().First(row => row.Field<string>(whereField) == equalsVal).Field<T>(getField);
                }
                catch
                {
                    return default(T);
                }
            }
            else return default(T);
        }
        /// <summary>
        /// Unlike Get, no exception is caught here: the matching row must already exist, or First
        /// throws. Offline the call does nothing.
        /// </summary>
        private static void Set<T>(DataTable table, string whereField, string equalsVal, string setField, T setVal)
        {
            if (Methods.IsOnline)
                table.AsEnumerable().First(row => row.Field<string>(whereField) == equalsVal).SetField(setField, setVal);
        }



        public class User
        {
            public User(string ID)
            {
                UserID = ID;
            }
            public string UserID { get; private set; }
            public string UserName { get => Get("User_Name"); set => Set("User_Name", value); }
            public string UserCompany { get => Get("User_Company"); set => Set("User_Company", value); }
            public string UserEmail { get => Get("User_Email"); set => Set("User_Email", value); }
            public string UserPhone { get => Get("User_Phone"); set => Set("User_Phone", value); }

            /// <summary>
            /// Counts matches rather than stopping at the first one. Reading User_ID from a deleted
            /// row throws, and that case is reported as false.
            /// </summary>
            public bool Exists
            {
                get
                {
                    try
                    {
                        return RegistrationTables.Instance.Users != null && RegistrationTables.Instance.Users.AsEnumerable().Count(row => row.Field<string>("User_ID").Equals(UserID)) > 0;
                    }
                    catch (DeletedRowInaccessibleException)
                    {
                        return false;
                    }
                }
            }
            /// <summary>
            /// Returns the existing row for UserID or, when none exists, a new detached row from
            /// NewRow with User_ID filled in. The new row only joins the table through Add.
            /// </summary>
            public DataRow DataRow
            {
                get
                {
                    try
                    {
                        DataRow res = RegistrationTables.Instance.Users.AsEnumerable().FirstOrDefault(Row => Row.Field<string>("User_ID").Equals(UserID))
                            ?? RegistrationTables.Instance.Users.NewRow();
                        if (!Exists) res.SetField("User_ID", UserID);
                        return res;
                    }
                    catch (DeletedRowInaccessibleException)
                    {
                        return null;
                    }
                }
            }
            /// <summary>
            /// A user's system is the System entry whose ID equals this user's ID.
            /// </summary>
            public System GetUsersSystem()
            {
                return new System(UserID);
            }
            public IEnumerable<Software> GetUserSoftware()
            {
                return GetUsersSystem().GetSystemSoftware();
            }
            /// <summary>
            /// Meant for entries not yet in the table; DataRow then supplies the new detached row
            /// to attach.
            /// </summary>
            public void Add()
            {
                RegistrationTables.Instance.Users.Rows.Add(DataRow);
            }
            public void Remove()
            {
                DataRow.Delete();
            }
            public override string ToString()
            {
                return UserName;
            }

            /// <summary>
            /// Returns the marker text "USER TABLE EMPTY" when the table is null, and otherwise
            /// defers to the shared lookup, which can also return null.
            /// </summary>
            private string Get(string fromField)
            {
                return RegistrationTables.Instance.Users == null ? "USER TABLE EMPTY" : RegistrationTableEntries.Get<string>(RegistrationTables.Instance.Users, "User_ID", UserID, fromField);
            }
            private void Set(string toField, string value)
            {
                if (RegistrationTables.Instance.Users == null) return;
                RegistrationTableEntries.Set(RegistrationTables.Instance.Users, "User_ID", UserID, toField, value);
            }
        }
        public class System
        {
            public System(string ID)
            {
                SystemID = ID;
            }
            public string SystemID { get; private set; }
            /// <summary>
            /// Stored as a byte column: 1 reads as true and any other value, such as 0 or 2, as
            /// false.
            /// </summary>
            public bool Confirmed
            {
                get => Get<byte>("Confirmed") == 1;
                set => Set("Confirmed", value ? (byte)1 : (byte)0);
            }
            /// <summary>
            /// The nested class named System hides the System namespace, so the machine name has to
            /// be reached through global::System. When offline, the stored name is ignored.
            /// </summary>
            public string SystemName { get => Methods.IsOnline ? Get<string>("System_Name") : global::System.Environment.MachineName; set => Set("System_Name", value); }
            public string SystemCPU { get => Get<string>("CPU_ID"); set => Set("CPU_ID", value); }
            public string SystemBIOS { get => Get<string>("BIOS_ID"); set => Set("BIOS_ID", value); }
            public string SystemHDD { get => Get<string>("HDD_ID"); set => Set("HDD_ID", value); }
            public string SystemMOBO { get => Get<string>("MOBO_ID"); set => Set("MOBO_ID", value); }
            public string SystemVGA { get => Get<string>("VGA_ID"); set => Set("VGA_ID", value); }
            public string SystemMAC { get => Get<string>("MAC_ID"); set => Set("MAC_ID", value); }
            public bool Exists => RegistrationTables.Instance.Systems != null && RegistrationTables.Instance.Systems.AsEnumerable().Count(row => row.Field<string>("System_ID").Equals(SystemID)) > 0;

            public DataRow DataRow
            {
                get
                {
                    DataRow res = RegistrationTables.Instance.Systems.AsEnumerable().FirstOrDefault(Row => Row.Field<string>("System_ID").Equals(SystemID))
                        ?? RegistrationTables.Instance.Systems.NewRow();
                    if (!Exists) res.SetField("System_ID", SystemID);
                    return res;
                }
            }

            public User GetSystemsUser()
            {
                return new User(SystemID);
            }
            /// <summary>
            /// Results are ordered by SoftwareName, which does a separate lookup for each entry
            /// while sorting.
            /// </summary>
            public IEnumerable<Software> GetSystemSoftware()
            {
                return RegistrationTables.Instance.Software
                    .AsEnumerable()
                    .Where(Row => Row.RowState != DataRowState.Deleted && Row.Field<string>("System_ID").Equals(SystemID))
                    .Select(Row => new Software(SystemID, Row.Field<string>("Software_ID")))
                    .OrderBy(Software => Software.SoftwareName);
            }
            public void Add()
            {
                RegistrationTables.Instance.Systems.Rows.Add(DataRow);
            }
            public void Remove()
            {
                DataRow.Delete();
            }
            public override string ToString()
            {
                return SystemName;
            }
            /// <summary>
            /// Online with a loaded table, reads the column. Otherwise it reads the application
            /// setting of the same name and casts it to T, so such a setting must exist and hold a
            /// value of that type.
            /// </summary>
            private T Get<T>(string fromField)
            {

                return Methods.IsOnline && RegistrationTables.Instance.Systems != null
                    ? RegistrationTableEntries.Get<T>(RegistrationTables.Instance.Systems, "System_ID", SystemID, fromField)
                    : (T)Settings.Default[fromField];
            }
            /// <summary>
            /// The fallback choice differs from Get: writes go to settings only when the table is
            /// null, not when offline, and settings are not saved here.
            /// </summary>
            private void Set<T>(string toField, T value)
            {
                if (RegistrationTables.Instance.Systems == null) Settings.Default[toField] = value;
                else RegistrationTableEntries.Set(RegistrationTables.Instance.Systems, "System_ID", SystemID, toField, value);
            }
        }
        public class Software
        {
            public Software(string SysID, string SwID)
            {
                SystemID = SysID;
                SoftwareID = SwID;
            }
            public string SystemID { get; private set; }
            public string SoftwareID { get; private set; }
            public string SoftwareName { get => Get<string>("Software_Name"); set => Set("Software_Name", value); }
            public ulong SoftwareTrialCount { get => Get<ulong>("Software_Trials"); set => Set("Software_Trials", value); }
            /// <summary>
            /// Offline, reads give 0 and writes are dropped. Together with a zero trial count, this
            /// keeps the DEMO comparison from running on stale values.
            /// </summary>
            public ulong SoftwareTrialsRun
            {
                get => Methods.IsOnline ? Get<ulong>("Software_Trials_Run") : 0;
                set { if (Methods.IsOnline) Set("Software_Trials_Run", value); }
            }
            /// <summary>
            /// Expired is never stored; it is derived from a DEMO row. For example, 5 trials with 5
            /// run gives Expired, and 5 with 3 run gives Demo. Offline, Get returns null, so the
            /// state reads as Indeterminate.
            /// </summary>
            public Status SoftwareState
            {
                get => Get<string>("Software_State") switch
                {
                    "DEREGISTERED" => Status.DeRegistered,
                    "DEMO" => SoftwareTrialCount <= SoftwareTrialsRun ? Status.Expired : Status.Demo,
                    "REGISTERED" => Status.Registered,
                    _ => Status.Indeterminate,
                };
                set
                {
                    // Expired is stored as DEMO because expiry comes from the trial counts.
                    // Indeterminate and any other value leave the column unchanged.
                    switch (value)
                    {
                        case Status.Expired:
                        case Status.Demo: Set("Software_State", "DEMO"); break;
                        case Status.Registered: Set("Software_State", "REGISTERED"); break;
                        case Status.DeRegistered: Set("Software_State", "DEREGISTERED"); break;
                    }
                }
            }
            public DateTime SoftwareFirstRunDate { get => Get<DateTime>("First_Run_Date"); set => Set("First_Run_Date", value); }

            public bool Exists => RegistrationTables.Instance.Software != null && RegistrationTables.Instance.Software.AsEnumerable().Count(
                row => row.Field<string>("System_ID").Equals(SystemID) && row.Field<string>("Software_ID").Equals(SoftwareID)) > 0;
            /// <summary>
            /// Returns null when offline. Otherwise it returns the row matching both keys or a new
            /// detached row with both keys set, ready for Add.
            /// </summary>
            public DataRow DataRow
            {
                get
                {
                    if (!Methods.IsOnline) return null;
                    DataRow res = RegistrationTables.Instance.Software.AsEnumerable().FirstOrDefault(Row => Row.Field<string>("System_ID").Equals(SystemID) && Row.Field<string>("Software_ID").Equals(SoftwareID))
                        ?? RegistrationTables.Instance.Software.NewRow();
                    if (!Exists)
                    {
                        res.SetField("System_ID", SystemID);
                        res.SetField("Software_ID", SoftwareID);
                    }

                    return res;
                }
            }

            public System GetSoftwareSystem()
            {
                return new System(SystemID);
            }
            /// <summary>
            /// Goes through the system, because the user shares the system's ID.
            /// </summary>
            public User GetSoftwareUsers()
            {
                return GetSoftwareSystem().GetSystemsUser();
            }

            public void Add()
            {
                RegistrationTables.Instance.Software.Rows.Add(DataRow);
            }
            public void Remove()
            {
                DataRow.Delete();
            }
            public override string ToString()
            {
                return SoftwareName;
            }

            /// <summary>
            /// Repeats the shared lookup, but matches on both key columns. Any failure, including
            /// no matching row, yields default(T).
            /// </summary>
            private T Get<T>(string fromField)
            {
                if (!Methods.IsOnline) return default(T);
                try
                {
                    return RegistrationTables.Instance.Software.AsEnumerable().First(row => row.Field<string>("System_ID") == SystemID && row.Field<string>("Software_ID") == SoftwareID).Field<T>(fromField);
                }
                catch
                {
                    return default(T);
                }
            }
            /// <summary>
            /// Offline writes are ignored. Online, the row must already exist, or First throws.
            /// </summary>
            private void Set<T>(string toField, T value)
            {
                if (Methods.IsOnline) RegistrationTables.Instance.Software.AsEnumerable().First(row => row.Field<string>("System_ID") == SystemID && row.Field<string>("Software_ID") == SoftwareID).SetField(toField, value);
            }

        }

    }

}
