/*
 * Exercises library code without a window: CRC and block building in GEN_Utility and Utility, XML
 * config storage, Intel HEX output, Config, Crypt, Flags, reporting styles and the serializer. The
 * parameter tests share one pattern. InitCRC starts a new block. SaveParameter with its last
 * argument true appends the value big-endian to bDataArray and advances wCRCIndex, and GetCRC
 * returns the checksum over what was appended. With its fourth argument true, the value goes to
 * the XML config instead. Each test uses its own temp file, so settings never leak between tests.
 */
using System;
using System.IO;
using System.Linq;
using PRIDALIN.App;
using PRIDALIN.App.Base;
using PRIDALIN.GEN.Library;
using PRIDALIN.Serialization;
using Xunit;

namespace REGPLoader.Tests
{
    // knihovni logika bez okna a bez hostitele
    [Collection("gui")]
    public class LibraryTests
    {
        static string TempFile(string ext)
        {
            // A Guid in N format gives every call a fresh file name.
            return Path.Combine(Path.GetTempPath(), "regp_" + Guid.NewGuid().ToString("N") + ext);
        }

        static App NewApp(string xml)
        {
            // Points the app's external config at the xml file, so the settings land there.
            App app = new App();
            app.config.SetExtConfFile(xml);
            return app;
        }

        [Fact]
        public void Crc16OverKnownBytesAndAppendedCrcGivesZero()
        {
            GEN_Utility u = new GEN_Utility(NewApp(TempFile(".xml")));
            u.InitCRC();
            u.SaveParameter("s", "p", "123456789", false, true);
            ushort crc = u.GetCRC();
            Assert.Equal(0x4B37, crc); // CRC-16, polynom 0xA001, start 0xFFFF

            u.InitCRC();
            u.SaveParameter("s", "p", "123456789", false, true);
            // Appending the CRC low byte first, then the high byte, brings the running CRC over
            // the whole sequence to 0. A receiver can check a block with its CRC attached this
            // way.
            u.SaveParameter("s", "lo", (byte)(crc & 0xFF), false, true);
            u.SaveParameter("s", "hi", (byte)(crc >> 8), false, true);
            Assert.Equal(0, u.GetCRC());
        }

        [Fact]
        public void ParameterTypesGoBigEndianIntoTheBlock()
        {
            GEN_Utility u = new GEN_Utility(NewApp(TempFile(".xml")));
            u.InitCRC();
            u.SaveParameter("s", "b", true, false, true);
            u.SaveParameter("s", "w", (ushort)0x1234, false, true);
            u.SaveParameter("s", "i", 0x5678, false, true);
            u.SaveParameter("s", "d", (uint)0x9ABCDEF0, false, true);
            u.SaveParameter("s", "a", new byte[] { 7, 8 }, false, true);
            // Widths per type: bool 1 byte, ushort 2, int 2 (0x5678 as 56 78), uint 4, and a byte
            // array copied as it is.
            Assert.Equal(new byte[] { 1, 0x12, 0x34, 0x56, 0x78, 0x9A, 0xBC, 0xDE, 0xF0, 7, 8 }, u.bDataArray.Take(u.wCRCIndex).ToArray());

            // Int32 mimo 0..65535: dolnich 16 bitu, bez chyby a bez vypadku z bloku
            Utility g = new Utility(null);
            // Runs on the UI thread under Dialogs so that any message box this Utility shows would
            // be answered and recorded; the assert requires that none appear.
            Gui.Run(() =>
            {
                using (Dialogs d = new Dialogs())
                {
                    g.InitCRC();
                    g.SaveParameter("s", "n", -2, false, true);
                    g.SaveParameter("s", "m", 70000, false, true);
                    Assert.Empty(d.Texts);
                }
            });
            // -2 keeps its low 16 bits, 0xFFFE, and 70000 = 0x11170 keeps 0x1170.
            Assert.Equal(new byte[] { 0xFF, 0xFE, 0x11, 0x70 }, g.bDataArray.Take(g.wCRCIndex).ToArray());
        }

