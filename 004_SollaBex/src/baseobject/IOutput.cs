/*
 * Declares the writing side a Serializer drives: scalar values are written directly, and vectors,
 * arrays, dictionaries and objects receive the Serializer so their elements can be passed back to
 * it. supportsDataType lets a caller test a type code before writing, and clearReferences is part
 * of the contract.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace SollaBex.baseobject
{
	public interface IOutput
	{
		bool supportsDataType(byte type);
		void putString(string str);
		void writeNumber(object num);
		void writeBoolean(bool bol);
		void writeString(string str);
		void writeDate(DateTime date);
		void writeNull();
		void writeVector(IList array, Serializer serializer);
		void writeVectorInt(IList array, Serializer serializer);
		void writeVectorUInt(IList array, Serializer serializer);
		void writeVectorNumber(IList array, Serializer serializer);
		void writeVectorObject(IList array, Serializer serializer);
		void writeArray(Array array, Serializer serializer);
		void writeArray(object[] array, Serializer serializer);
		void writeDictionary(IDictionary dict, Serializer serializer);
		void writeObject(object aObject, Serializer serializer);
		void clearReferences(); 
	}
}
