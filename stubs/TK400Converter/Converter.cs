// Stand-in for the TK400/CSO serial-to-Ethernet converter (a device): a plain stand-in that lets
// REG-P-Loader and GEN_EthernetLoader run on this machine. It keeps a parameter block and its own
// IP data, answers the UDP identification (port 12000), takes "CSOMAC&IP" (MAC and both CRCs checked)
// and the TCP download on port 1023 (Intel HEX records checked).
// Start: mono TK400Converter.exe [--mac 00-60-35-01-02-03] [--ip 127.0.0.2] [--mask 255.0.0.0] [--acl]
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace TK400Converter
{
    public class Converter
    {
        public byte[] Mac = { 0x00, 0x60, 0x35, 0x01, 0x02, 0x03 };
        public byte[] Block;            // parametrovy blok vcetne CRC (123, s ACL 143 bajtu)
        public byte[] IpData = new byte[16]; // IP, maska, brana, TCP port, UDP port
        public int UdpPort = 12000, TcpPort = 1023;

        // vlastni CRC-16: polynom 0xA001, start 0xFFFF
        public static ushort Crc16(byte[] data, int offset, int count)
        {
            int crc = 0xFFFF;
            for (int i = offset; i < offset + count; i++)
            {
                crc ^= data[i];
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xA001 : crc >> 1;
            }
            return (ushort)crc;
        }

        // CRC za data, nizsi bajt prvni; blok s CRC dava 0
        public static bool CrcOk(byte[] data, int offset, int count)
        {
            return Crc16(data, offset, count) == 0;
        }

        public Converter(byte[] ip, byte[] mask, bool acl)
        {
            int acl_offset = acl ? 20 : 0;
            Block = new byte[123 + acl_offset];
            Encoding.ASCII.GetBytes("REG-P COM SERVER ONLY SW1.0   ").CopyTo(Block, 0);
            Block[30] = 32;
            Encoding.ASCII.GetBytes(DateTime.Today.ToString("dd.MM.yy")).CopyTo(Block, 31);
            Block[39] = 26;
            Put16(Block, 40, Block.Length);
            Block[42] = 101;
            Put16(Block, 43, 515);
            Put16(Block, 45, 62464);
            Put16(Block, 51, 2299);    // REG 115200 Bd
            Block[80] = 200; Block[81] = 50; Block[82] = 6; Block[83] = 6;
            Array.Copy(ip, 0, IpData, 0, 4);
            Array.Copy(mask, 0, IpData, 4, 4);
            Put16(IpData, 12, TcpPort);
            Put16(IpData, 14, UdpPort);
            Array.Copy(IpData, 0, Block, 99 + acl_offset, 12);
            Put16(Block, 111 + acl_offset, TcpPort);
            Block[114 + acl_offset] = 2;
            Put16(Block, 115 + acl_offset, UdpPort);
            Put16(Block, 119 + acl_offset, 0x0103); // verze 1.3
            SetCrc(Block);
        }

        static void Put16(byte[] b, int i, int v) { b[i] = (byte)(v >> 8); b[i + 1] = (byte)v; }

        static void SetCrc(byte[] b)
        {
            ushort crc = Crc16(b, 0, b.Length - 2);
            b[b.Length - 2] = (byte)crc;
            b[b.Length - 1] = (byte)(crc >> 8);
        }

        bool IsMine(byte[] b, int offset)
        {
            return b.Skip(offset).Take(6).SequenceEqual(Mac);
        }

        static bool Starts(byte[] b, int n, string s)
        {
            return n >= s.Length && Encoding.ASCII.GetString(b, 0, s.Length) == s;
        }

        byte[] Answer(string ident, byte[] tail)
        {
            return Encoding.ASCII.GetBytes(ident).Concat(Mac).Concat(tail).ToArray();
        }

        /// <summary>Odpoved na jeden UDP paket (null = bez odpovedi)</summary>
        public byte[] Handle(byte[] p, int n, ref byte[] pending)
        {
            if (Starts(p, n, "CSOMAC&IPIDENTIFICATION") && n >= 29 && IsMine(p, 23))
                return Answer("CSOMAC&IPIDENTIFICATIONOK", Block);
            if (Starts(p, n, "CSOMAC&IP") && n == 9 + 43 + Block.Length && IsMine(p, 9)
                && Encoding.ASCII.GetString(p, 15, 19) == "NBOOT IP PARAMETERS"
                && CrcOk(p, 15, 37) && CrcOk(p, 52, Block.Length))
            {
                pending = p.Skip(9).Take(43 + Block.Length).ToArray();
                return Answer("CSOMAC&IPOK", new byte[0]);
            }
            if (n == 3 && Starts(p, n, "CSO") && pending != null)
            {
                Array.Copy(pending, 25, IpData, 0, 16);
                Array.Copy(pending, 43, Block, 0, Block.Length);
                pending = null;
                Console.WriteLine("new parameters stored: IP " + string.Join(".", IpData.Take(4)));
                return Answer("FLASHING OK", new byte[0]);
            }
            return null;
        }

        public void RunUdp()
        {
            UdpClient udp = new UdpClient();
            udp.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            udp.Client.Bind(new IPEndPoint(IPAddress.Any, UdpPort));
            byte[] pending = null;
            while (true)
            {
                IPEndPoint from = new IPEndPoint(IPAddress.Any, 0);
                byte[] p = udp.Receive(ref from);
                byte[] answer;
                lock (this) answer = Handle(p, p.Length, ref pending);
                if (answer != null) udp.Send(answer, answer.Length, from);
            }
        }

        /// <summary>Kontrola Intel HEX zaznamu (delka, kontrolni soucet, konec :00000001FF)</summary>
        public static bool HexOk(string data)
        {
            bool end = false;
            foreach (string line in data.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (end || line.Length < 11 || line[0] != ':' || line.Length % 2 == 0) return false;
                byte[] b = new byte[(line.Length - 1) / 2];
                for (int i = 0; i < b.Length; i++)
                    if (!byte.TryParse(line.Substring(1 + 2 * i, 2), System.Globalization.NumberStyles.HexNumber, null, out b[i])) return false;
                if (b[0] + 5 != b.Length || b.Sum(x => x) % 256 != 0) return false;
                end = b[3] == 1;
            }
            return end;
        }

        /// <summary>HEX s novymi IP parametry (adresa 0x004B): ident, IP, maska, brana, port, CRC</summary>
        void TakeIpParameters(string text)
        {
            string[] lines = text.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            if (lines.Length == 0 || lines[0].ToUpper() != ":02000004004BAF") return;
            byte[] d = lines.Where(l => l.Substring(7, 2) == "00")
                .SelectMany(l => Enumerable.Range(0, Convert.ToByte(l.Substring(1, 2), 16)).Select(i => Convert.ToByte(l.Substring(9 + 2 * i, 2), 16))).ToArray();
            if (d.Length != 35 || Encoding.ASCII.GetString(d, 0, 19) != "NBOOT IP PARAMETERS" || !CrcOk(d, 0, 35)) return;
            lock (this)
            {
                Array.Copy(d, 19, IpData, 0, 14);
                Array.Copy(d, 19, Block, Block.Length - 24, 12);
                Array.Copy(d, 31, Block, Block.Length - 12, 2);
                SetCrc(Block);
            }
            Console.WriteLine("new IP parameters stored: IP " + string.Join(".", IpData.Take(4)) + ", port " + (IpData[12] * 256 + IpData[13]));
        }

        public void RunTcp()
        {
            TcpListener listener = new TcpListener(IPAddress.Any, TcpPort);
            listener.Start();
            while (true)
            {
                using (TcpClient c = listener.AcceptTcpClient())
                {
                    try { Download(c.GetStream()); }
                    catch (Exception e) { Console.WriteLine("download: " + e.Message); }
                }
            }
        }

        void Download(NetworkStream s)
        {
            StringBuilder data = new StringBuilder();
            byte[] buf = new byte[4096];
            bool started = false;
            int n;
            while ((n = s.Read(buf, 0, buf.Length)) > 0)
            {
                data.Append(Encoding.ASCII.GetString(buf, 0, n));
                string text = data.ToString();
                if (!started && text.StartsWith("TK400 dwnload"))
                {
                    started = true;
                    data.Clear();
                    s.Write(Encoding.ASCII.GetBytes("TK400 ready  "), 0, 13);
                }
                else if (started && text.EndsWith("TK400 complet"))
                {
                    bool ok = HexOk(text.Substring(0, text.Length - 13));
                    if (ok) TakeIpParameters(text);
                    s.Write(Encoding.ASCII.GetBytes(ok ? "TK400 success" : "TK400 failure"), 0, 13);
                    Console.WriteLine("download " + (ok ? "success" : "failure"));
                    return;
                }
            }
        }

        public static void Main(string[] args)
        {
            byte[] ip = { 127, 0, 0, 2 }, mask = { 255, 0, 0, 0 };
            string mac = null;
            bool acl = false;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--mac") mac = args[++i];
                else if (args[i] == "--ip") ip = IPAddress.Parse(args[++i]).GetAddressBytes();
                else if (args[i] == "--mask") mask = IPAddress.Parse(args[++i]).GetAddressBytes();
                else if (args[i] == "--acl") acl = true;
            }
            Converter c = new Converter(ip, mask, acl);
            if (mac != null) c.Mac = mac.Split('-').Select(x => Convert.ToByte(x, 16)).ToArray();
            new Thread(c.RunTcp) { IsBackground = true }.Start();
            Console.WriteLine("TK400 converter stand-in, MAC " + BitConverter.ToString(c.Mac) + ", IP " + new IPAddress(ip) + ", UDP " + c.UdpPort + ", TCP " + c.TcpPort);
            c.RunUdp();
        }
    }
}
