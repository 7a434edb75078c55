// Part of the SQL Server stand-in: builds one TDS 7.4 reply (the PRELOGIN answer, or a stream of
// tokens) and sends it as tabular-result packets.
using System;
using System.Data.SqlTypes;
using System.Globalization;
using System.IO;
using System.Text;
using Microsoft.SqlServer.Server;
using Microsoft.SqlServer.Types;

namespace SqlServer
{
    public class TdsResponse
    {
        public const ushort DoneCount = 0x10;
        public const ushort DoneError = 0x02;
        public const byte Done = 0xFD;
        public const byte DoneProc = 0xFE;
        public const int PacketSize = 4096;

        /// <summary>
        /// The server's collation (Latin1 General, case-insensitive), sent at login and with every
        /// text column.
        /// </summary>
        private static readonly byte[] collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };

        private readonly MemoryStream body = new MemoryStream();
        private readonly BinaryWriter w;

        public TdsResponse()
        {
            w = new BinaryWriter(body, Encoding.Unicode);
        }

        /// <summary>
        /// VERSION, ENCRYPTION not supported (so no TLS follows), INSTOPT, THREADID and MARS off.
        /// </summary>
        public void PreLogin()
        {
            byte[][] options = { new byte[] { 15, 0, 0x07, 0xD0, 0, 0 }, new byte[] { 2 }, new byte[] { 0 }, new byte[4], new byte[] { 0 } };
            int offset = options.Length * 5 + 1;
            for (int i = 0; i < options.Length; i++)
            {
                w.Write((byte)i);
                w.Write(BigEndian(offset));
                w.Write(BigEndian(options[i].Length));
                offset += options[i].Length;
            }
            w.Write((byte)0xFF);
            foreach (byte[] option in options)
            {
                w.Write(option);
            }
        }

