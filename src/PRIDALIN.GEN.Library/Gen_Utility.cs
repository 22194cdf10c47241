/*
 * Collects parameter values into a fixed 65535-byte buffer, optionally mirrors them as text in the
 * application's configuration, and turns the buffer into a CRC or an Intel HEX file. SaveParameter
 * routes each value to app.config under a "Section.Name" key, to AddToCRC, or to both. AddToCRC
 * appends the value's bytes at wCRCIndex and advances it. bDataArray and wCRCIndex are the shared
 * state: GetCRC and BinToHex read exactly the first wCRCIndex bytes. InitCRC must run before a new
 * series of SaveParameter calls, because it resets both the fill position and the CRC register.
 * The Read*Parameter methods turn stored configuration text back into typed values, falling back
 * to a caller-supplied default.
 */
using System;
using System.Windows.Forms;
using System.IO;

namespace PRIDALIN.GEN.Library
{
    public class GEN_Utility
    {
        private PRIDALIN.App.App app;
        private UInt16 wCRC;
        private UInt16 wPolynom;
        /// <summary>
        /// Number of bytes written into bDataArray so far, which is also the index of the next
        /// write; callers can read it as the payload length.
        /// </summary>
        public UInt16 wCRCIndex;
        /// <summary>
        /// Its 65535 length caps what AddToCRC can append, which keeps every BinToHex address
        /// within 16 bits.
        /// </summary>
        public Byte[] bDataArray;
        private String sHexString;

        public GEN_Utility(PRIDALIN.App.App app)
        {
            this.app = app;
            bDataArray = new Byte[65535];
        }

        /// <summary>
        /// Starts a new payload: rewinds the fill position so earlier bytes are overwritten, and
        /// seeds the register with 0xFFFF and the reflected polynomial 0xA001 (the CRC-16/MODBUS
        /// parameters).
        /// </summary>
        public void InitCRC()
        {
            wCRCIndex = 0;
            wCRC = 0xffff;
            wPolynom = 0xa001;
        }

        /// <summary>
        /// Processes bytes 0 to wCRCIndex-1 least significant bit first: XOR in the byte, then
        /// eight right shifts, XORing 0xA001 whenever the bit shifted out was 1. The register is
        /// not reset here, so a second call without InitCRC continues from the previous result and
        /// returns a different value.
        /// </summary>
        public UInt16 GetCRC()
        {
            Byte bCarry;

            for (UInt16 wIndex = 0; wIndex < wCRCIndex; wIndex++)
            {
                wCRC = Convert.ToUInt16(wCRC ^ bDataArray[wIndex]);
                for (Byte bShiftIndex = 1; bShiftIndex <= 8; bShiftIndex++)
                {
                    bCarry = Convert.ToByte(wCRC & 0x01);
                    wCRC = Convert.ToUInt16(wCRC >> 1);
                    if (bCarry == 1)
                    {
                        wCRC = Convert.ToUInt16(wCRC ^ wPolynom);
                    }
                }
            }

            return wCRC;
        }

