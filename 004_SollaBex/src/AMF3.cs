using System;
using System.IO;
using SollaBex.utils;
using SollaBex.amf3;
using SollaBex.baseobject;

/// <summary> 	
///		Serialization and deserialization object methods
/// </summary>
namespace SollaBex {
	/// <summary>
	///		AMF3 class
	/// </summary>
	/// <value>
	///		This class provides methods to serialize/deserialize objects in AMF3
	/// </value>
	public static class AMF3 {

		/// <summary>
		///		Serialization buffer size
		/// </summary>
		private const int SERIALIZATION_BUFFER_SIZE = 1024;


		/// <summary>
		///		This method is used to serialize objects
		/// </summary>
		/// <param name="source">Object which is to be serialized</param>
		/// <returns value="array">Object bytes array after serialization</returns>
		public static byte[] serialize(object source) {
			Serializer serializer = new Serializer();

			// The stream starts at 1024 bytes and grows as needed, so larger objects are not cut
			// off.
			AMFBinaryWriter writer = new AMFBinaryWriter( new MemoryStream(SERIALIZATION_BUFFER_SIZE));
			Output output = new Output( writer );
			// AMF3 must be enforced before writing, or the output would use the AMF0 type markers
			// instead.
			output.enforceAMF3();

			serializer.writeComplex( output, source );
			// The size comes from Position, not capacity, so the unused tail of the 1024-byte
			// buffer is left out.
			byte[] bytes = new byte[ writer.BaseStream.Position ];
			// Rewind first, because the stream position sits at the end after writing and Read
			// would return nothing.
			writer.BaseStream.Position = 0;
			writer.BaseStream.Read( bytes, 0, Convert.ToInt32( writer.BaseStream.Length  ) );
			return bytes;
		}

		/// <summary>
		///		This method is used to unserialize objects
		/// </summary>
		/// <param name="amf">Bytes which are to be unserialized</param>
		/// <returns value="source">Object after unserialization</returns>
		public static object deserialize(byte[] amf) {
			Deserializer deserializer = new Deserializer();
			AMFBinaryReader reader = new AMFBinaryReader( new MemoryStream( amf ) );
			// Enforce AMF3 on the input so that the leading marker is read with the AMF3 type
			// table, not the AMF0 one.
			reader.BaseStream.Position = 0; 
			Input input = new Input( reader );
			input.enforceAMF3();
			return deserializer.deserialize( input , typeof( object ) );			
		}

	}	

}