        [Fact]
        public void SaveParameterIntoXmlConfigAndReadItBack()
        {
            string xml = TempFile(".xml");
            App app = NewApp(xml);
            GEN_Utility u = new GEN_Utility(app);
            // Fourth argument true, fifth false: the value goes into the config and not into the
            // block.
            u.SaveParameter("Params", "Flag", true, true, false);
            u.SaveParameter("Params", "Byte", (byte)200, true, false);
            u.SaveParameter("Params", "Word", (ushort)60000, true, false);
            u.SaveParameter("Params", "Long", (uint)4000000000, true, false);
            u.SaveParameter("Params", "Name", "TK400", true, false);
            // SaveExt writes the config to disk so that a new App on the same file can read it.
            app.config.SaveExt();

            GEN_Utility r = new GEN_Utility(NewApp(xml));
            r.InitCRC();
            // The last argument of each Read call is the default, returned for a missing key, as
            // Missing shows.
            Assert.True(r.ReadBooleanParameter("Params", "Flag", false));
            Assert.Equal(200, r.ReadByteParameter("Params", "Byte", 1));
            Assert.Equal(60000, r.ReadWordParameter("Params", "Word", 1));
            Assert.Equal(4000000000u, r.ReadLongParameter("Params", "Long", 1));
            Assert.Equal("TK400", r.ReadStringParameter("Params", "Name", ""));
            Assert.Equal("def", r.ReadStringParameter("Params", "Missing", "def"));
            Assert.Equal(0, r.wCRCIndex); // do bloku nic nepridano
        }

        // kontrolni soucet Intel HEX zaznamu: soucet vsech bajtu = 0
        static void AssertHexRecords(string[] lines)
        {
            // A record is a colon followed by hex pairs. The first byte is the data count, and
            // five more bytes make up the record (count, two address bytes, type, checksum). For
            // example, :020000040012E8 has 7 bytes for a count of 2, and 02+04+12+E8 = 0x100 sums
            // to 0 mod 256.
            foreach (string l in lines)
            {
                Assert.StartsWith(":", l);
                // (Length - 1) / 2 pairs follow the colon.
                byte[] b = Enumerable.Range(0, (l.Length - 1) / 2).Select(i => Convert.ToByte(l.Substring(1 + 2 * i, 2), 16)).ToArray();
                Assert.Equal(b[0] + 5, b.Length);
                Assert.Equal(0, b.Sum(x => x) & 0xFF);
            }
        }

        [Fact]
        public void IntelHexFileFromTheParameterBlock()
        {
            GEN_Utility u = new GEN_Utility(NewApp(TempFile(".xml")));
            u.InitCRC();
            // The 20 bytes are F0..FF and then F0..F3, since i % 16 wraps at 16.
            for (int i = 0; i < 20; i++) u.SaveParameter("s", "p" + i, (byte)(0xF0 + i % 16), false, true);
            string file = TempFile(".hex");
            // 0x0012 becomes the extended linear address record on the first line.
            u.SaveHexFile(0x0012, file);
            string[] lines = File.ReadAllText(file).Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
            Assert.Equal(":020000040012E8", lines[0]);
            // Each record carries at most 16 data bytes, so the last 4 go into a second record at
            // offset 0x0010, and :00000001FF ends the file.
            Assert.Equal(":10000000F0F1F2F3F4F5F6F7F8F9FAFBFCFDFEFF78", lines[1]);
            Assert.Equal(":04001000F0F1F2F3", lines[2].Substring(0, 17));
            Assert.Equal(":00000001FF", lines[3]);
            AssertHexRecords(lines);

            // Utility (General) dava tentyz soubor
            Utility g = new Utility(null);
            g.InitCRC();
            for (int i = 0; i < 20; i++) g.SaveParameter("s", "p" + i, (byte)(0xF0 + i % 16), false, true);
            string file2 = TempFile(".hex");
            g.SaveHexFile(0x0012, file2);
            // For the same input, both utility classes must give identical text and the same CRC.
            Assert.Equal(File.ReadAllText(file), File.ReadAllText(file2));
            Assert.Equal(u.GetCRC(), g.GetCRC());
        }

