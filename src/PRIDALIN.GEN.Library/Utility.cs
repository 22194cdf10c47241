/*
 * Provides the same buffer, CRC-16 and Intel HEX machinery as GEN_Utility, but with no
 * configuration store: SaveParameter only appends values to bDataArray. Output names come from
 * ParameterFileDirectory and ParameterFileName. A typical sequence is InitCRC, a series of
 * SaveParameter calls, then GetCRC and SaveHexFile or SaveBinaryFile, all sharing bDataArray and
 * wCRCIndex.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Microsoft.VisualBasic; //(add a reference to Microsoft.VisualBasic.dll)
namespace PRIDALIN.GEN.Library
{
	public class Utility
	{
		private UInt16 wCRC;
		private UInt16 wPolynom;
		public UInt16 wCRCIndex;
		public Byte[] bDataArray;
		private String sHexString;

		private Object myGlobal;
		/// <summary>
		/// Both must be set before the argument-less SaveHexFile or SaveBinaryFile is called.
		/// </summary>
		public String ParameterFileDirectory = "";
		public String ParameterFileName = "";

		public Utility(Object myGlobal)
		{
			bDataArray = new Byte[65535];
		}

		public void InitCRC()
		{
			wCRCIndex = 0;
			wCRC = 0xffff;
			wPolynom = 0xa001;
		}

		/// <summary>
		/// The register carries over between calls, so call InitCRC before each fresh checksum.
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
		/// Appends big-endian bytes by runtime type name; unknown types add nothing, and a null
		/// value or overflow is shown in a message box instead of thrown.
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

		private void BinToHex(UInt16 AddressExtension) // only valid up to 64k
		{
			// Pads on the left and keeps the last four digits, so AddressExtension 0x1A becomes
			// "001A".
			String sTemp = "0000" + Convert.ToString(AddressExtension, 16).ToUpper();
			sHexString = ":02000004" + sTemp.Substring(sTemp.Length - 4, 4); // extended linear address
			// A negative 1 + ~x prints as eight hex digits; keeping the last two gives the
			// checksum byte.
			sTemp = "00" + Convert.ToString(1 + ~(6 + (AddressExtension & 0xff) + (AddressExtension >> 8) & 0xff), 16).ToUpper();
			sHexString = sHexString + sTemp.Substring(sTemp.Length - 2, 2) + "\r\n"; // checksum

			UInt32 wIndex = 0;
			UInt16 wAddress = 0;
			String sRecord;
			Byte bShiftIndex;

			while (wCRCIndex != 0)
			{
				sRecord = ":10"; //16 bytes
				sTemp = "000" + Convert.ToString(wAddress, 16).ToUpper();
				sRecord += sTemp.Substring(sTemp.Length - 4, 4); // record address
				sRecord += "00";
				wIndex = Convert.ToUInt32((wAddress & 0xff) + (wAddress >> 8) & 0xff);

				for (bShiftIndex = 1; bShiftIndex <= 16; bShiftIndex++)
				{
					sTemp = "0" + Convert.ToString(bDataArray[wAddress], 16).ToUpper();
					sRecord += sTemp.Substring(sTemp.Length - 2, 2);
					wIndex += bDataArray[wAddress];
					wAddress++;
					if (wAddress == wCRCIndex)
					{
						break;
					}
				}
				// Adding 17 and then taking ~x + 2 gives the two's complement of the sum,
				// including the 0x10 length byte.
				if (bShiftIndex == 17)
				{
					wIndex += bShiftIndex;
					wIndex = ~wIndex + 2;
					sTemp = "0" + Convert.ToString(Convert.ToByte(wIndex & 0xff), 16).ToUpper();
					sRecord += sTemp.Substring(sTemp.Length - 2, 2);
					sRecord += "\r\n";
					sHexString += sRecord;
					continue;
				}
				else
				{
					sTemp = "0" + Convert.ToString(bShiftIndex, 16).ToUpper();
					// Substring(3) drops ":10" so the record carries the real count, e.g. "05" for
					// a five-byte tail.
					sRecord = ":" + sTemp.Substring(sTemp.Length - 2, 2) + sRecord.Substring(3);
					wIndex += Convert.ToUInt32(bShiftIndex + 1);
					wIndex = ~wIndex + 2;
					sTemp = "0" + Convert.ToString(Convert.ToByte(wIndex & 0xff), 16).ToUpper();
					sRecord = sRecord + sTemp.Substring(sTemp.Length - 2, 2) + "\r\n";
					sHexString += sRecord;
					break;
				}
			}
			sHexString += ":00000001FF\r\n";
		}

		public void SaveHexFile(UInt16 AddressExtension, String FileName)
		{
			BinToHex(AddressExtension);
			if (File.Exists(FileName)) File.Delete(FileName);
			File.AppendAllText(FileName, sHexString);
		}

		public void SaveHexFile(UInt16 AddressExtension)
		{
			// Drops the last three characters and adds "HEX", so "PARAM.XML" becomes "PARAM.HEX";
			// a name shorter than three characters throws.
			String sFileNameOUT = ParameterFileName.Substring(0, ParameterFileName.Length - 3) + "HEX";
			SaveHexFile(AddressExtension, ParameterFileDirectory + "\\" + sFileNameOUT);
		}

		public void SaveBinaryFile()
		{
			String sFileNameOUT = ParameterFileName.Substring(0, ParameterFileName.Length - 3) + "BIN";
			String sDir = ParameterFileDirectory + "\\" + sFileNameOUT;
			// Writes all 65535 bytes of bDataArray, not just the first wCRCIndex, so the file size
			// is always the same.
			File.WriteAllBytes(sDir, bDataArray);
		}

		public void SaveParameter(String SectionName, String ParameterName, Object ParameterValue, Boolean SaveToXMLFile, Boolean SaveToBinaryFile)
		{
			if (SaveToBinaryFile == true)
			{
				AddToCRC(ParameterValue);
			}
		}
	}
}