        /// <summary>
        /// Appends big-endian bytes chosen by runtime type name: Boolean as 0 or 1, Byte as is,
        /// Byte[] element by element, UInt16 as two bytes, Int32 truncated to 16 bits, UInt32 as
        /// four bytes, String one byte per character. Other types append nothing. A null value or
        /// running past the buffer end throws inside the try; the error goes to a message box, and
        /// bytes already written stay counted.
        /// </summary>
        private void AddToCRC(Object ParameterValue)
        {
            try
            {
                UInt16 wTemp;
                UInt32 dwTemp;
                String sTemp;

                Byte[] bArrayTemp;

                switch (ParameterValue.GetType().Name)
                {
                    case "Boolean":
                        if (Convert.ToBoolean(ParameterValue) == true)
                        {
                            bDataArray[wCRCIndex] = 1;
                        }
                        else
                        {
                            bDataArray[wCRCIndex] = 0;
                        }
                        wCRCIndex++;
                        break;
                    case "Byte[]":
                        bArrayTemp = (Byte[])ParameterValue;
                        foreach (Byte arrayEntry in bArrayTemp)
                        {
                            bDataArray[wCRCIndex] = arrayEntry;
                            wCRCIndex++;
                        }
                        break;
                    case "Byte":
                        bDataArray[wCRCIndex] = Convert.ToByte(ParameterValue);
                        wCRCIndex++;
                        break;
                    case "UInt16":
                        wTemp = Convert.ToUInt16(ParameterValue);
                        bDataArray[wCRCIndex] = Convert.ToByte((wTemp & 0xFF00) >> 8);
                        wCRCIndex++;
                        bDataArray[wCRCIndex] = Convert.ToByte(wTemp & 0x00FF);
                        wCRCIndex++;
                        break;
                    case "Int":
                    case "Int32":
                        // unchecked keeps only the low 16 bits: -1 becomes 0xFFFF (FF FF), and
                        // 70000 (0x11170) becomes 0x1170 (11 70).
                        wTemp = unchecked((UInt16)Convert.ToInt32(ParameterValue));
                        bDataArray[wCRCIndex] = Convert.ToByte((wTemp & 0xFF00) >> 8);
                        wCRCIndex++;
                        bDataArray[wCRCIndex] = Convert.ToByte(wTemp & 0x00FF);
                        wCRCIndex++;
                        break;
                    case "UInt32":
                        dwTemp = Convert.ToUInt32(ParameterValue);
                        bDataArray[wCRCIndex] = Convert.ToByte((dwTemp & 0xFF000000) >> 24);
                        wCRCIndex++;
                        bDataArray[wCRCIndex] = Convert.ToByte((dwTemp & 0x00FF0000) >> 16);
                        wCRCIndex++;
                        bDataArray[wCRCIndex] = Convert.ToByte((dwTemp & 0x0000FF00) >> 8);
                        wCRCIndex++;
                        bDataArray[wCRCIndex] = Convert.ToByte(dwTemp & 0x000000FF);
                        wCRCIndex++;
                        break;
                    case "String":
                        sTemp = (String)ParameterValue;
                        foreach (Char entry in sTemp)
                        {
                            // The cast keeps only the character's low 8 bits.
                            bDataArray[wCRCIndex] = (Byte)entry;
                            wCRCIndex++;
                        }
                        break;
                }


            }
            catch (Exception e)
            {
                MessageBox.Show("AddToCRC error " + e.Message);
            }
        }

        /// <summary>
        /// Emits an extended linear address record (type 04) carrying AddressExtension, then data
        /// records of up to 16 bytes from address 0, then the end-of-file record. Each checksum is
        /// the two's complement of the byte sum of count, address, type and data.
        /// </summary>
        private void BinToHex(UInt16 AddressExtension) // only valid up to 64k
        {

            sHexString = ":02000004" + Microsoft.VisualBasic.Strings.Right("0000" + Microsoft.VisualBasic.Conversion.Hex(AddressExtension), 4);
            // The type-04 record sums to 02 + 00 00 + 04 + both address bytes = 6 + high + low,
            // and 1 + ~x equals -x. For AddressExtension 0x0001 the sum is 7, and Right keeps
            // "F9".
            sHexString += Microsoft.VisualBasic.Strings.Right(Microsoft.VisualBasic.Conversion.Hex(1 + ~(6 + (AddressExtension & 0xff) + (AddressExtension >> 8) & 0xff)), 2) + "\r\n";

            UInt32 wIndex = 0;
            UInt16 wAddress = 0;
            String sRecord;
            Byte bShiftIndex;

            // wCRCIndex does not change inside the loop, so it only guards an empty buffer. The
            // last record, short or not, always leaves through the else branch.
            while (wCRCIndex != 0)
            {
                sRecord = ":10";
                sRecord += Microsoft.VisualBasic.Strings.Right("000" + Microsoft.VisualBasic.Conversion.Hex(wAddress), 4);
                sRecord += "00";
                // The accumulator starts with the two address bytes; the length byte is added
                // after the data loop, once the count is known.
                wIndex = Convert.ToUInt32((wAddress & 0xff) + (wAddress >> 8) & 0xff);

                for (bShiftIndex = 1; bShiftIndex <= 16; bShiftIndex++)
                {
                    sRecord += Microsoft.VisualBasic.Strings.Right("0" + Microsoft.VisualBasic.Conversion.Hex(bDataArray[wAddress]), 2);
                    wIndex += bDataArray[wAddress];
                    wAddress++;
                    if (wAddress == wCRCIndex)
                    {
                        break;
                    }
                }
                // bShiftIndex reaches 17 only when 16 bytes were copied before the end of data.
                // Adding 17 and then taking ~x + 2 equals -(sum + 16), the checksum including the
                // length byte. Example: address 0x0010 with sixteen zero bytes sums to 0x20 and
                // gives E0.
                if (bShiftIndex == 17)
                {
                    wIndex += bShiftIndex;
                    wIndex = ~wIndex + 2;
                    sRecord += Microsoft.VisualBasic.Strings.Right("0" + Microsoft.VisualBasic.Conversion.Hex(Convert.ToByte(wIndex & 0xff)), 2);
                    sRecord += "\r\n";
                    sHexString += sRecord;
                    continue;
                }
                else
                {
                    // The final record holds n = bShiftIndex bytes. The ":10" prefix is replaced
                    // by the real count, and adding n + 1 before ~x + 2 yields -(sum + n). A
                    // buffer of exactly 16·k bytes also ends here, with n = 16.
                    sRecord = ":" + Microsoft.VisualBasic.Strings.Right("0" + Microsoft.VisualBasic.Conversion.Hex(bShiftIndex), 2) + Microsoft.VisualBasic.Strings.Right(sRecord, Microsoft.VisualBasic.Strings.Len(sRecord) - 3);
                    wIndex += Convert.ToUInt32(bShiftIndex + 1);
                    wIndex = ~wIndex + 2;
                    sRecord += Microsoft.VisualBasic.Strings.Right("0" + Microsoft.VisualBasic.Conversion.Hex(Convert.ToByte(wIndex & 0xff)), 2);
                    sRecord += "\r\n";
                    sHexString += sRecord;
                    break;
                }
            }
            sHexString += ":00000001FF\r\n";
        }

