/*
 * Declares the reading side a Deserializer uses: one call reads a data type byte, and the value
 * reads that follow take the target Type the result should fit. The composite reads (arrays, maps,
 * objects, dictionaries) also receive the Deserializer, so nested values can be handed back to it.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace SollaBex.baseobject
{
	public interface IInput
	{
		byte readDataType();
		byte readDataType(byte dataType);
		object readNull(Type target);
		bool readBoolean(Type target);
		double readNumber(Type target);
		int readInteger(Type target);
		string readString(Type target);
		DateTime readDate(Type target);
		object readArray(Deserializer deserializer, Type target);
		object readMap(Deserializer deserializer, Type target);
		object readObject(Deserializer deserializer, Type target);
		Dictionary<object, object> readDictionary(Deserializer deserializer, Type target);
		byte[] readByteArray(Type target);
		List<int> readVectorInt();
		List<long> readVectorUInt();
		List<double> readVectorNumber();
		IList readVectorObject();
		void reset();
	}
}
