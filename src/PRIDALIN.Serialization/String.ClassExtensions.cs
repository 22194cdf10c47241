/*
 * Gives string the tag and Serialize/Deserialize members that Serializator expects, since
 * Serializator maps string to this class. The format is the tag as two little-endian bytes,
 * followed by BinaryWriter's length-prefixed UTF-8 string. Deserialize(byte[]) returns null for
 * null input. Deserialize(BinaryReader) returns null when the leading tag is not the string tag.
 */
using System;
using System.IO;

namespace PRIDALIN.Serialization
{
	public static class StringExtensions
	{
		// tag serializace
		public static ushort GetSerializationTag()
		{
			return (ushort)e_serialization_tags._string;
		}

		// extended metody pro string
		public static byte[] Serialize( this String value )
		{
			byte[] result = null;

			MemoryStream ms = new MemoryStream();
			BinaryWriter bw = new BinaryWriter(ms);
			value.Serialize(bw);
			result = new byte[ms.Length];
			Array.Copy(ms.GetBuffer(),result,ms.Length);		
			return result;
		}

		public static void Serialize( this String value, BinaryWriter bw )
		{
			bw.Write( GetSerializationTag() );
			// For example, "ab" becomes 5 bytes: the 2 tag bytes, the length byte 2, and then 'a'
			// and 'b'.
			bw.Write( value );
		}

		public static string Deserialize( byte[] data )
		{
			string result = null;

			if( data == null )
				return null;

			BinaryReader br = new BinaryReader( new MemoryStream(data) );
			result = Deserialize(br);
			return result;
		}

		public static string Deserialize( BinaryReader br )
		{
			string result = null;

			e_serialization_tags tag = (e_serialization_tags)br.ReadUInt16();
			if( tag == e_serialization_tags._string )
			{
				result = br.ReadString();
			}
			return result;
		}
	}
}