        public void SaveHexFile(UInt16 AddressExtension, String FileName)
        {
            // BinToHex rebuilds sHexString from the current buffer; deleting the file first makes
            // the append produce a file holding only this image.
            BinToHex(AddressExtension);
            if (File.Exists(FileName)) File.Delete(FileName);
            File.AppendAllText(FileName, sHexString);
        }

        public void SaveHexFile(UInt16 AddressExtension)
        {
        }

        public void SaveBinaryFile()
        {
        }

        /// <summary>
        /// Call order fixes the binary layout, because each value is appended right after the
        /// previous one. The XML side stores only the value's Convert.ToString text.
        /// </summary>
        public void SaveParameter(String SectionName, String ParameterName, Object ParameterValue, Boolean SaveToXMLFile, Boolean SaveToBinaryFile)
        {
            if (SaveToXMLFile == true)
            {
                app.config.SetValueNoSave(SectionName + "." + ParameterName, Convert.ToString(ParameterValue));
            }

            if (SaveToBinaryFile == true)
            {
                AddToCRC(ParameterValue);
            }
        }

        /// <summary>
        /// A null lookup returns DefaultValue; otherwise the text is converted, so unparsable text
        /// throws instead of falling back. The other Read*Parameter methods follow the same
        /// pattern.
        /// </summary>
        public Boolean ReadBooleanParameter(String SectionName, String ParameterName, Boolean DefaultValue)
        {
            String sTemp = app.config.GetValue(SectionName + "." + ParameterName);
            if (sTemp != null)
            {
                return Convert.ToBoolean(sTemp);
            }
            else
            {
                return DefaultValue;
            }
        }

        public String ReadStringParameter(String SectionName, String ParameterName, String DefaultValue)
        {
            String sTemp = app.config.GetValue(SectionName + "." + ParameterName);
            if (sTemp != null)
            {
                return sTemp;
            }
            else
            {
                return DefaultValue;
            }
        }

        public Byte ReadByteParameter(String SectionName, String ParameterName, Byte DefaultValue)
        {
            String sTemp = app.config.GetValue(SectionName + "." + ParameterName);
            if (sTemp != null)
            {
                return Convert.ToByte(sTemp);
            }
            else
            {
                return DefaultValue;
            }
        }

        public UInt16 ReadWordParameter(String SectionName, String ParameterName, UInt16 DefaultValue)
        {
            String sTemp = app.config.GetValue(SectionName + "." + ParameterName);
            if (sTemp != null)
            {
                return Convert.ToUInt16(sTemp);
            }
            else
            {
                return DefaultValue;
            }
        }

        public UInt32 ReadLongParameter(String SectionName, String ParameterName, UInt32 DefaultValue)
        {
            String sTemp = app.config.GetValue(SectionName + "." + ParameterName);
            if (sTemp != null)
            {
                return Convert.ToUInt32(sTemp);
            }
            else
            {
                return DefaultValue;
            }
        }
    }
}