        /// <summary>
        /// The database, collation and packet size changes, then LOGINACK for TDS 7.4 and DONE.
        /// </summary>
        public void LoginAck(string database)
        {
            Token(0xE3, t => { t.Write((byte)1); BVarChar(t, database); BVarChar(t, "master"); });
            Token(0xE3, t => { t.Write((byte)7); t.Write((byte)collation.Length); t.Write(collation); t.Write((byte)0); });
            Token(0xE3, t => { t.Write((byte)4); BVarChar(t, PacketSize.ToString()); BVarChar(t, PacketSize.ToString()); });
            Token(0xAD, t =>
            {
                t.Write((byte)1);
                t.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 });
                BVarChar(t, "SqlServer stand-in");
                t.Write(new byte[] { 15, 0, 0, 0 });
            });
            DoneToken(Done, 0, 0);
        }

        public void Error(string message)
        {
            Token(0xAA, t =>
            {
                // Every error here carries number 50000, state 1 and class 16, whatever failed.
                // SQL Server instead reports the number and severity of the actual error.
                t.Write(50000);
                t.Write((byte)1);
                t.Write((byte)16);
                t.Write((ushort)message.Length);
                t.Write(message.ToCharArray());
                BVarChar(t, "SqlServer");
                BVarChar(t, "");
                t.Write(1);
            });
        }

        public void ReturnStatus()
        {
            w.Write((byte)0x79);
            // The return status is always 0 here, unlike SQL Server, which sends the value the
            // procedure returns.
            w.Write(0);
        }

        public void DoneToken(byte token, ushort status, long count)
        {
            w.Write(token);
            w.Write(status);
            w.Write((ushort)0);
            w.Write(count);
        }

        /// <summary>
        /// COLMETADATA and one ROW a row; a result without columns writes nothing.
        /// </summary>
        public void Results(ResultSet result)
        {
            if (result.Names.Count == 0)
            {
                return;
            }
            w.Write((byte)0x81);
            w.Write((ushort)result.Names.Count);
            for (int i = 0; i < result.Names.Count; i++)
            {
                w.Write(0);
                w.Write((ushort)1);
                ColumnType(result.Types[i]);
                BVarChar(w, result.Names[i]);
            }
            foreach (object[] row in result.Rows)
            {
                w.Write((byte)0xD1);
                for (int i = 0; i < row.Length; i++)
                {
                    Value(result.Types[i], row[i]);
                }
            }
        }

        /// <summary>
        /// Sends the reply in packets of at most PacketSize bytes, the last one marked end of
        /// message.
        /// </summary>
        public void Send(Stream stream)
        {
            byte[] data = body.ToArray();
            byte packetID = 1;
            int sent = 0;
            do
            {
                int length = Math.Min(PacketSize - 8, data.Length - sent);
                bool last = sent + length == data.Length;
                stream.Write(new byte[] { 0x04, (byte)(last ? 1 : 0) });
                stream.Write(BigEndian(length + 8));
                stream.Write(new byte[] { 0, 0, packetID++, 0 });
                stream.Write(data, sent, length);
                sent += length;
            }
            while (sent < data.Length);
        }

        private void ColumnType(string type)
        {
            switch (type)
            {
                case "INT": w.Write(new byte[] { 0x26, 4 }); break;
                case "BIGINT": w.Write(new byte[] { 0x26, 8 }); break;
                case "BIT": w.Write(new byte[] { 0x68, 1 }); break;
                case "FLOAT": w.Write(new byte[] { 0x6D, 8 }); break;
                case "NVARCHAR":
                    w.Write((byte)0xE7);
                    w.Write((ushort)0xFFFF);
                    w.Write(collation);
                    break;
                default:
                    string udt = type == "GEOMETRY" ? "SqlGeometry" : "SqlGeography";
                    w.Write((byte)0xF0);
                    w.Write((ushort)0xFFFF);
                    BVarChar(w, "");
                    BVarChar(w, "sys");
                    BVarChar(w, type.ToLowerInvariant());
                    string assemblyName = "Microsoft.SqlServer.Types." + udt + ", Microsoft.SqlServer.Types";
                    w.Write((ushort)assemblyName.Length);
                    w.Write(assemblyName.ToCharArray());
                    break;
            }
        }

        private void Value(string type, object value)
        {
            if (value == DBNull.Value)
            {
                if (type == "NVARCHAR" || type == "GEOMETRY" || type == "GEOGRAPHY")
                {
                    w.Write(ulong.MaxValue);
                }
                else
                {
                    w.Write((byte)0);
                }
                return;
            }
            switch (type)
            {
                case "INT": w.Write((byte)4); w.Write(Convert.ToInt32(value)); break;
                case "BIGINT": w.Write((byte)8); w.Write(Convert.ToInt64(value)); break;
                case "BIT": w.Write((byte)1); w.Write(Convert.ToBoolean(value)); break;
                case "FLOAT": w.Write((byte)8); w.Write(Convert.ToDouble(value)); break;
                case "NVARCHAR": Plp(Encoding.Unicode.GetBytes(Convert.ToString(value, CultureInfo.InvariantCulture))); break;
                default:
                    SqlChars text = new SqlChars(((string)value).ToCharArray());
                    // Each shape is rebuilt from its text with SRID 4326, whatever SRID it was
                    // stored with. SQL Server returns a value with its own SRID.
                    IBinarySerialize shape = type == "GEOMETRY"
                        ? SqlGeometry.STGeomFromText(text, 4326) : SqlGeography.STGeomFromText(text, 4326);
                    MemoryStream bytes = new MemoryStream();
                    shape.Write(new BinaryWriter(bytes));
                    Plp(bytes.ToArray());
                    break;
            }
        }

        /// <summary>
        /// A partially length-prefixed value: the total length, one chunk, the zero terminator.
        /// </summary>
        private void Plp(byte[] data)
        {
            w.Write((ulong)data.Length);
            if (data.Length > 0)
            {
                w.Write(data.Length);
                w.Write(data);
            }
            w.Write(0);
        }

        private void Token(byte token, Action<BinaryWriter> write)
        {
            MemoryStream content = new MemoryStream();
            write(new BinaryWriter(content, Encoding.Unicode));
            w.Write(token);
            w.Write((ushort)content.Length);
            w.Write(content.ToArray());
        }

        private static void BVarChar(BinaryWriter t, string text)
        {
            t.Write((byte)text.Length);
            t.Write(text.ToCharArray());
        }

        private static byte[] BigEndian(int value)
        {
            return new[] { (byte)(value >> 8), (byte)value };
        }
    }
}
