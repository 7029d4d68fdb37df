/*
 * Identifies the running machine in the registration database and keeps a local copy of its
 * hardware fingerprint in application settings. Initialize resolves the System record first, then
 * its User record, then runs Update. That order matters because GetThisSystemsUser reads
 * System.SystemID. The fingerprint is six strings from IdLib.SystemID, matched by position to
 * ColumnNames and to the CPU, BIOS, HDD, MOBO, VGA and MAC settings. Online, changed entries are
 * written to the Systems table and the server's Confirmed value is copied into settings. Offline,
 * only the local settings change.
 */
using System;
using System.Data;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using Tools;

using SystemProperties =    WelriRa.Properties.Settings;

namespace WelriRa
{

    public class SystemLib
    {

        /// <summary>
        /// Set by Initialize and null until then.
        /// </summary>
        public RegistrationTableEntries.System System { get; private set; }
        /// <summary>
        /// Stays null when offline.
        /// </summary>
        public RegistrationTableEntries.User SystemUser { get; private set; }

        private static SystemLib _Instance;

        public static SystemLib Instance
        {
            get
            {
                return _Instance ?? (_Instance = new SystemLib());
            }
        }

        SystemLib()
        {

        }

        public void Initialize()
        {
            System = GetThisSystem();
            SystemUser = GetThisSystemsUser();

            Update();
        }

        /// <summary>
        /// Copies fingerprint entry Index into the matching settings field by running the
        /// assignment on a task and waiting for it. An index outside 0 to 5 does nothing. No Save
        /// happens here, so the change persists only when a later Save runs.
        /// </summary>
        Action<int> UpdateLocalPrint = (int Index) =>
                               {
                                  Task T = null;

                                  switch (Index)
                                  {
                                      case 0:
                                          T = Task.Run(() => SystemProperties.Default.CPU_ID = IdLib.SystemID[Index] );
                                          break;
                                      case 1:
                                          T = Task.Run(() => SystemProperties.Default.BIOS_ID = IdLib.SystemID[Index]);
                                          break;
                                      case 2:
                                          T = Task.Run(() => SystemProperties.Default.HDD_ID = IdLib.SystemID[Index]);
                                          break;
                                      case 3:
                                          T = Task.Run(() => SystemProperties.Default.MOBO_ID = IdLib.SystemID[Index]);
                                          break;
                                      case 4:
                                          T = Task.Run(() => SystemProperties.Default.VGA_ID = IdLib.SystemID[Index]);
                                          break;
                                      case 5:
                                          T = Task.Run(() => SystemProperties.Default.MAC_ID = IdLib.SystemID[Index]);
                                          break;
                                  }

                                  if(T != null)
                                    T.Wait();
                              };

        /// <summary>
        /// Snapshot of the six stored settings, built on the first read of LocalPrint. Later
        /// UpdateLocalPrint calls don't refresh it.
        /// </summary>
        private string[] _LocalPrint;

        private string[] _ColumnNames = new string[] { "CPU_ID", "BIOS_ID", "HDD_ID", "MOBO_ID", "VGA_ID", "MAC_ID" };

        /// <summary>
        /// True only when the stored value is exactly 1.
        /// </summary>
        public bool Confirmed
        {
            get
            {
                return SystemProperties.Default.Confirmed == 1;
            }
        }

        string[] ColumnNames
        {
            get
            {
                return _ColumnNames;
            }
        }

        private string[] LocalPrint
        {
            get
            {
                // When DoUpgrade is set, settings are carried over once from the previous stored
                // version, and the flag is then cleared so this doesn't repeat.
                if(SystemProperties.Default.DoUpgrade)
                {
                    SystemProperties.Default.Upgrade();
                    SystemProperties.Default.DoUpgrade = false;
                }

                return _LocalPrint ?? (_LocalPrint =
                                       new string[] { SystemProperties.Default.CPU_ID,
                                            SystemProperties.Default.BIOS_ID,
                                            SystemProperties.Default.HDD_ID,
                                            SystemProperties.Default.MOBO_ID,
                                            SystemProperties.Default.VGA_ID,
                                            SystemProperties.Default.MAC_ID } );
            }
        }

        private void Update()
        {
            if (!Methods.IsOnline)
            {
                UpdateOffline();
                return;
            }

            // First throws if no row has the stored System_ID, so GetThisSystem must already have
            // registered or recovered it.
            var Row = RegistrationTables.Instance.Systems
                .AsEnumerable()
                .First(x => x.Field<string>("System_ID").Equals(SystemProperties.Default.System_ID));

            for (var i = 0; i < IdLib.SystemID.Length; i++)
            {
                // Only columns that differ are written, to both the row and settings. For example,
                // if only the MAC changed, i is 5 and only MAC_ID is updated.
                if (!Row.Field<string>(ColumnNames[i]).Equals(IdLib.SystemID[i]))
                {
                    Row.SetField(ColumnNames[i], IdLib.SystemID[i]);
                    UpdateLocalPrint(i);
                }
                
            }
               
            // The whole Systems table is written, even when nothing changed.
            RegistrationTables.Instance.WriteTable(RegistrationTables.Instance.Systems);

            // Read as a byte, so the Confirmed column must hold that type.
            SystemProperties.Default.Confirmed = Row.Field<byte>("Confirmed");
            SystemProperties.Default.Save();
        }

