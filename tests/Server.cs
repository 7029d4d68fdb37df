using System;
using System.IO;
using System.Linq;
using MySqlConnector;

namespace Tests
{
    /// <summary>
    /// Direct access to the registration server that RegistrationServer.txt names, to set up and
    /// check rows behind the library's back. Values go in as @p0, @p1, ...
    /// </summary>
    static class Server
    {
        static readonly string ConnectionString = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "RegistrationServer.txt")).Trim();

        public static void Reset() => Execute("DELETE FROM Software; DELETE FROM Users; DELETE FROM Systems");

        public static void Execute(string Sql, params object[] Values) => Run(Sql, Values, Command => Command.ExecuteNonQuery());

        /// <summary>
        /// The first row's values, or null when there is none.
        /// </summary>
        public static object[] Row(string Sql, params object[] Values) => Run(Sql, Values, Command =>
        {
            using MySqlDataReader Reader = Command.ExecuteReader();
            if (!Reader.Read()) return null;
            object[] Row = new object[Reader.FieldCount];
            Reader.GetValues(Row);
            return Row;
        });

        public static void AddSystem(string ID, string[] Print, byte Confirmed = 0) =>
            Execute("INSERT INTO Systems VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8)", new object[] { ID, "Name of " + ID, Confirmed }.Concat(Print).ToArray());

        static T Run<T>(string Sql, object[] Values, Func<MySqlCommand, T> Use)
        {
            using MySqlConnection Connection = new MySqlConnection(ConnectionString);
            Connection.Open();
            using MySqlCommand Command = new MySqlCommand(Sql, Connection);
            for (int i = 0; i < Values.Length; i++) Command.Parameters.AddWithValue("@p" + i, Values[i]);
            return Use(Command);
        }
    }
}
