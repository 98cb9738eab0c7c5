// Part of the SQL Server stand-in: reads RPC parameter values (TYPE_INFO + value) and writes
// result sets (COLMETADATA + ROW tokens) with the column types that SQL Server would give.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Numerics;
using System.Text;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn
{
    public class TdsReader
    {
        private readonly byte[] m;
        public int Position;

        public TdsReader(byte[] message, int position)
        {
            m = message;
            Position = position;
        }

        public byte Byte() => m[Position++];
        private int UInt16() { int v = BitConverter.ToUInt16(m, Position); Position += 2; return v; }
        private int Int32() { int v = BitConverter.ToInt32(m, Position); Position += 4; return v; }

        public string BVarChar()
        {
            int chars = Byte();
            string s = Encoding.Unicode.GetString(m, Position, chars * 2);
            Position += chars * 2;
            return s;
        }

        private byte[] Take(int count)
        {
            byte[] b = new byte[count];
            Buffer.BlockCopy(m, Position, b, 0, count);
            Position += count;
            return b;
        }

        private static Encoding CodePage(byte[] collation)
        {
            int lcid = collation[0] | (collation[1] << 8) | ((collation[2] & 0x0F) << 16);
            try
            {
                return Encoding.GetEncoding(new CultureInfo(lcid).TextInfo.ANSICodePage);
            }
            catch (Exception)
            {
                // A collation whose locale id has no culture falls back to code page 1252, while
                // SQL Server decodes with the collation's own code page.
                return Encoding.GetEncoding(1252);
            }
        }

        private byte[] Plp()
        {
            ulong total = BitConverter.ToUInt64(m, Position);
            Position += 8;
            if (total == ulong.MaxValue) return null;
            MemoryStream data = new MemoryStream();
            while (true)
            {
                int chunk = Int32();
                if (chunk == 0) break;
                data.Write(m, Position, chunk);
                Position += chunk;
            }
            return data.ToArray();
        }

        /// <summary>Reads one parameter's TYPE_INFO and value.</summary>
        public object Value()
        {
            byte type = Byte();
            switch (type)
            {
                case 0x26: // INTN
                    {
                        Byte();
                        int len = Byte();
                        if (len == 0) return null;
                        byte[] b = Take(len);
                        return len switch { 1 => (long)b[0], 2 => (long)BitConverter.ToInt16(b, 0), 4 => (long)BitConverter.ToInt32(b, 0), _ => BitConverter.ToInt64(b, 0) };
                    }
                case 0x68: // BITN
                    {
                        Byte();
                        int len = Byte();
                        if (len == 0) return null;
                        return Byte() != 0;
                    }
                case 0x6D: // FLTN
                    {
                        Byte();
                        int len = Byte();
                        if (len == 0) return null;
                        byte[] b = Take(len);
                        return len == 4 ? (double)BitConverter.ToSingle(b, 0) : BitConverter.ToDouble(b, 0);
                    }
                case 0x6E: // MONEYN
                    {
                        Byte();
                        int len = Byte();
                        if (len == 0) return null;
                        if (len == 4) return Int32() / 10000.0;
                        long high = Int32();
                        long low = (uint)Int32();
                        // Money is returned as a double divided by 10000, so it can lose exactness
                        // that SQL Server's money type keeps.
                        return ((high << 32) | low) / 10000.0;
                    }
                case 0x6F: // DATETIMN
                    {
                        Byte();
                        int len = Byte();
                        if (len == 0) return null;
                        if (len == 4)
                        {
                            int days4 = UInt16();
                            int minutes = UInt16();
                            return new DateTime(1900, 1, 1).AddDays(days4).AddMinutes(minutes);
                        }
                        int days = Int32();
                        uint ticks = (uint)Int32();
                        return new DateTime(1900, 1, 1).AddDays(days).AddMilliseconds(Math.Round(ticks * 10 / 3.0));
                    }
                case 0x6A:
                case 0x6C: // DECIMALN, NUMERICN
                    {
                        Byte();
                        Byte();
                        int scale = Byte();
                        int len = Byte();
                        if (len == 0) return null;
                        int sign = Byte();
                        BigInteger magnitude = new BigInteger(Take(len - 1), isUnsigned: true);
                        // Decimal and numeric parameters become doubles: for example, magnitude
                        // 12345 with scale 2 gives 123.45. Digits beyond double precision are
                        // lost, unlike SQL Server's exact decimal.
                        double value = (double)magnitude / Math.Pow(10, scale);
                        return sign == 0 ? -value : value;
                    }
                case 0x24: // GUID
                    {
                        Byte();
                        int len = Byte();
                        if (len == 0) return null;
                        return new Guid(Take(len));
                    }
                case 0x28: // DATEN
                    {
                        int len = Byte();
                        if (len == 0) return null;
                        byte[] b = Take(3);
                        return new DateTime(1, 1, 1).AddDays(b[0] | (b[1] << 8) | (b[2] << 16));
                    }
                case 0x2A: // DATETIME2N
                    {
                        int scale = Byte();
                        int len = Byte();
                        if (len == 0) return null;
                        byte[] b = Take(len);
                        long time = 0;
                        for (int i = len - 4; i >= 0; i--) time = (time << 8) | b[i];
                        int days = b[len - 3] | (b[len - 2] << 8) | (b[len - 1] << 16);
                        return new DateTime(1, 1, 1).AddDays(days).AddTicks(time * (long)Math.Pow(10, 7 - scale));
                    }
                case 0xA7:
                case 0xAF:
                case 0xE7:
                case 0xEF: // BIGVARCHAR, BIGCHAR, NVARCHAR, NCHAR
                    {
                        int max = UInt16();
                        byte[] collation = Take(5);
                        byte[] data;
                        if (max == 0xFFFF) data = Plp();
                        else
                        {
                            int len = UInt16();
                            data = len == 0xFFFF ? null : Take(len);
                        }
                        if (data == null) return null;
                        return type == 0xE7 || type == 0xEF ? Encoding.Unicode.GetString(data) : CodePage(collation).GetString(data);
                    }
                case 0x23:
                case 0x63: // TEXT, NTEXT
                    {
                        Int32();
                        byte[] collation = Take(5);
                        int len = Int32();
                        if (len < 0) return null;
                        byte[] data = Take(len);
                        return type == 0x63 ? Encoding.Unicode.GetString(data) : CodePage(collation).GetString(data);
                    }
                case 0xA5:
                case 0xAD: // BIGVARBINARY, BIGBINARY
                    {
                        int max = UInt16();
                        if (max == 0xFFFF) return Plp();
                        int len = UInt16();
                        return len == 0xFFFF ? null : Take(len);
                    }
                default:
                    // Any parameter type not handled above is refused with an error, while SQL
                    // Server accepts those types.
                    throw new TdsException(8016, "Parameter type 0x" + type.ToString("X2") + " is not supported.");
            }
        }
    }

    public static class ResultSet
    {
        private enum ColumnType { Int, BigInt, Bit, Float, DateTime, NVarChar, NVarCharMax }

        private static readonly string[] DateFormats =
        {
            "yyyy-MM-dd HH:mm:ss.FFFFFFF", "yyyy-MM-dd HH:mm:ss", "yyyy-MM-dd HH:mm", "yyyy-MM-dd", "yyyy/M/d H:mm:ss", "yyyy/M/d"
        };

        private static DateTime? ParseDate(object value)
        {
            if (value is string s && DateTime.TryParseExact(s.Trim(), DateFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime d))
                return d;
            if (value is string s2 && DateTime.TryParse(s2, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime d2))
                return d2;
            return null;
        }

        private static ColumnType FromDeclared(string declared)
        {
            string d = declared.ToLowerInvariant();
            if (d.Contains("bigint")) return ColumnType.BigInt;
            if (d.Contains("int")) return ColumnType.Int;
            if (d.Contains("bit")) return ColumnType.Bit;
            if (d.Contains("date") || d.Contains("time")) return ColumnType.DateTime;
            // Numeric, decimal and money columns are sent as 8-byte float, so clients get double
            // where SQL Server would send decimal or money.
            if (d.Contains("float") || d.Contains("real") || d.Contains("numeric") || d.Contains("decimal") || d.Contains("money")) return ColumnType.Float;
            return ColumnType.NVarChar;
        }

        private static ColumnType FromValues(List<object[]> rows, int column)
        {
            bool allLong = true, allNumber = true, any = false;
            foreach (object[] row in rows)
            {
                object v = row[column];
                if (v is DBNull) continue;
                any = true;
                if (!(v is long)) allLong = false;
                if (!(v is long) && !(v is double)) allNumber = false;
            }
            if (!any) return ColumnType.NVarChar;
            if (allLong)
            {
                foreach (object[] row in rows)
                    if (row[column] is long l && (l > int.MaxValue || l < int.MinValue)) return ColumnType.BigInt;
                return ColumnType.Int;
            }
            return allNumber ? ColumnType.Float : ColumnType.NVarChar;
        }

        /// <summary>Writes COLMETADATA and the rows of the reader's current result; returns the row count.</summary>
        public static int Write(MemoryStream m, SqliteDataReader reader)
        {
            int count = reader.FieldCount;
            string[] declared = new string[count];
            List<object[]> rows = new List<object[]>();
            while (reader.Read())
            {
                object[] row = new object[count];
                reader.GetValues(row);
                if (rows.Count == 0)
                {
                    for (int i = 0; i < count; i++) declared[i] = Declared(reader, i);
                }
                rows.Add(row);
            }
            if (rows.Count == 0)
            {
                for (int i = 0; i < count; i++) declared[i] = Declared(reader, i);
            }
            ColumnType[] types = new ColumnType[count];
            for (int i = 0; i < count; i++)
            {
                // Column types are guessed, either by substring from the SQLite declared type name
                // or, when there is none, from the values themselves. SQL Server instead reports
                // each column's own type.
                types[i] = declared[i] != null ? FromDeclared(declared[i]) : FromValues(rows, i);
                if (types[i] == ColumnType.DateTime)
                {
                    foreach (object[] row in rows)
                        if (!(row[i] is DBNull) && ParseDate(row[i]) == null) { types[i] = ColumnType.NVarChar; break; }
                }
                if (types[i] == ColumnType.NVarChar)
                {
                    foreach (object[] row in rows)
                        if (Text(row[i])?.Length > 4000) { types[i] = ColumnType.NVarCharMax; break; }
                }
            }

            m.WriteByte(0x81);
            TdsSession.WriteUInt16(m, count);
            for (int i = 0; i < count; i++)
            {
                m.Write(new byte[4]); // user type
                TdsSession.WriteUInt16(m, 0x0009); // nullable, updateable unknown
                switch (types[i])
                {
                    case ColumnType.Int: m.WriteByte(0x26); m.WriteByte(4); break;
                    case ColumnType.BigInt: m.WriteByte(0x26); m.WriteByte(8); break;
                    case ColumnType.Bit: m.WriteByte(0x68); m.WriteByte(1); break;
                    case ColumnType.Float: m.WriteByte(0x6D); m.WriteByte(8); break;
                    // Every date or time column is sent as 8-byte datetime with 1/300-second
                    // ticks, so date, time and datetime2 columns lose the type and precision SQL
                    // Server would keep.
                    case ColumnType.DateTime: m.WriteByte(0x6F); m.WriteByte(8); break;
                    case ColumnType.NVarChar: m.WriteByte(0xE7); TdsSession.WriteUInt16(m, 8000); m.Write(new byte[] { 0x04, 0x08, 0xD0, 0x00, 0x00 }); break;
                    case ColumnType.NVarCharMax: m.WriteByte(0xE7); TdsSession.WriteUInt16(m, 0xFFFF); m.Write(new byte[] { 0x04, 0x08, 0xD0, 0x00, 0x00 }); break;
                }
                string name = reader.GetName(i);
                // SQLite names an unaliased expression column after its text, so a literal 'x'
                // comes back named 'x'. The quotes are stripped here, while SQL Server gives such
                // a column an empty name.
                if (name.StartsWith("'") && name.EndsWith("'") && name.Length > 1) name = name.Substring(1, name.Length - 2);
                m.WriteByte((byte)name.Length);
                m.Write(Encoding.Unicode.GetBytes(name));
            }

            foreach (object[] row in rows)
            {
                m.WriteByte(0xD1);
                for (int i = 0; i < count; i++) WriteValue(m, types[i], row[i]);
            }
            return rows.Count;
        }

        private static string Declared(SqliteDataReader reader, int i)
        {
            string name = reader.GetDataTypeName(i);
            // Without a declared type the reader names the storage class of the value: infer instead.
            if (string.IsNullOrEmpty(name) || name == "INTEGER" || name == "REAL" || name == "TEXT" || name == "BLOB")
                return null;
            return name;
        }

        private static string Text(object v)
        {
            if (v is DBNull) return null;
            if (v is double d) return d.ToString("R", CultureInfo.InvariantCulture);
            if (v is byte[] b) return Convert.ToBase64String(b);
            return Convert.ToString(v, CultureInfo.InvariantCulture);
        }

        private static void WriteValue(MemoryStream m, ColumnType type, object v)
        {
            bool isNull = v is DBNull;
            switch (type)
            {
                case ColumnType.Int:
                case ColumnType.BigInt:
                    {
                        if (!isNull && !(v is long) && long.TryParse(Text(v), out long parsed)) v = parsed;
                        if (isNull || !(v is long) && !(v is double)) { m.WriteByte(0); break; }
                        long l = Convert.ToInt64(v);
                        if (type == ColumnType.Int) { m.WriteByte(4); m.Write(BitConverter.GetBytes((int)l)); }
                        else { m.WriteByte(8); m.Write(BitConverter.GetBytes(l)); }
                        break;
                    }
                case ColumnType.Bit:
                    if (isNull) { m.WriteByte(0); break; }
                    m.WriteByte(1);
                    m.WriteByte(v is string s ? (byte)(s == "1" || s.Equals("true", StringComparison.OrdinalIgnoreCase) ? 1 : 0) : (byte)(Convert.ToDouble(v) != 0 ? 1 : 0));
                    break;
                case ColumnType.Float:
                    {
                        double d;
                        if (isNull || !double.TryParse(Text(v), NumberStyles.Float, CultureInfo.InvariantCulture, out d)) { m.WriteByte(0); break; }
                        m.WriteByte(8);
                        m.Write(BitConverter.GetBytes(d));
                        break;
                    }
                case ColumnType.DateTime:
                    {
                        DateTime? date = isNull ? null : ParseDate(v);
                        if (date == null) { m.WriteByte(0); break; }
                        DateTime value = date.Value;
                        int days = (value.Date - new DateTime(1900, 1, 1)).Days;
                        uint ticks = (uint)Math.Round(value.TimeOfDay.TotalMilliseconds * 0.3);
                        m.WriteByte(8);
                        m.Write(BitConverter.GetBytes(days));
                        m.Write(BitConverter.GetBytes(ticks));
                        break;
                    }
                case ColumnType.NVarChar:
                    {
                        string text = Text(v);
                        if (text == null) { TdsSession.WriteUInt16(m, 0xFFFF); break; }
                        byte[] b = Encoding.Unicode.GetBytes(text);
                        TdsSession.WriteUInt16(m, b.Length);
                        m.Write(b);
                        break;
                    }
                case ColumnType.NVarCharMax:
                    {
                        string text = Text(v);
                        if (text == null) { m.Write(BitConverter.GetBytes(ulong.MaxValue)); break; }
                        byte[] b = Encoding.Unicode.GetBytes(text);
                        m.Write(BitConverter.GetBytes((ulong)b.Length));
                        if (b.Length > 0)
                        {
                            m.Write(BitConverter.GetBytes(b.Length));
                            m.Write(b);
                        }
                        m.Write(BitConverter.GetBytes(0));
                        break;
                    }
            }
        }
    }
}
