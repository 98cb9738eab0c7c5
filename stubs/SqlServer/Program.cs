// Stand-in for SQL Server (not the real server): listens on 127.0.0.1, speaks the part of TDS 7.x
// that the program's SqlClient uses, and runs each statement on SQLite after turning its T-SQL
// into SQLite's dialect. Settings come from settings.json beside it; --port, --data and --schema
// override them.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using System.Threading;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn
{
    public class Settings
    {
        public int Port = 14330;
        public string User = "sa";
        public string Password = "";
        public string Database = "TeacherRecords";
        public string DataDir = "data";
        public string Schema = "db/schema.sql";
        public string DbPath => Path.Combine(DataDir, Database + ".db");
    }

    public static class Program
    {
        public static void Main(string[] args)
        {
            System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);
            Settings settings = Load(args);
            Directory.CreateDirectory(settings.DataDir);
            if (!File.Exists(settings.DbPath))
            {
                CreateDatabase(settings);
            }
            // Connections are accepted on the loopback address only, by default on port 14330,
            // whereas SQL Server listens on the interfaces and port (1433 by default) it is
            // configured for.
            TcpListener listener = new TcpListener(IPAddress.Loopback, settings.Port);
            listener.Start();
            Console.WriteLine("SQL Server stand-in listening on 127.0.0.1:" + settings.Port);
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                Thread thread = new Thread(() => new TdsSession(client, settings).Run());
                thread.IsBackground = true;
                thread.Start();
            }
        }

        private static Settings Load(string[] args)
        {
            Settings settings = new Settings();
            string file = Path.Combine(AppContext.BaseDirectory, "settings.json");
            if (File.Exists(file))
            {
                using JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file));
                JsonElement root = doc.RootElement;
                if (root.TryGetProperty("port", out JsonElement p)) settings.Port = p.GetInt32();
                if (root.TryGetProperty("user", out JsonElement u)) settings.User = u.GetString();
                if (root.TryGetProperty("password", out JsonElement w)) settings.Password = w.GetString();
                if (root.TryGetProperty("database", out JsonElement d)) settings.Database = d.GetString();
            }
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--port": settings.Port = int.Parse(args[i + 1]); break;
                    case "--data": settings.DataDir = args[i + 1]; break;
                    case "--schema": settings.Schema = args[i + 1]; break;
                }
            }
            return settings;
        }

        /// <summary>Creates the database file from the SQL Server schema (batches split on GO).</summary>
        private static void CreateDatabase(Settings settings)
        {
            string temp = settings.DbPath + ".new";
            File.Delete(temp);
            using (SqliteConnection connection = new SqliteConnection("Data Source=" + temp))
            {
                connection.Open();
                string schema = File.ReadAllText(settings.Schema);
                foreach (string batch in System.Text.RegularExpressions.Regex.Split(schema, @"^\s*GO\s*$", System.Text.RegularExpressions.RegexOptions.Multiline | System.Text.RegularExpressions.RegexOptions.IgnoreCase))
                {
                    if (batch.Trim().Length == 0) continue;
                    using SqliteCommand command = connection.CreateCommand();
                    command.CommandText = SqlTranslator.Translate(batch);
                    command.ExecuteNonQuery();
                }
            }
            SqliteConnection.ClearAllPools();
            File.Move(temp, settings.DbPath);
        }
    }
}
