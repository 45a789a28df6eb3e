/*
 * Chooses how each .NET value is written by testing its runtime type and calling the matching
 * Output method. Simple values go first through writeBasic; if none matches, writeComplex tries
 * ASObject, then arrays, lists and dictionaries, then falls back to writing an object. Output
 * calls serialize again for every child, so one Serializer handles a whole object graph through
 * that mutual recursion.
 */
using System;
using SollaBex.amf3;

namespace SollaBex.baseobject
{
    public class Serializer
    {
        public void serialize(SollaBex.amf3.Output aOut, object any)
        {
            // writeComplex runs only when writeBasic reports the value as not simple.
            if (!this.writeBasic(aOut, any))
            {
                this.writeComplex(aOut, any);
            }
        }

        protected bool writeBasic(SollaBex.amf3.Output aOut, object basic)
        {

            if (basic == null)
            {
                aOut.writeNull();
            }
            else if (basic is Boolean)
            {
                aOut.writeBoolean((Boolean)basic);
            }
            else if (basic is Byte || basic is int || basic is double || basic is long || basic is uint || basic is short || basic is decimal || basic is float)
            {
                // Every numeric type listed goes to writeNumber, which decides between the integer
                // and double encodings by value.
                aOut.writeNumber(basic);
            }
            else if (basic is String)
            {
                // Strings are caught here, so they never reach the collection tests that follow.
                aOut.writeString((String)basic);
            }
            else if (basic is Enum)
            {
                // Enums are sent as their ToString name, not their numeric value.
                aOut.writeString(basic.ToString());
            }
            else if (basic is DateTime)
            {
                aOut.writeDate((DateTime)basic);

            } // No basic type, return false
            else
            {
                return false;
            }

            return true;
        }

        public bool writeComplex(SollaBex.amf3.Output aOut, object complex)
        {
            if (this.writeBasic(aOut, complex))
            {
                return true;
            }
            // ASObject is tested first so it is always written as an object, even if it would also
            // match a list or dictionary test below.
            if (complex is ASObject)
            {
                this.writeObjectType(aOut, complex);
            }
            else if (this.writeListType(aOut, complex))
            {
            }
            else if (this.writeObjectType(aOut, complex))
            {
            }
            else
            {
                return false;
            }
            return true;
        }

        protected bool writeListType(SollaBex.amf3.Output aOut, object listType)
        {

            // ArrayList and every .NET array become an AMF3 array; other IList types become
            // vectors.
            if (listType is System.Collections.ArrayList || listType is Array)
            {
                this.writeArrayType(aOut, listType);
            }
            else if (listType is System.Collections.IList)
            {
                this.writeList(aOut, (System.Collections.IList)listType);
            }
            else if (listType is System.Collections.IDictionary)
            {
                this.writeDictionary(aOut, (System.Collections.IDictionary)listType);
            } // No container type, return false
            else
            {
                return false;
            }

            return true;
        }

        protected void writeList(SollaBex.amf3.Output aOut, System.Collections.IList list)
        {
            aOut.writeVector(list, this);
        }

        protected void writeDictionary(SollaBex.amf3.Output aOut, System.Collections.IDictionary dictionary)
        {
            aOut.writeDictionary(dictionary, this);
        }

        protected bool writeArrayType(SollaBex.amf3.Output aOut, object arrType)
        {
            if (arrType is byte[])
            {
                // byte[] is tested before object[] so it becomes a ByteArray rather than an array
                // of numbers.
                aOut.writeByteArray((byte [])arrType, this);
            }
            else if (arrType is object[])
            {
                // Through array covariance this also catches reference-type arrays such as
                // string[].
                aOut.writeArray((object[])arrType, this);
            }
            else if (arrType is System.Collections.ArrayList)
            {
                // An ArrayList is copied to object[] and written through the same overload as
                // other object arrays.
                aOut.writeArray(((System.Collections.ArrayList)arrType).ToArray(), this);
            }
            else if (arrType is System.Array)
            {
                // Remaining arrays, such as int[], use the System.Array overload.
                aOut.writeArray((System.Array)arrType, this);
            }
            else
            {
                return false;
            }

            return true;
        }

        protected bool writeObjectType(SollaBex.amf3.Output aOut, object obj)
        {
            // Always reports success, so any value that reaches this point is written as an
            // object.
            aOut.writeObject(obj, this);
            return true;
        }
    }
}
