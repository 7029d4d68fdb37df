using System;
using System.Data;
using System.IO;
using MySqlConnector;

namespace Coms
{
    /// <summary>
    /// Holds tables of a MySQL or MariaDB database in a DataSet, each under its table name, and
    /// reads them from and writes them back to the server.
    /// </summary>
    public class SQL : IDisposable
    {
        string ConnectionString;
        readonly DataSet Data = new DataSet();

        public DataTableCollection Tables => Data.Tables;

        /// <summary>
        /// A relative file name is looked for beside the program's assemblies.
        /// </summary>
        public void ReadConnectionFile(string FileName)
        {
            ConnectionString = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, FileName)).Trim();
        }

        public void ReadTables(params string[] Names)
        {
            foreach (string Name in Names)
                Read(Tables.Contains(Name) ? Tables[Name] : Tables.Add(Name));
        }

        public void Read()
        {
            foreach (DataTable Table in Tables) Read(Table);
        }

        /// <summary>
        /// Replaces the table's rows, and any change not yet written, with the server's rows.
        /// </summary>
        public void Read(DataTable Table)
        {
            using MySqlDataAdapter Adapter = GetAdapter(Table);
            Table.Clear();
            Adapter.Fill(Table);
        }

        public void Write()
        {
            foreach (DataTable Table in Tables) Write(Table);
        }

        /// <summary>
        /// Stores the added, changed and deleted rows, matched on the server by primary key.
        /// </summary>
        public void Write(DataTable Table)
        {
            using MySqlDataAdapter Adapter = GetAdapter(Table);
            using MySqlCommandBuilder Builder = new MySqlCommandBuilder(Adapter) { ConflictOption = ConflictOption.OverwriteChanges };
            Adapter.Update(Table);
        }

        MySqlDataAdapter GetAdapter(DataTable Table)
        {
            return new MySqlDataAdapter("SELECT * FROM `" + Table.TableName + "`", ConnectionString);
        }

        public void Dispose()
        {
            Data.Dispose();
        }
    }
}