        [Fact]
        public void ConfigOnExternalXmlFile()
        {
            string xml = TempFile(".xml");
            Config c = new Config();
            c.SetExtConfFile(xml);
            // On a new file, unknown keys read as null.
            Assert.Null(c.GetValue("global.none"));
            Assert.False(c.ExistsKey("a.b"));

            c.SetValue("a.b.c", "1");
            c.SetValue("a.b.d", "2");
            c.SetUserValue("color", "red");
            c.SetCryptValue("a.secret", "pwd");
            // Each SetValue is written to the file at once, and the encrypted value does not
            // appear there as pwd.
            Assert.Contains("value=\"1\"", File.ReadAllText(xml));
            Assert.DoesNotContain("pwd", File.ReadAllText(xml));

            Config c2 = new Config();
            c2.LoadExtConfFile(xml);
            Assert.Equal("1", c2.GetValue("A.B.C")); // klice bez ohledu na velikost
            Assert.True(c2.ExistsKey("a.b.d"));
            // Child names are returned in order; a missing path gives null, as below.
            Assert.Equal(new[] { "c", "d" }, c2.GetKeys("a.b"));
            Assert.Equal("2", c2.GetAllValues("a.b")["d"]);
            Assert.Equal(2, c2.GetAllValuesArrayList("a.b").Count);
            Assert.Equal("red", c2.GetUserValue("color"));
            Assert.Equal("pwd", c2.GetCryptValue("a.secret"));
            Assert.Null(c2.GetKeys("x.y"));

            Assert.Null(c2.GetValue("a.b.x.c")); // chybi prostredni cast klice: ne uzel a.b.c
            Assert.Equal(Log.eDestination.all, c2.LogDestination("Modul")); // bez ulozene hodnoty plati 255
            // Reading LogDestination stored the default 255 under that key.
            Assert.Equal("255", c2.GetValue("global.log.module_destination.Modul"));

            // Deleting a key removes everything below it too.
            c2.DelKey("a.b");
            Assert.Null(c2.GetValue("a.b.c"));

            // soubor s XML deklaraci a komentarem pred korenem
            File.WriteAllText(xml, "<?xml version=\"1.0\"?>\n<!-- nastaveni -->\n<config><a><b value=\"3\"/></a></config>");
            Config c3 = new Config();
            c3.LoadExtConfFile(xml);
            Assert.Equal("3", c3.GetValue("a.b"));
            c3.SetValue("a.n", "4");
            Assert.Equal("4", c3.GetValue("a.n"));
            Assert.Contains("value=\"4\"", File.ReadAllText(xml));
        }

        [Fact]
        public void ConfigSqlConnectStringOnlyWithServerDatabaseAndUser()
        {
            Config c = new Config();
            c.SetExtConfFile(TempFile(".xml"));
            c.SQL_Server = "srv";
            c.SQL_Database = "db";
            // With no user set, there is no connect string yet.
            Assert.Null(c.SQL_ConnectString);
            c.SQL_User = "sa";
            c.SQL_Password = "pw";
            // The password appears in the string as entered, while the config keeps it encrypted,
            // as the Decrypt of the stored value shows.
            Assert.Equal("server=srv;database=db;uid=sa;password=pw;", c.SQL_ConnectString);
            Assert.Equal("pw", Crypt.Decrypt(c.GetValue("global.sql_connection.password")));
        }

        [Fact]
        public void CryptRoundTripAndBrokenInput()
        {
            // Non-ASCII characters must survive the round trip.
            string enc = Crypt.Encrypt("Heslo 123 ěšč");
            Assert.NotEqual("", enc);
            Assert.NotEqual("Heslo 123 ěšč", enc);
            Assert.Equal("Heslo 123 ěšč", Crypt.Decrypt(enc));
            // Input that cannot be decoded gives an empty string, not an exception.
            Assert.Equal("", Crypt.Decrypt("not base64!"));
        }

