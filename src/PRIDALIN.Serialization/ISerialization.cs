/*
 * Sets the contract for objects that write themselves as binary data, either to a BinaryWriter or
 * to a separate byte array, along with delegates that read such data back.
 */
using System.IO;

namespace PRIDALIN.Serialization
{
	public enum e_serialization_tags : ushort
	{
		/// <summary>
		/// This is a tag value held as a ushort, the same type SerializationTag returns.
		/// </summary>
		_string = 10
	}

	// deserializacni delegaty ve dvou provedenich - cely blok dat, binarni proud BinaryReader
	public delegate object DelegateDeserializeBody( byte[] data );
	public delegate object DelegateDeserializeReader( BinaryReader br );

	// serializacni polymorfni interface
	public interface ISerialization
	{
		// unikatni tag serializace
		ushort SerializationTag { get; }

		// serializace dat pro zapis
		void Serialize( BinaryWriter writer );

		// serializace dat pro zapis vraci vetzev bytes
		byte[] Serialize();
	}

}
