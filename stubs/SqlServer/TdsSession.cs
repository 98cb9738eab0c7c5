// Part of the SQL Server stand-in: one client connection. Reads TDS messages (PRELOGIN, LOGIN7,
// SQL batch, RPC sp_executesql, transaction manager requests, attention), runs the SQL on its
// own SQLite connection and answers with TDS tokens as SQL Server would.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Sockets;
using System.Text;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn
{
    public class TdsSession
    {
        private const string DateFormat = "yyyy-MM-dd HH:mm:ss.fff";
        // Chinese_PRC_CI_AS: LCID 0x0804, ignore case; varchar data is code page 936.
        private static readonly byte[] Collation = { 0x04, 0x08, 0xD0, 0x00, 0x00 };

        private readonly TcpClient client;
        private readonly NetworkStream stream;
        private readonly Settings settings;
        private SqliteConnection db;
        private SqliteTransaction transaction;
        private long transactionId;
        private int packetSize = 4096;

        public TdsSession(TcpClient client, Settings settings)
        {
            this.client = client;
            this.settings = settings;
            stream = client.GetStream();
        }

        public void Run()
        {
            try
            {
                while (true)
                {
                    byte type;
                    byte status;
                    byte[] message = ReadMessage(out type, out status);
                    if (message == null) break;
                    // Either reset bit (0x08 or 0x10) only rolls back an open transaction here.
                    // SQL Server also clears session state on a reset, and with 0x10 alone it
                    // keeps the transaction.
                    if ((status & 0x18) != 0) ResetConnection();
                    switch (type)
                    {
                        case 0x12: PreLogin(); break;
                        case 0x10: if (!Login(message)) return; break;
                        case 0x01: Batch(message); break;
                        case 0x03: Rpc(message); break;
                        case 0x0E: TransactionRequest(message); break;
                        // Attention gets a DONE with status 0x20 at once. Each request here is
                        // finished before the next message is read, so unlike SQL Server there is
                        // never a running batch to cancel.
                        case 0x06: Send(Done(0xFD, 0x20, 0, 0)); break;
                        default: SendError("Unsupported request type " + type, false); break;
                    }
                }
            }
            catch (IOException) { }
            catch (SocketException) { }
            catch (Exception e) { Console.Error.WriteLine(e); }
            finally
            {
                transaction?.Dispose();
                db?.Dispose();
                client.Close();
            }
        }

        #region Packets

        private byte[] ReadMessage(out byte type, out byte status)
        {
            MemoryStream body = new MemoryStream();
            type = 0;
            status = 0;
            while (true)
            {
                byte[] header = ReadExact(8);
                if (header == null) return null;
                int length = (header[2] << 8) | header[3];
                byte[] data = ReadExact(length - 8);
                if (data == null) return null;
                if (body.Length == 0) { type = header[0]; status = header[1]; }
                body.Write(data, 0, data.Length);
                if ((header[1] & 0x01) != 0) break;
            }
            return body.ToArray();
        }

        private byte[] ReadExact(int count)
        {
            byte[] buffer = new byte[count];
            int read = 0;
            while (read < count)
            {
                int n = stream.Read(buffer, read, count - read);
                if (n <= 0) return null;
                read += n;
            }
            return buffer;
        }

        private void Send(byte[] payload)
        {
            int max = packetSize - 8;
            int offset = 0;
            byte id = 1;
            do
            {
                int size = Math.Min(max, payload.Length - offset);
                bool last = offset + size >= payload.Length;
                byte[] packet = new byte[size + 8];
                packet[0] = 0x04;
                packet[1] = (byte)(last ? 0x01 : 0x00);
                packet[2] = (byte)((size + 8) >> 8);
                packet[3] = (byte)(size + 8);
                packet[6] = id++;
                Buffer.BlockCopy(payload, offset, packet, 8, size);
                stream.Write(packet, 0, packet.Length);
                offset += size;
            } while (offset < payload.Length);
            stream.Flush();
        }

        #endregion

        #region Login

        private void PreLogin()
        {
            // VERSION, ENCRYPTION (not supported), INSTOPT, THREADID, MARS, then the terminator.
            byte[][] options = { new byte[] { 16, 0, 0x07, 0xD0, 0, 0 }, new byte[] { 0x02 }, new byte[] { 0 }, new byte[4], new byte[] { 0 } };
            MemoryStream m = new MemoryStream();
            int offset = options.Length * 5 + 1;
            for (int i = 0; i < options.Length; i++)
            {
                m.WriteByte((byte)i);
                m.WriteByte((byte)(offset >> 8)); m.WriteByte((byte)offset);
                m.WriteByte((byte)(options[i].Length >> 8)); m.WriteByte((byte)options[i].Length);
                offset += options[i].Length;
            }
            m.WriteByte(0xFF);
            foreach (byte[] o in options) m.Write(o, 0, o.Length);
            Send(m.ToArray());
        }

        private static string LoginString(byte[] m, int at, bool password = false)
        {
            int offset = BitConverter.ToUInt16(m, at);
            int chars = BitConverter.ToUInt16(m, at + 2);
            byte[] bytes = new byte[chars * 2];
            Buffer.BlockCopy(m, offset, bytes, 0, bytes.Length);
            if (password)
            {
                for (int i = 0; i < bytes.Length; i++)
                {
                    byte b = (byte)(bytes[i] ^ 0xA5);
                    bytes[i] = (byte)((b << 4) | (b >> 4));
                }
            }
            return Encoding.Unicode.GetString(bytes);
        }

        private bool Login(byte[] m)
        {
            int requested = BitConverter.ToInt32(m, 8);
            string user = LoginString(m, 40);
            string password = LoginString(m, 44, true);
            string database = LoginString(m, 68);
            // Credentials are checked only against the single user, password and database held in
            // settings, not against server logins.
            if (!string.Equals(user, settings.User, StringComparison.OrdinalIgnoreCase) || password != settings.Password
                || (database.Length > 0 && !string.Equals(database, settings.Database, StringComparison.OrdinalIgnoreCase)))
            {
                MemoryStream e = new MemoryStream();
                Error(e, 18456, 14, "Login failed for user '" + user + "'.");
                byte[] done = Done(0xFD, 0x02, 0, 0);
                e.Write(done, 0, done.Length);
                Send(e.ToArray());
                return false;
            }
            if (requested >= 512 && requested <= 32767) packetSize = requested;
            db = new SqliteConnection("Data Source=" + settings.DbPath + ";Default Timeout=30");
            db.Open();
            using (SqliteCommand pragma = db.CreateCommand())
            {
                pragma.CommandText = "PRAGMA busy_timeout=30000;";
                pragma.ExecuteNonQuery();
            }

            MemoryStream r = new MemoryStream();
            EnvChange(r, 1, Unicode(settings.Database), Unicode("master"));
            EnvChange(r, 7, Bytes(Collation), new byte[] { 0 });
            // LOGINACK: interface, TDS 7.4, program name, version.
            MemoryStream ack = new MemoryStream();
            ack.WriteByte(1);
            ack.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 });
            ack.Write(Unicode("Microsoft SQL Server"));
            ack.Write(new byte[] { 16, 0, 0x07, 0xD0 });
            r.WriteByte(0xAD);
            WriteUInt16(r, (int)ack.Length);
            ack.WriteTo(r);
            EnvChange(r, 4, Unicode(packetSize.ToString()), Unicode("4096"));
            r.Write(Done(0xFD, 0, 0, 0));
            Send(r.ToArray());
            return true;
        }

        private static byte[] Unicode(string s)
        {
            byte[] text = Encoding.Unicode.GetBytes(s);
            byte[] result = new byte[text.Length + 1];
            result[0] = (byte)s.Length;
            Buffer.BlockCopy(text, 0, result, 1, text.Length);
            return result;
        }

        private static byte[] Bytes(byte[] b)
        {
            byte[] result = new byte[b.Length + 1];
            result[0] = (byte)b.Length;
            Buffer.BlockCopy(b, 0, result, 1, b.Length);
            return result;
        }

        private static void EnvChange(MemoryStream m, byte type, byte[] newValue, byte[] oldValue)
        {
            m.WriteByte(0xE3);
            WriteUInt16(m, 1 + newValue.Length + oldValue.Length);
            m.WriteByte(type);
            m.Write(newValue);
            m.Write(oldValue);
        }

        #endregion

        #region Requests

        private static int SkipHeaders(byte[] m)
        {
            if (m.Length >= 4)
            {
                int total = BitConverter.ToInt32(m, 0);
                if (total >= 4 && total <= m.Length) return total;
            }
            return 0;
        }

        private void Batch(byte[] m)
        {
            int start = SkipHeaders(m);
            string sql = Encoding.Unicode.GetString(m, start, m.Length - start);
            Execute(sql, new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase), false);
        }

        private void Rpc(byte[] m)
        {
            int p = SkipHeaders(m);
            int nameLength = BitConverter.ToUInt16(m, p);
            p += 2;
            string proc;
            if (nameLength == 0xFFFF)
            {
                int id = BitConverter.ToUInt16(m, p);
                p += 2;
                proc = id == 10 ? "sp_executesql" : "proc " + id;
            }
            else
            {
                proc = Encoding.Unicode.GetString(m, p, nameLength * 2);
                p += nameLength * 2;
            }
            p += 2; // option flags
            List<KeyValuePair<string, object>> values = new List<KeyValuePair<string, object>>();
            TdsReader reader = new TdsReader(m, p);
            while (reader.Position < m.Length && m[reader.Position] != 0x80 && m[reader.Position] != 0xFF && m[reader.Position] != 0xFE)
            {
                string name = reader.BVarChar();
                reader.Byte(); // status
                values.Add(new KeyValuePair<string, object>(name, reader.Value()));
            }
            if (!proc.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase) || values.Count == 0)
            {
                // Every procedure but sp_executesql is refused with error number 50000 here. SQL
                // Server gives this message number 2812.
                SendError("Could not find stored procedure '" + proc + "'.", true);
                return;
            }
            Dictionary<string, object> parameters = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            // The second sp_executesql argument, the parameter declaration, is skipped. Each value
            // keeps the type it was sent with, whereas SQL Server applies the types that
            // declaration names.
            for (int i = 2; i < values.Count; i++) parameters[values[i].Key] = values[i].Value;
            Execute(Convert.ToString(values[0].Value), parameters, true);
        }

        private void TransactionRequest(byte[] m)
        {
            int p = SkipHeaders(m);
            int request = BitConverter.ToUInt16(m, p);
            MemoryStream r = new MemoryStream();
            byte[] descriptor = BitConverter.GetBytes(transactionId);
            // Isolation level and transaction name in the request are ignored. Every transaction
            // here is a plain SQLite one.
            switch (request)
            {
                case 5: // begin
                    transaction?.Rollback();
                    transaction = db.BeginTransaction();
                    transactionId++;
                    EnvChange(r, 8, Bytes(BitConverter.GetBytes(transactionId)), new byte[] { 0 });
                    break;
                case 7: // commit
                    transaction?.Commit();
                    transaction = null;
                    EnvChange(r, 9, new byte[] { 0 }, Bytes(descriptor));
                    break;
                case 8: // rollback
                    transaction?.Rollback();
                    transaction = null;
                    EnvChange(r, 10, new byte[] { 0 }, Bytes(descriptor));
                    break;
            }
            r.Write(Done(0xFD, 0, 0, 0));
            Send(r.ToArray());
        }

        private void ResetConnection()
        {
            if (transaction != null)
            {
                transaction.Rollback();
                transaction = null;
            }
        }

        #endregion

        #region Execution

        private void Execute(string sql, Dictionary<string, object> parameters, bool rpc)
        {
            MemoryStream r = new MemoryStream();
            byte doneToken = rpc ? (byte)0xFF : (byte)0xFD;
            try
            {
                string translated = SqlTranslator.Translate(sql);
                using SqliteCommand command = db.CreateCommand();
                command.Transaction = transaction;
                command.CommandText = translated;
                foreach (string name in SqlTranslator.ParameterNames(translated))
                {
                    if (!parameters.TryGetValue(name, out object value))
                        throw new TdsException(137, "Must declare the scalar variable \"" + name + "\".");
                    command.Parameters.AddWithValue(name, ToSqlite(value));
                }
                using (SqliteDataReader reader = command.ExecuteReader())
                {
                    do
                    {
                        if (reader.FieldCount > 0)
                        {
                            int rows = ResultSet.Write(r, reader);
                            r.Write(Done(doneToken, 0x11, 0xC1, rows));
                        }
                    } while (reader.NextResult());
                    if (reader.RecordsAffected >= 0)
                        r.Write(Done(doneToken, 0x11, 0xC3, reader.RecordsAffected));
                }
            }
            catch (Exception e)
            {
                // SQLite code 19 covers every constraint failure, such as NOT NULL, CHECK and
                // foreign key, not only unique. All of them get 2627, SQL Server's number for a
                // primary key or unique violation. Any other failure gets 50000 rather than SQL
                // Server's specific numbers.
                int number = e is TdsException t ? t.Number : e is SqliteException s && s.SqliteErrorCode == 19 ? 2627 : 50000;
                Console.Error.WriteLine("SQL error: " + e.Message + "\n  in: " + sql);
                Error(r, number, 16, e.Message);
                r.Write(Done(doneToken, 0x02, 0, 0));
            }
            if (rpc)
            {
                r.WriteByte(0x79);
                // The RPC return status is always 0, whatever the batch did.
                r.Write(BitConverter.GetBytes(0));
                r.Write(Done(0xFE, 0, 0xE0, 0));
            }
            else
            {
                r.Write(Done(0xFD, 0, 0, 0));
            }
            Send(r.ToArray());
        }

        private static object ToSqlite(object value)
        {
            switch (value)
            {
                case null: return DBNull.Value;
                case bool b: return b ? 1L : 0L;
                case DateTime d: return d.ToString(d.Millisecond == 0 ? "yyyy-MM-dd HH:mm:ss" : DateFormat, CultureInfo.InvariantCulture);
                // Decimal values become double, so they lose the exact precision a SQL Server
                // decimal keeps.
                case decimal m: return (double)m;
                case float f: return (double)f;
                case Guid g: return g.ToString();
                default: return value;
            }
        }

        private void SendError(string message, bool rpc)
        {
            MemoryStream r = new MemoryStream();
            Error(r, 50000, 16, message);
            r.Write(Done(rpc ? (byte)0xFE : (byte)0xFD, 0x02, 0, 0));
            Send(r.ToArray());
        }

        private static void Error(MemoryStream m, int number, byte severity, string message)
        {
            MemoryStream e = new MemoryStream();
            e.Write(BitConverter.GetBytes(number));
            e.WriteByte(1);
            e.WriteByte(severity);
            WriteUInt16(e, message.Length);
            e.Write(Encoding.Unicode.GetBytes(message));
            e.Write(Unicode("localhost"));
            e.WriteByte(0);
            e.Write(BitConverter.GetBytes(1));
            m.WriteByte(0xAA);
            WriteUInt16(m, (int)e.Length);
            e.WriteTo(m);
        }

        private static byte[] Done(byte token, int status, int command, long rows)
        {
            byte[] done = new byte[13];
            done[0] = token;
            BitConverter.GetBytes((ushort)status).CopyTo(done, 1);
            BitConverter.GetBytes((ushort)command).CopyTo(done, 3);
            BitConverter.GetBytes(rows).CopyTo(done, 5);
            return done;
        }

        internal static void WriteUInt16(Stream m, int value)
        {
            m.WriteByte((byte)value);
            m.WriteByte((byte)(value >> 8));
        }

        #endregion
    }

    public class TdsException : Exception
    {
        public int Number;
        public TdsException(int number, string message) : base(message) { Number = number; }
    }
}
