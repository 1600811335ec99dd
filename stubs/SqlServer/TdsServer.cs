// Stand-in for SQL Server: speaks the part of TDS that System.Data.SqlClient uses for stored
// procedure calls (prelogin without encryption, login, RPC, result sets, return status, output
// parameters) and hands every call to Procedures.
namespace SqlServerStandIn
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Net;
    using System.Net.Sockets;
    using System.Text;
    using System.Threading;

    public class TdsServer
    {
        private static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
        private static readonly Encoding Latin = CodePages();
        private readonly TcpListener listener;
        private readonly Procedures procedures = new Procedures();

        public int Port { get; }

        /// <summary>Listens on 127.0.0.1 at the port; 0 takes a free one, told by Port.</summary>
        public TdsServer(int nPort)
        {
            listener = new TcpListener(IPAddress.Loopback, nPort);
            listener.Start();
            Port = ((IPEndPoint) listener.LocalEndpoint).Port;
            new Thread(Accept) { IsBackground = true }.Start();
        }

        private static Encoding CodePages()
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            return Encoding.GetEncoding(1252);
        }

        private void Accept()
        {
            try
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            }
            catch (SocketException)
            {
            }
        }

        private void Serve(TcpClient client)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                try
                {
                    byte nType;
                    byte[] message;
                    while ((message = ReadMessage(stream, out nType)) != null)
                    {
                        // Only prelogin, login and RPC messages are answered, and any other type
                        // ends the connection, so plain SQL batches and attention requests are not
                        // served as they are by SQL Server.
                        if (nType == 0x12)
                            WriteMessage(stream, PreloginReply());
                        else if (nType == 0x10)
                            WriteMessage(stream, LoginReply());
                        else if (nType == 0x03)
                            WriteMessage(stream, RpcReply(message));
                        else
                            return;
                    }
                }
                catch (IOException)
                {
                }
            }
        }

        private static byte[] ReadMessage(Stream stream, out byte nType)
        {
            MemoryStream message = new MemoryStream();
            byte[] header = new byte[8];
            nType = 0;
            do
            {
                if (!ReadFull(stream, header, 8))
                    return null;
                nType = header[0];
                byte[] body = new byte[((header[2] << 8) | header[3]) - 8];
                if (!ReadFull(stream, body, body.Length))
                    return null;
                message.Write(body, 0, body.Length);
            } while ((header[1] & 0x01) == 0);
            return message.ToArray();
        }

        private static bool ReadFull(Stream stream, byte[] buffer, int nCount)
        {
            for (int nRead = 0, n; nRead < nCount; nRead += n)
                if ((n = stream.Read(buffer, nRead, nCount - nRead)) == 0)
                    return false;
            return true;
        }

        private static void WriteMessage(Stream stream, byte[] payload)
        {
            // Replies always go out in 4096-byte packets, whatever packet size the client asked
            // for at login, while SQL Server uses the negotiated size.
            const int nChunk = 4096 - 8;
            byte nPacket = 1;
            for (int nOffset = 0; nOffset == 0 || nOffset < payload.Length; nOffset += nChunk)
            {
                int nLength = Math.Min(nChunk, payload.Length - nOffset);
                bool bLast = nOffset + nChunk >= payload.Length;
                byte[] header = { 0x04, (byte) (bLast ? 1 : 0), (byte) ((nLength + 8) >> 8), (byte) (nLength + 8), 0, 0, nPacket++, 0 };
                stream.Write(header, 0, 8);
                stream.Write(payload, nOffset, nLength);
            }
            stream.Flush();
        }

        private static byte[] PreloginReply()
        {
            // VERSION 15.0.2000 at offset 11, ENCRYPTION "not supported" at offset 17.
            return new byte[] { 0x00, 0, 11, 0, 6, 0x01, 0, 17, 0, 1, 0xFF, 15, 0, 0x07, 0xD0, 0, 0, 0x02 };
        }

        /// <summary>
        /// Any login is accepted with no check of user name or password, unlike SQL Server. Only a
        /// collation change is reported, where SQL Server also reports the database, language and
        /// packet size.
        /// </summary>
        private static byte[] LoginReply()
        {
            BinaryWriter w = new BinaryWriter(new MemoryStream());
            w.Write((byte) 0xE3);
            w.Write((ushort) 8);
            w.Write((byte) 7);
            w.Write((byte) 5);
            w.Write(Collation);
            w.Write((byte) 0);
            byte[] name = Encoding.Unicode.GetBytes("SQL Server stand-in");
            w.Write((byte) 0xAD);
            w.Write((ushort) (1 + 4 + 1 + name.Length + 4));
            w.Write((byte) 1);
            w.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 });
            w.Write((byte) (name.Length / 2));
            w.Write(name);
            w.Write(new byte[] { 0x0F, 0x00, 0x07, 0xD0 });
            WriteDone(w, 0xFD, 0, 0, 0);
            return ((MemoryStream) w.BaseStream).ToArray();
        }

        private byte[] RpcReply(byte[] message)
        {
            BinaryReader r = new BinaryReader(new MemoryStream(message), Encoding.Unicode);
            r.BaseStream.Position = r.ReadInt32();
            string sProcName = new string(r.ReadChars(r.ReadUInt16()));
            r.ReadUInt16();
            Call call = new Call();
            List<(int nOrdinal, string sName, char cType)> outputs = new List<(int, string, char)>();
            for (int nOrdinal = 0; r.BaseStream.Position < message.Length; nOrdinal++)
            {
                string sName = new string(r.ReadChars(r.ReadByte()));
                bool bOutput = (r.ReadByte() & 0x01) != 0;
                char cType;
                call.P[sName] = ReadValue(r, out cType);
                if (bOutput)
                    outputs.Add((nOrdinal, sName, cType));
            }

            BinaryWriter w = new BinaryWriter(new MemoryStream());
            try
            {
                int nStatus = procedures.Run(sProcName, call);
                foreach (ResultSet set in call.Sets)
                    WriteResultSet(w, set);
                w.Write((byte) 0x79);
                w.Write(nStatus);
                foreach ((int nOrdinal, string sName, char cType) in outputs)
                {
                    w.Write((byte) 0xAC);
                    w.Write((ushort) nOrdinal);
                    WriteBVarChar(w, sName);
                    w.Write((byte) 0x01);
                    w.Write(0);
                    w.Write((ushort) 0);
                    WriteTypeInfo(w, cType);
                    WriteValue(w, cType, call.P[sName]);
                }
                WriteDone(w, 0xFE, 0, 0, 0);
            }
            catch (Exception e)
            {
                w = new BinaryWriter(new MemoryStream());
                string sMessage = e.GetBaseException().Message;
                w.Write((byte) 0xAA);
                w.Write((ushort) (4 + 1 + 1 + 2 + sMessage.Length * 2 + 1 + 1 + sProcName.Length * 2 + 4));
                w.Write(50000);
                w.Write((byte) 1);
                w.Write((byte) 16);
                w.Write((ushort) sMessage.Length);
                w.Write(Encoding.Unicode.GetBytes(sMessage));
                WriteBVarChar(w, "");
                WriteBVarChar(w, sProcName);
                w.Write(1);
                WriteDone(w, 0xFE, 0x0002, 0, 0);
            }
            return ((MemoryStream) w.BaseStream).ToArray();
        }

        /// <summary>
        /// Reads one parameter's TYPE_INFO and value. cType is the column kind the value is sent
        /// back as: i int, d decimal, t datetime, s text.
        /// </summary>
        private static object ReadValue(BinaryReader r, out char cType)
        {
            byte nTds = r.ReadByte();
            switch (nTds)
            {
                case 0x26:
                {
                    cType = 'i';
                    r.ReadByte();
                    int nLength = r.ReadByte();
                    return nLength == 0 ? null : nLength == 1 ? r.ReadByte() : nLength == 2 ? r.ReadInt16() : nLength == 4 ? r.ReadInt32() : (object) r.ReadInt64();
                }
                case 0x6F:
                {
                    cType = 't';
                    r.ReadByte();
                    int nLength = r.ReadByte();
                    if (nLength == 0)
                        return null;
                    int nDays = r.ReadInt32();
                    uint nTicks = r.ReadUInt32();
                    return new DateTime(1900, 1, 1).AddDays(nDays).AddMilliseconds(Math.Round(nTicks * 10 / 3.0));
                }
                case 0x6A:
                case 0x6C:
                {
                    cType = 'd';
                    r.ReadByte();
                    r.ReadByte();
                    byte nScale = r.ReadByte();
                    int nLength = r.ReadByte();
                    if (nLength == 0)
                        return null;
                    bool bPositive = r.ReadByte() == 1;
                    byte[] magnitude = new byte[16];
                    r.Read(magnitude, 0, nLength - 1);
                    return new decimal(BitConverter.ToInt32(magnitude, 0), BitConverter.ToInt32(magnitude, 4), BitConverter.ToInt32(magnitude, 8), !bPositive, nScale);
                }
                case 0x23:
                case 0x63:
                {
                    cType = 's';
                    r.ReadInt32();
                    r.ReadBytes(5);
                    uint nLength = r.ReadUInt32();
                    if (nLength == uint.MaxValue)
                        return null;
                    byte[] data = r.ReadBytes((int) nLength);
                    return (nTds == 0x23 ? Latin : Encoding.Unicode).GetString(data);
                }
                case 0xE7:
                case 0xA7:
                case 0xEF:
                case 0xAF:
                {
                    cType = 's';
                    Encoding encoding = (nTds == 0xE7 || nTds == 0xEF) ? Encoding.Unicode : Latin;
                    ushort nMax = r.ReadUInt16();
                    r.ReadBytes(5);
                    if (nMax != 0xFFFF)
                    {
                        ushort nLength = r.ReadUInt16();
                        return nLength == 0xFFFF ? null : encoding.GetString(r.ReadBytes(nLength));
                    }
                    if (r.ReadUInt64() == ulong.MaxValue)
                        return null;
                    MemoryStream data = new MemoryStream();
                    for (uint nChunk; (nChunk = r.ReadUInt32()) != 0;)
                        data.Write(r.ReadBytes((int) nChunk));
                    return encoding.GetString(data.ToArray());
                }
                default:
                    // Parameter types outside these cases, such as bit, float or uniqueidentifier,
                    // fail here, while SQL Server accepts them.
                    throw new NotSupportedException("TDS type 0x" + nTds.ToString("X2"));
            }
        }

        private static void WriteResultSet(BinaryWriter w, ResultSet set)
        {
            w.Write((byte) 0x81);
            w.Write((ushort) set.Names.Count);
            for (int i = 0; i < set.Names.Count; i++)
            {
                w.Write(0);
                w.Write((ushort) 0x0009);
                WriteTypeInfo(w, set.Types[i]);
                WriteBVarChar(w, set.Names[i]);
            }
            foreach (object[] row in set.Rows)
            {
                w.Write((byte) 0xD1);
                for (int i = 0; i < row.Length; i++)
                    WriteValue(w, set.Types[i], row[i]);
            }
            WriteDone(w, 0xFF, 0x0011, 0xC1, set.Rows.Count);
        }

        private static void WriteTypeInfo(BinaryWriter w, char cType)
        {
            switch (cType)
            {
                case 'i':
                    // Every integer column is declared as a 4-byte int, where SQL Server would
                    // send a bigint column as 8 bytes.
                    w.Write(new byte[] { 0x26, 4 });
                    break;
                case 'd':
                    w.Write(new byte[] { 0x6A, 9, 18, 2 });
                    break;
                case 't':
                    w.Write(new byte[] { 0x6F, 8 });
                    break;
                default:
                    w.Write((byte) 0xE7);
                    w.Write((ushort) 8000);
                    w.Write(Collation);
                    break;
            }
        }

        private static void WriteValue(BinaryWriter w, char cType, object value)
        {
            bool bNull = value == null || value is DBNull;
            switch (cType)
            {
                case 'i':
                    w.Write((byte) (bNull ? 0 : 4));
                    if (!bNull)
                        w.Write(Convert.ToInt32(value));
                    break;
                case 'd':
                    w.Write((byte) (bNull ? 0 : 9));
                    if (!bNull)
                    {
                        // Decimals are always sent with scale 2, so values are rounded to
                        // hundredths. For example, 1.005 goes out as 100 hundredths, or 1.00. SQL
                        // Server sends each column with its own precision and scale.
                        decimal dlValue = Math.Round(Convert.ToDecimal(value) * 100);
                        w.Write((byte) (dlValue < 0 ? 0 : 1));
                        w.Write((long) Math.Abs(dlValue));
                    }
                    break;
                case 't':
                    w.Write((byte) (bNull ? 0 : 8));
                    if (!bNull)
                    {
                        TimeSpan span = Procedures.ParseDate(value) - new DateTime(1900, 1, 1);
                        long nTicks = (long) Math.Round(span.TotalMilliseconds * 0.3);
                        w.Write((int) Math.Floor(nTicks / 25920000.0));
                        w.Write((uint) (nTicks - (long) Math.Floor(nTicks / 25920000.0) * 25920000));
                    }
                    break;
                default:
                    if (bNull)
                    {
                        w.Write((ushort) 0xFFFF);
                        break;
                    }
                    byte[] data = Encoding.Unicode.GetBytes(Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture));
                    w.Write((ushort) data.Length);
                    w.Write(data);
                    break;
            }
        }

        private static void WriteBVarChar(BinaryWriter w, string s)
        {
            w.Write((byte) s.Length);
            w.Write(Encoding.Unicode.GetBytes(s));
        }

        private static void WriteDone(BinaryWriter w, byte nToken, ushort nStatus, ushort nCommand, long nRows)
        {
            w.Write(nToken);
            w.Write(nStatus);
            w.Write(nCommand);
            w.Write(nRows);
        }
    }
}