        [Fact]
        public void FlagsRespectEnabledBits()
        {
            Flags f = new Flags(0);
            f.SetEnabledFlags(1, 2, 4);
            f.SetFlags(1, 3, 4);
            // Only enabled bits reach Value: 1 and 4, i.e. 2 + 16 = 18.
            Assert.Equal((1L << 1) | (1L << 4), f.Value); // bit 3 neni povolen
            Assert.True(f.FlagOn(3));
            Assert.True(f.OneOfFlagsOn(0, 4));
            Assert.False(f.AllFlagsOn(1, 2));
            Assert.True(f.AllFlagsOff(0, 2));
            Assert.True(f.OneOfFlagsOff(1, 2));
            f.ClearFlag(4);
            Assert.True(f.FlagOff(4));
            Assert.False(f.FlagOn(64));
            // Bit 63 is written first: X for bits that are not enabled, 0 or 1 for enabled ones.
            // After clearing bit 4, bits 4..0 read 0 X 0 1 X.
            Assert.Equal(new string('X', 59) + "0X01X", f.ToStringBin());
            f.Value = 0xFF;
            // Assigning Value also masks it to the enabled bits: 0xFF becomes 2 + 4 + 16 = 22,
            // printed in decimal.
            Assert.Equal("22", f.ToString());
        }

        [Fact]
        public void ReportingItemsAndStyles()
        {
            Assert.Equal("abc", new ReportingDataItem("abc").Value);
            // The name is stored trimmed.
            ReportingStyle s = new ReportingStyle(" bold ");
            s.SetItem(new ReportingStyleItem((e_reporting_style_types)1, " a "));
            // A second item of type 1 replaces the first, so the count stays at 2 and type 1 shows
            // b.
            s.SetItem(new ReportingStyleItem((e_reporting_style_types)1, "b"));
            s.SetItem(new ReportingStyleItem((e_reporting_style_types)2, "c"));
            Assert.Equal("bold", s.Name);
            Assert.Equal("bold, items_count=2, 1=b, 2=c", s.ToString());
        }

        [Fact]
        public void SerializatorStringAndRegisteredTypes()
        {
            Serializator s = new Serializator();
            byte[] data = "Zprava ěš".Serialize();
            Assert.Equal(10, BitConverter.ToUInt16(data, 0));
            Assert.Equal("Zprava ěš", s.Deserialize(data));
            Assert.Equal("Zprava ěš", StringExtensions.Deserialize(new BinaryReader(new MemoryStream(data))));
            Assert.True(s.CanProcess(typeof(string)));
            // The Serializator gives the same bytes as the string extension method.
            Assert.Equal(data, s.Serialize("Zprava ěš"));

            Point2 p = new Point2 { X = 42 };
            Assert.False(s.CanProcess(p));
            Assert.Null(s.Serialize(p));
            // Point2 is refused until AddEnabledType registers it; registering it a second time
            // returns false.
            Assert.True(s.AddEnabledType(typeof(Point2)));
            Assert.False(s.AddEnabledType(typeof(Point2)));
            Assert.Equal(42, ((Point2)s.Deserialize(s.Serialize(p))).X);
            // Bytes whose leading value matches no known type give null.
            Assert.Null(s.Deserialize(new byte[] { 99, 0 }));
        }
    }

    // serializovatelny typ pro testy
    class Point2 : ISerialization
    {
        /// <summary>
        /// The static and the instance tag return the same 77.
        /// </summary>
        public static ushort GetSerializationTag() { return 77; }
        public ushort SerializationTag { get { return 77; } }
        public int X;
        /// <summary>
        /// Writes the tag as UInt16 and then X as Int32. Deserialize skips the tag and reads X, so
        /// this order must hold on both sides.
        /// </summary>
        public void Serialize(BinaryWriter w) { w.Write(SerializationTag); w.Write(X); }
        public byte[] Serialize() { MemoryStream ms = new MemoryStream(); Serialize(new BinaryWriter(ms)); return ms.ToArray(); }
        public static object Deserialize(byte[] data) { return Deserialize(new BinaryReader(new MemoryStream(data))); }
        public static object Deserialize(BinaryReader br) { br.ReadUInt16(); return new Point2 { X = br.ReadInt32() }; }
    }
}