        void UpdateOffline()
        {
            for (var i = 0; i < IdLib.SystemID.Length; i++)
            {
                // An empty entry is filled in both settings and the snapshot, so the comparison
                // below then finds them equal.
                if (string.IsNullOrEmpty(LocalPrint[ i ]))
                {
                    UpdateLocalPrint(i);
                    LocalPrint[i] = IdLib.SystemID[i];
                }

                // A mismatch updates settings but not the snapshot.
                if (!LocalPrint[i].Equals(IdLib.SystemID[i]))
                {
                    UpdateLocalPrint(i);
                }

            }
        }

        private RegistrationTableEntries.System GetThisSystem()
        {
            RegistrationTableEntries.System Out;

            // Seeds empty settings entries from the current fingerprint before any lookup.
            for (var i = 0; i < LocalPrint.Length; i++)
            {
                if (string.IsNullOrEmpty(LocalPrint[i]))
                {
                    UpdateLocalPrint(i);
                }
            }

            // Online with no stored ID, the server is searched for a row matching this hardware,
            // and a fresh GUID is used if none is found.
            if (Methods.IsOnline && string.IsNullOrEmpty(SystemProperties.Default.System_ID))
            {
                Out = new RegistrationTableEntries.System(CheckForLostSystemID(5, RegistrationTables.Instance.Systems.AsEnumerable()));

                // No matching row exists, so the new ID is saved and a new row is written with the
                // machine name, the Confirmed flag and the fingerprint.
                if (!Out.Exists)
                {
                    SystemProperties.Default.System_ID = Out.SystemID;
                    SystemProperties.Default.Save();

                    Out.Add();
                    Out.SystemName = Environment.MachineName;
                    Out.Confirmed = SystemProperties.Default.Confirmed == 1;

                    for (var i = 0; i < IdLib.SystemID.Length; i++)
                    {
                        Out.DataRow.SetField(ColumnNames[i], IdLib.SystemID[i]);
                    }

                    RegistrationTables.Instance.WriteTable( RegistrationTables.Instance.Systems );
                }

                else
                {
                    // Stores the recovered ID and runs again, which now takes the else branch with
                    // that ID.
                    SystemProperties.Default.System_ID = Out.SystemID;
                    return GetThisSystem();
                }
            }

            else
            {
                var ID = SystemProperties.Default.System_ID;
                // Offline with no stored ID, a GUID is made for this call and not saved.
                ID = string.IsNullOrEmpty(ID) ? Guid.NewGuid().ToString() : ID;

                Out = new RegistrationTableEntries.System(ID);

                // An ID the server doesn't know is cleared and the method retries. The retry goes
                // through the recovery search above.
                if (Methods.IsOnline && !Out.Exists)
                {
                    SystemProperties.Default.System_ID = null;
                    return GetThisSystem();
                }
            }

            return Out;
        }

        /// <summary>
        /// Narrows Rows one fingerprint column at a time, from Index down to 0. A column keeps only
        /// its matching rows, or is skipped when none match. The search stops once a single
        /// remaining row matches on any column and returns its System_ID. Otherwise the walk ends
        /// with a new GUID. Example: starting at 5, two rows share the MAC, so Rows becomes those
        /// two, and column 4 (VGA) then leaves one row.
        /// </summary>
        private string CheckForLostSystemID(int Index, IEnumerable<DataRow> Rows)
        {
            Console.WriteLine("CheckForLostSystem : {0}", Index );

            // One matching column is enough; the others need not match.
            if (Rows.Count() == 1 && ColumnNames.Where((Name, i) => Rows.First().Field<string>(Name) == IdLib.SystemID[i]).Any())
            { 
                return Rows.First().Field<string>("System_ID");
            }

            if (Index < 0)
            {
                return Guid.NewGuid().ToString();
            }

            else if(Rows.Count( Row => Row.Field<string>(ColumnNames[Index]) == IdLib.SystemID[Index]) == 0)
            {
                return CheckForLostSystemID(Index - 1, Rows);
            }
            else
            {
                return CheckForLostSystemID(Index - 1, Rows.Where(Row => Row.Field<string>(ColumnNames[Index]) == IdLib.SystemID[Index]) );
            }
        }

        private RegistrationTableEntries.User GetThisSystemsUser()
        {
            if (!Methods.IsOnline)
            {
                return null;
            }

            // Looks up the user by the system's ID. When missing, a placeholder with NONE in every
            // field is added and the Users table is written.
            var User = new RegistrationTableEntries.User(System.SystemID);

            if (!User.Exists)
            {
                User.Add();

                User.UserCompany = "NONE";
                User.UserEmail = "NONE";
                User.UserName = "NONE";
                User.UserPhone = "NONE";

                RegistrationTables.Instance.WriteTable(RegistrationTables.Instance.Users);
            }

            return User;
        }
    }
}
