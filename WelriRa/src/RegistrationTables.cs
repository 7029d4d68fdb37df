/*
 * Holds one shared set of registration tables (Systems, Users, Software) loaded through a Coms.SQL
 * object, and passes read and write calls straight through to it. Initialize must run first, and
 * only while Methods.IsOnline is true. Until then SQLTool is null, so every table property and
 * every read or write call fails. Dispose tears down the tables and the SQL object and clears the
 * shared instance. The next Instance access then builds a fresh object that needs Initialize
 * again.
 */
using System;
using System.Data;
using System.Linq;
using Tools;

namespace WelriRa
{
    public class RegistrationTables : IDisposable
    {
        /// <summary>
        /// Created lazily by Instance and reset to null by Dispose.
        /// </summary>
        private static RegistrationTables _Instance;
        private Coms.SQL SQLTool;

        public static RegistrationTables Instance
        {
            get
            {
                return _Instance ?? (_Instance = new RegistrationTables());
            }
        }

        /// <summary>
        /// Private, so Instance is the only way to get an object.
        /// </summary>
        RegistrationTables()
        {

        }

        private DataTableCollection Tables
        {
            get
            {
                return SQLTool.Tables;
            }
        }
        /// <summary>
        /// Goes through Instance rather than this object, so every property reads the shared SQL
        /// tables by name.
        /// </summary>
        public DataTable Systems
        {
            get
            {
                return Instance.Tables["Systems"];
            }
        }
        public DataTable Users
        {
            get
            {
                return Instance.Tables["Users"];
            }
        }
        public DataTable Software
        {
            get
            {
                return Instance.Tables["Software"];
            }
        }

        /// <summary>
        /// Throws before creating anything when offline, so SQLTool keeps its previous value, which
        /// is null on a fresh instance.
        /// </summary>
        public void Initialize()
        {
            if(!Methods.IsOnline)
            {
                throw new Exception("Couldn't initialize registration tables : System offline.");
            }

            SQLTool = new Coms.SQL();
            // Connection settings come from RegistrationServer.txt. The three table names loaded
            // next must match the names the table properties index by.
            SQLTool.ReadConnectionFile("RegistrationServer.txt");
            SQLTool.ReadTables("Systems", "Users", "Software");
        }
        public void ReadTables()
        {
            SQLTool.Read();
        }
        public void ReadTable(DataTable Table)
        {
            SQLTool.Read(Table);
        }
        public void WriteTables()
        {
            SQLTool.Write();
        }
        public void WriteTable(DataTable Table)
        {
            SQLTool.Write(Table);
        }

        private void ApplyConstraints()
        {

            // Software rows are keyed by the pair of System_ID and Software_ID, so one software ID
            // may repeat across different systems.
            Software.Constraints.Add("PrimaryKey", new DataColumn[]
                                                            { Software.Columns["System_ID"],
                                                              Software.Columns["Software_ID"] },
                                                        true);

            Systems.Constraints.Add("PrimaryKey", Systems.Columns["System_ID"], true);
            Users.Constraints.Add("PrimaryKey", Users.Columns["User_ID"], true);

            // Deleting a system, or changing its System_ID, cascades to its Software rows.
            Software.Constraints.Add(new ForeignKeyConstraint("ForeignKey_System_ID", Systems.Columns["System_ID"], Software.Columns["System_ID"])
            { DeleteRule = Rule.Cascade, UpdateRule = Rule.Cascade });

            // The four user fields must be unique as a combination, and the false argument means
            // this constraint is not a primary key.
            Users.Constraints.Add(new UniqueConstraint("UniqueConstraint_User_Data", new DataColumn[]
                                                                                                { Users.Columns["User_Name"],
                                                                                                  Users.Columns["User_Company"],
                                                                                                  Users.Columns["User_Email"],
                                                                                                  Users.Columns["User_Phone"] },
                                                                                                false));
        }

        public void Dispose()
        {
            // Disposes each loaded table, then the SQL object, and clears both references.
            Instance.Tables.Cast<DataTable>()
                .ToList()
                .ForEach(DT =>
                {
                    DT.Dispose();
                });

            Instance.SQLTool.Dispose();
            Instance.SQLTool = null;
            // Clearing the static field makes the next Instance access build a new, uninitialized
            // object.
            _Instance = null;
            GC.WaitForFullGCComplete();
        }
    }
}
