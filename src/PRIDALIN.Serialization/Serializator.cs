/*
 * Maps each registered type's ushort tag to its deserialization delegates, and turns objects into
 * tagged byte arrays and back. A type registers through AddEnabledType, which reads the tag from
 * the type's public static GetSerializationTag and binds its static Deserialize(byte[]) and
 * Deserialize(BinaryReader). The string type is handled through StringExtensions. Serialize lets
 * the value write itself, tag first, through its own Serialize(BinaryWriter). Deserialize reads
 * those first two bytes back to pick the delegate.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Reflection;

namespace PRIDALIN.Serialization
{
	public class deserialize_delegates
	{
		public Delegate delegate_body = null;
		public Delegate delegate_reader = null;
	}
	
	public class Serializator
	{
		// registracni slovnik delegat
		Dictionary<ushort,deserialize_delegates> register = new Dictionary<ushort, deserialize_delegates>();

		public Serializator()
		{
			// registrace prvnotni typu pro serilaiyaci
			AddEnabledType(typeof(string));
		}

		// registrace dalsich typu pro serilaiyaci
		public bool AddEnabledType( Type type )
		{
			Type tp = type;
			try
			{
				// zalozeni TAGu
				if(tp.Equals(typeof(string)))
					tp = typeof(StringExtensions);

				// najit TAG
				MethodInfo mi = tp.GetMethod("GetSerializationTag");
				// A type without a public GetSerializationTag cannot be registered.
				if(mi==null)
					return false;
				// The unboxing cast needs the method to return exactly ushort. If it returns an
				// int, for example, the InvalidCastException reaches the outer catch and
				// registration gives false.
				ushort new_tag = (ushort)mi.Invoke(null,null);
				// A tag that is already registered keeps its first entry, and the second type is
				// refused.
				if( register.ContainsKey(new_tag) )
					return false;

				deserialize_delegates d_delegates = new deserialize_delegates();
			
				MethodInfo b = null;

				// delegata typu 1
				try
				{ 
					// Both Deserialize overloads must exist. The return false inside this try
					// leaves the whole method, but an exception from CreateDelegate is swallowed
					// and leaves that delegate null.
					b = tp.GetMethod("Deserialize",new Type[]{typeof(byte[])});
					if( b == null )
						return false;
					d_delegates.delegate_body = Delegate.CreateDelegate(typeof(DelegateDeserializeBody),b);
				}
				catch
				{
				}

				b = null;

				// delegata typu 2
				try
				{  
					b = tp.GetMethod("Deserialize",new Type[]{typeof(BinaryReader)});
					if( b == null )
						return false;
					d_delegates.delegate_reader = Delegate.CreateDelegate(typeof(DelegateDeserializeReader),b);
				}
				catch
				{
				}

				// registrace delegat
				register.Add( new_tag, d_delegates );
				return true;
			}
			catch( Exception )
			{
				return false;
			}
		}

		// kontrola, zda se muze typ serializovat
		public bool CanProcess(Object value)
		{
			// A null value fails both type tests and gives false.
			if( value is ISerialization )
			{
				ISerialization isers = (ISerialization)value;
				return register.ContainsKey(isers.SerializationTag);
			}
			if( value is string )
				return CanProcess(typeof(string));

			return false;
		}

		// kontrola, zda muze typ serializovat
		public bool CanProcess(Type type)
		{
			Type tp = type;
			// zalozeni TAGu
			if(tp.Equals(typeof(string)))
				tp = typeof(StringExtensions);

			// najit TAG
			MethodInfo mi = tp.GetMethod("GetSerializationTag");
			// Unlike AddEnabledType, this method has no try, so a bad return type from
			// GetSerializationTag throws to the caller.
			if(mi==null)
				return false;
			ushort new_tag = (ushort)mi.Invoke(null,null);
			return register.ContainsKey(new_tag);
		}

		// serializace free function
		public byte[] Serialize(Object value)
		{
			byte[] result = null;

			MemoryStream ms = new MemoryStream();
			BinaryWriter bw = new BinaryWriter(ms);
		    // Unregistered values give a null result instead of throwing.
		    if( CanProcess(value) )
			{
				if( value is string )
					((string)value).Serialize(bw);
				else
					((ISerialization)value).Serialize(bw);

				result = new byte[ms.Length];
				// GetBuffer returns the whole internal buffer, which is usually longer than the
				// written data. Copying exactly Length bytes trims the unused tail.
				Array.Copy(ms.GetBuffer(),result,ms.Length);
			}
			return result;
		}

		// serializace free function
		public Object Deserialize( byte[] data )
		{
			Object result = null;

			// The tag is the two leading bytes that BinaryWriter wrote little-endian. Data shorter
			// than two bytes makes BitConverter throw, and an unknown tag gives null.
			ushort tag = BitConverter.ToUInt16(data,0);
			if( register.ContainsKey(tag) )
			{
				DelegateDeserializeBody ddd = (DelegateDeserializeBody)register[tag].delegate_body;
				result = ddd(data);
			}

			return result;
		}

	}
}
