// Stand-in for SQL Server, which can't run here: it listens on 127.0.0.1 and speaks enough TDS 7.4
// for System.Data.SqlClient (PRELOGIN without encryption, LOGIN7, SQL batches and RPC calls to
// stored procedures or sp_executesql), answering from a Database. A failing call answers with an
// ERROR token, so the client sees a SqlException.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Microsoft.SqlServer.Server;
using Microsoft.SqlServer.Types;

namespace SqlServer
{
    public class TdsServer
    {
        private const byte batch = 0x01;
        private const byte rpc = 0x03;
        private const byte login = 0x10;
        private const byte preLogin = 0x12;
        private const ushort spExecuteSql = 10;

        private readonly Database database;
        private readonly TcpListener listener;

        public TdsServer(int port, string script)
        {
            database = new Database(script);
            listener = new TcpListener(IPAddress.Loopback, port);
        }

        /// <summary>
        /// Starts listening; each connection is served on a background thread of its own.
        /// </summary>
        public void Start()
        {
            listener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            }) { IsBackground = true }.Start();
        }

        private void Serve(TcpClient client)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                byte type;
                byte[] message;
                while ((message = ReadMessage(stream, out type)) != null)
                {
                    TdsResponse response = new TdsResponse();
                    if (type == preLogin)
                    {
                        response.PreLogin();
                    }
                    else if (type == login)
                    {
                        // Any LOGIN7 is accepted here without checking its user, password or
                        // requested database, and the session always uses Reap. SQL Server
                        // authenticates the login and can refuse it.
                        response.LoginAck("Reap");
                    }
                    else if (type == batch || type == rpc)
                    {
                        Execute(type, message, response);
                    }
                    // A message of any other type, such as an attention, gets a reply of one empty
                    // packet here. SQL Server answers an attention with a DONE token flagged as
                    // its acknowledgement.
                    response.Send(stream);
                }
            }
        }

        private void Execute(byte type, byte[] message, TdsResponse response)
        {
            byte done = type == rpc ? TdsResponse.DoneProc : TdsResponse.Done;
            try
            {
                BinaryReader r = new BinaryReader(new MemoryStream(message), Encoding.Unicode);
                // ALL_HEADERS: its total length comes first and counts itself.
                r.BaseStream.Position = r.ReadInt32();
                ResultSet result;
                if (type == batch)
                {
                    result = database.Run(new string(r.ReadChars((message.Length - (int)r.BaseStream.Position) / 2)),
                                          new Dictionary<string, object>());
                }
                else
                {
                    ushort nameLength = r.ReadUInt16();
                    ushort procedureID = nameLength == 0xFFFF ? r.ReadUInt16() : (ushort)0;
                    string name = nameLength == 0xFFFF ? null : new string(r.ReadChars(nameLength));
                    r.ReadUInt16();
                    List<KeyValuePair<string, object>> parameters = ReadParameters(r);
                    if (procedureID == spExecuteSql)
                    {
                        // @stmt and @params come first, without names; the statement runs as given.
                        result = database.Run((string)parameters[0].Value,
                                              parameters.Skip(2).ToDictionary(p => p.Key, p => p.Value));
                    }
                    else
                    {
                        result = database.RunProcedure(name, parameters.ToDictionary(p => p.Key, p => p.Value));
                    }
                }
                response.Results(result);
                if (type == rpc)
                {
                    response.ReturnStatus();
                }
                response.DoneToken(done, TdsResponse.DoneCount, result.Count);
            }
            catch (Exception e)
            {
                response.Error(e.Message);
                response.DoneToken(done, TdsResponse.DoneError, 0);
            }
        }

        /// <summary>
        /// The RPC parameters: int, float, nvarchar and UDT (geometry or geography, handed on as
        /// well-known text) values, up to the end of the message.
        /// </summary>
        private static List<KeyValuePair<string, object>> ReadParameters(BinaryReader r)
        {
            List<KeyValuePair<string, object>> parameters = new List<KeyValuePair<string, object>>();
            while (r.BaseStream.Position < r.BaseStream.Length)
            {
                string name = new string(r.ReadChars(r.ReadByte()));
                r.ReadByte();
                byte type = r.ReadByte();
                object value;
                switch (type)
                {
                    case 0x26:
                        r.ReadByte();
                        value = r.ReadByte() == 0 ? DBNull.Value : (object)(long)r.ReadInt32();
                        break;
                    case 0x6D:
                        r.ReadByte();
                        value = r.ReadByte() == 0 ? DBNull.Value : (object)r.ReadDouble();
                        break;
                    case 0xE7:
                        ushort maxLength = r.ReadUInt16();
                        r.ReadBytes(5);
                        byte[] text = maxLength == 0xFFFF ? ReadPlp(r) : ReadShortValue(r);
                        value = text == null ? DBNull.Value : (object)Encoding.Unicode.GetString(text);
                        break;
                    case 0xF0:
                        r.ReadChars(r.ReadByte());
                        r.ReadChars(r.ReadByte());
                        string typeName = new string(r.ReadChars(r.ReadByte()));
                        byte[] bytes = ReadPlp(r);
                        value = bytes == null ? DBNull.Value : (object)ReadUdt(typeName, bytes);
                        break;
                    default:
                        // Parameters of types such as bit, datetime or varbinary are refused here,
                        // unlike SQL Server, which reads every TDS type.
                        throw new NotSupportedException("Parameter " + name + " has TDS type 0x" + type.ToString("X2") + ", which this server does not read.");
                }
                parameters.Add(new KeyValuePair<string, object>(name, value));
            }
            return parameters;
        }

        private static string ReadUdt(string typeName, byte[] bytes)
        {
            IBinarySerialize shape = typeName.Equals("GEOGRAPHY", StringComparison.OrdinalIgnoreCase)
                ? new SqlGeography() : (IBinarySerialize)new SqlGeometry();
            shape.Read(new BinaryReader(new MemoryStream(bytes)));
            return shape.ToString();
        }

        private static byte[] ReadShortValue(BinaryReader r)
        {
            ushort length = r.ReadUInt16();
            return length == 0xFFFF ? null : r.ReadBytes(length);
        }

        /// <summary>
        /// A partially length-prefixed value: the total length, then chunks up to a zero-length one.
        /// </summary>
        private static byte[] ReadPlp(BinaryReader r)
        {
            if (r.ReadUInt64() == ulong.MaxValue)
            {
                return null;
            }
            MemoryStream value = new MemoryStream();
            int chunk;
            while ((chunk = r.ReadInt32()) > 0)
            {
                value.Write(r.ReadBytes(chunk));
            }
            return value.ToArray();
        }

        /// <summary>
        /// Reads the packets of one message up to the one marked end of message; null once the
        /// client has gone.
        /// </summary>
        private static byte[] ReadMessage(Stream stream, out byte type)
        {
            MemoryStream message = new MemoryStream();
            byte[] header = new byte[8];
            type = 0;
            do
            {
                try
                {
                    stream.ReadExactly(header);
                }
                catch (Exception)
                {
                    return null;
                }
                type = header[0];
                byte[] data = new byte[(header[2] << 8 | header[3]) - 8];
                stream.ReadExactly(data);
                message.Write(data);
            }
            while ((header[1] & 1) == 0);
            return message.ToArray();
        }
    }
}
