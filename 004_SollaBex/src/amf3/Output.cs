/*
 * Writes .NET values to an AMFBinaryWriter in AMF3 form. A Serializer picks the write method for
 * each value, and container and object writers call back into that Serializer for their children,
 * so the two classes recurse together. Every writer that supports references checks the inherited
 * reference table first and writes only id << 1 (low bit 0) for a repeat, or else records the
 * value and writes an inline header whose low bit is 1. Strings and class traits have their own
 * tables in refStorage. The amf3_mode counter is raised around nested content so only the
 * outermost value gets the AMF3 marker.
 */
using SollaBex.attribute;
using SollaBex.baseobject;
using SollaBex.utils;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Reflection;
using System.IO;

namespace SollaBex.amf3
{
    /// <summary>
    /// One instance keeps its reference tables across every value written to its buffer, so ids in
    /// later values can point back at earlier ones until reset is called.
    /// </summary>
    public class Output : BaseOutput, IOutput
    {
        // Reference storage (used for writing)
        class RefStorage
        {
            /// <summary>
            /// Stores references to already de-/serialized class definitions
            /// </summary>
            public ClassReferenceStorage classStorage = new ClassReferenceStorage();

            /// <summary>
            /// Stores references to already de-/serialized strings
            /// </summary>
            public Dictionary<string, int> stringReferences = new Dictionary<string, int>();

            /// <summary>
            /// Use to store encoded strings to avoid multiple encoding of frequent strings
            /// </summary>
            public Dictionary<string, byte[]> stringCache = new Dictionary<string, byte[]>();
        }
        /// <summary>
        /// Created once in the constructor and never replaced, so its string and class ids keep
        /// growing for the life of this Output.
        /// </summary>
        RefStorage refStorage;

        /// <summary>
        /// Stream (buffer) to write serialized data to
        /// </summary>
        protected AMFBinaryWriter bufWritter;

        //Flag to indicate if we need to send the AMF3 marker to the flash player
        private int amf3_mode;

        /// <summary>
        /// Create a new Output object
        /// </summary>
        /// <param name="aBuf"></param>
        public Output(AMFBinaryWriter aBuf)
        {
            bufWritter = aBuf;
            // Zero means the first top-level value written is preceded by the AMF3 marker.
            amf3_mode = 0;

            refStorage = new RefStorage();
        }


        /// <summary>
        /// Suppresses the AMF3 marker for the following values
        /// </summary>
        public void enforceAMF3()
        {
            // Each call raises the counter by one with no matching decrement here, so while it
            // stays above zero writeAMF3 writes nothing.
            amf3_mode++;
        }

        /// <summary>
        /// returns the binary buffer that the actual values are written to.
        /// </summary>
        /// <returns></returns>
        public AMFBinaryWriter getBuffer()
        {
            return bufWritter;
        }

        /// <summary>
        /// Checks for type support
        /// </summary>
        /// <param name="type"></param>
        public bool supportsDataType(byte type)
        {
            // Returns true for any type byte.
            return true;
        }

        #region DataTypes writing methods

        protected void writeAMF3()
        {
            // Nested writers increment amf3_mode before writing children and decrement after, so
            // only a value written at depth zero carries the marker.
            if (amf3_mode == 0)
            {
                // AMF3 marker
                bufWritter.Write(AMF3.TYPE_AMF3_OBJECT);
            }
        }

        /// <summary>
        /// Writes a AS3 boolean true or false to the byte buffer.
        /// </summary>
        /// <param name="bol"></param>
        public void writeBoolean(bool bol)
        {
            writeAMF3();
            // true = 3, false = 2
            bufWritter.Write(bol ? AMF3.TYPE_BOOLEAN_TRUE : AMF3.TYPE_BOOLEAN_FALSE);
        }

        /// <summary>
        /// Writes a AS3 Null value to the byte buffer.
        /// </summary>
        public void writeNull()
        {
            writeAMF3();
            bufWritter.Write(AMF3.TYPE_NULL);
        }

        /// <remarks>
        /// Write an AMF3 integer
        /// 
        /// This type is used to encode 29 bit signed and unsigned integers
        /// </remarks>
        /// <param name="valueParam"></param>
        protected void putInteger(long valueParam)
        {
            long value = valueParam;

            // Encoding integer value
            if (value >= AMF3.MIN_INTEGER_VALUE && value <= AMF3.MAX_INTEGER_VALUE)
            {
                // For a negative value that passes the range check, the mask keeps its low 29
                // bits; -1 becomes 0x1FFFFFFF and takes the four-byte form below.
                value &= 0x1FFFFFFF;
            }

            // Each leading byte holds 7 bits with its high bit set to say another byte follows;
            // the last byte has it clear.
            if (value < 0x80)
            {
                this.bufWritter.Write((byte)value);
            }
            else if (value < 0x4000)
            {
                // Example: 300 is written as 0x82 (300 >> 7 = 2, plus the continuation bit) then
                // 0x2C (300 & 0x7F = 44).
                bufWritter.Write((byte)((value >> 7 & 0x7F) | 0x80));
                bufWritter.Write((byte)(value & 0x7F));
            }
            else if (value < 0x200000)
            {
                bufWritter.Write((byte)((value >> 14 & 0x7F) | 0x80));
                bufWritter.Write((byte)((value >> 7 & 0x7F) | 0x80));
                bufWritter.Write((byte)(value & 0x7F));
            }
            else if (value < 0x40000000)
            {
                // In the four-byte form the first three bytes carry 7 bits each and the last
                // carries a full 8 bits, which is why the shifts are 22, 15 and 8 rather than
                // multiples of 7.
                bufWritter.Write((byte)((value >> 22 & 0x7F) | 0x80));
                bufWritter.Write((byte)((value >> 15 & 0x7F) | 0x80));
                bufWritter.Write((byte)((value >> 8 & 0x7F) | 0x80));
                bufWritter.Write((byte)(value & 0xFF));
            }
        }

        protected byte[] encodeString(string aString)
        {
            byte[] encoded = null;
            // Encoded bytes are cached per string, so a string written many times goes through
            // AMF3.CHARSET only once per Output.
            if (refStorage.stringCache.ContainsKey(aString))
            {
                encoded = refStorage.stringCache[aString];
            }
            if (encoded == null)
            {
                encoded = AMF3.CHARSET.GetBytes(aString);
                refStorage.stringCache.Add(aString, encoded);
            }
            return encoded;
        }

        protected void putString(string str, byte[] encoded)
        {
            int byteLength = encoded.Length;
            int refId = -1;
            if (refStorage.stringReferences.ContainsKey(str))
            {
                refId = refStorage.stringReferences[str];
            }
            // A string already written is sent as its table index shifted left with the low bit 0;
            // the second distinct string, index 1, is written as 2.
            if (refId > -1)
            {
                putInteger(refId << 1);
                return;
            }
            // Inline header: the byte length shifted left with the low bit 1; a 5-byte string
            // gives 11. The length counts encoded bytes, not characters.
            putInteger((byteLength << 1) | 1);
            bufWritter.Write(encoded);
            // The next index is the current count, so ids follow first-write order: 0, 1, 2. The
            // empty string is never added, so it uses no index.
            refStorage.stringReferences.Add(str, refStorage.stringReferences.Count);
        }
           
        public void putString(string aString)
        {
            // 0x01 is an inline header with length zero; nothing follows it.
            if ("".Equals(aString))
            {
                // empty string has no references
                putInteger(0x01);
                return;
            }
            byte[] encoded = encodeString(aString);
            putString(aString, encoded);
        }


        /// <summary>
        /// Writes a AS3 Number to the byte buffer.
        /// </summary>
        /// <param name="num"></param>
        public void writeNumber(object num)
        {
            writeAMF3();
            double dnum = Convert.ToDouble(num);
            // Numbers outside the AMF3 integer range always go out as an 8-byte double after the
            // Number marker.
            if (dnum < AMF3.MIN_INTEGER_VALUE || dnum > AMF3.MAX_INTEGER_VALUE)
            {
                bufWritter.Write(AMF3.TYPE_NUMBER);
                bufWritter.Write(dnum);
                return;
            }
            // A value counts as an integer if its .NET type is integral or it has no fractional
            // part, so 3.0 is sent as integer 3 while 2.5 stays a double.
            bool integer = (num is long || num is int || num is short || num is byte || num is uint || dnum % 1 == 0);
            if (!integer)
            {
                bufWritter.Write(AMF3.TYPE_NUMBER);
                bufWritter.Write(dnum);
            }
            else
            {
                bufWritter.Write(AMF3.TYPE_INTEGER);
                // Within the range Convert.ToInt32 loses nothing, since the value is integral.
                putInteger(Convert.ToInt32(num));
            }
        }

        /// <summary>
        /// Writes a AS3 String to the byte buffer.
        /// </summary>
        /// <param name="aString"></param>
        public void writeString(string aString)
        {
            writeAMF3();
            bufWritter.Write(AMF3.TYPE_STRING);

            // Same empty-string rule as putString: a bare 0x01 with no table entry.
            if ("".Equals(aString))
            {
                // empty string has no references
                putInteger(0x01);
                return;
            }

            byte[] encoded = encodeString(aString);

            putString(aString, encoded);
        }

        /// <summary>
        /// Writes a AS3 Date to the byte buffer.
        /// </summary>
        /// <param name="date"></param>
        public void writeDate(DateTime date)
        {
            writeAMF3();
            bufWritter.Write(AMF3.TYPE_DATE);

            // Dates take part in the inherited object reference table, so a repeat writes only its
            // id << 1.
            if (this.hasReference(date))
            {
                putInteger(getReferenceId(date) << 1);
                return;
            }

            storeReference(date);

            // Inline flag 1, then the time as a double of milliseconds from ToUnixTime.
            putInteger(0x01);
            bufWritter.Write(ToUnixTime(date));
        }

        public static double ToUnixTime(System.DateTime date)
        {
            var epoch = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
            // ToUniversalTime first converts a local or unspecified-kind value to UTC; a moment
            // one second after the epoch yields 1000.
            double result = (date.ToUniversalTime() - epoch).TotalMilliseconds;
            return result;
        }


        /// <summary>
        /// Writes a AS3 Vector to the byte buffer.
        /// </summary>
        /// <param name="array"></param>
        public void writeVector(IList array, Serializer serializer)
        {
            writeAMF3();
            Type[] genericArguments = array.GetType().GetGenericArguments();
            // The element type comes from the first generic argument of the runtime type; a
            // non-generic IList falls back to object and goes to writeVectorObject.
            Type elementType = genericArguments.Length > 0 ? genericArguments[0] : typeof(object);

            if (elementType == typeof(int))
            {
                writeVectorInt(array, serializer);
            }
            else if (elementType == typeof(long))
            {
                // long elements take the uint vector path, each one passed through
                // Convert.ToUInt32.
                writeVectorUInt(array, serializer);
            }
            else if (elementType == typeof(float) || elementType == typeof(double) || elementType == typeof(decimal))
            {
                writeVectorNumber(array, serializer);
            }
            else
            {
                writeVectorObject(array, serializer);
            }
        }

        /// <summary>
        /// The typed vector writers do not call writeAMF3 themselves; writeVector does that before
        /// dispatching, so a direct call writes no marker.
        /// </summary>
        public void writeVectorInt(IList array, Serializer serializer)
        {
            bufWritter.Write(AMF3.TYPE_VECTOR_INT);

            if (hasReference(array))
            {
                putInteger(getReferenceId(array) << 1);
                return;
            }

            // The reference is stored before the header and elements, so a later appearance of the
            // same list writes only a reference.
            storeReference(array);
            ++amf3_mode;
            int count = array.Count;
            // Header is count << 1 | 1; putInteger(0) adds one zero byte after it.
            putInteger((count << 1) | 1);
            putInteger(0x00);

            for (int i = 0; i < count; i++)
            {
                var obj = array[i];
                // Elements are written as raw 4-byte values through the writer, not as
                // variable-length integers.
                bufWritter.Write(Convert.ToInt32(obj));
            }
            --amf3_mode;
        }

        public void writeVectorUInt(IList array, Serializer serializer)
        {
            bufWritter.Write(AMF3.TYPE_VECTOR_UINT);

            if (hasReference(array))
            {
                putInteger(getReferenceId(array) << 1);
                return;
            }

            storeReference(array);
            ++amf3_mode;
            int count = array.Count;
            putInteger((count << 1) | 1);
            putInteger(0x00);

            for (int i = 0; i < count; i++)
            {
                var obj = array[i];
                bufWritter.Write(Convert.ToUInt32(obj));
            }
            --amf3_mode;
        }

        public void writeVectorNumber(IList array, Serializer serializer)
        {
            bufWritter.Write(AMF3.TYPE_VECTOR_NUMBER);

            if (hasReference(array))
            {
                putInteger(getReferenceId(array) << 1);
                return;
            }

            storeReference(array);
            ++amf3_mode;
            int count = array.Count;
            putInteger((count << 1) | 1);
            putInteger(0x00);

            for (int i = 0; i < count; i++)
            {
                var obj = array[i];
                // float and decimal elements are converted to double, so every written element
                // takes 8 bytes.
                if (obj is float)
                    bufWritter.Write((double)(float)obj);
                else if (obj is double)
                    bufWritter.Write((double)obj);
                else if (obj is decimal)
                    bufWritter.Write((double)(decimal)obj);
            }
            --amf3_mode;
        }

        public void writeVectorObject(IList array, Serializer serializer)
        {
            bufWritter.Write(AMF3.TYPE_VECTOR_OBJECT);

            if (hasReference(array))
            {
                putInteger(getReferenceId(array) << 1);
                return;
            }

            storeReference(array);
            ++amf3_mode;
            int count = array.Count;
            putInteger((count << 1) | 1);
            putInteger(0x00);

            // Write the element type as AS class name
            Type elementType = array.GetType().GetGenericArguments().Length > 0 ? array.GetType().GetGenericArguments()[0] : typeof(object);
            // The element class name is written with putString, with no type marker, so it shares
            // the string table and a repeated name becomes a string reference.
            string elementTypeName = AssemblyTypeUtil.GetRegisteredClassName(elementType);

            putString(elementTypeName);

            for (int i = 0; i < count; i++)
            {
                var obj = array[i];
                // Elements go back through the Serializer; amf3_mode is raised, so they carry no
                // AMF3 marker.
                serializer.serialize(this, obj);
            }
            --amf3_mode;
        }

        /// <summary>
        /// Writes a AS3 Array to the byte buffer.
        /// </summary>
        /// <param name="array"></param>
        /// <param name="serializer"></param>
        public void writeArray(Array array, Serializer serializer)
        {
            writeAMF3();
            bufWritter.Write(AMF3.TYPE_ARRAY);

            if (hasReference(array))
            {
                putInteger(getReferenceId(array) << 1);
                return;
            }

            // Storing the array before serializing its elements lets an array that contains itself
            // be written as a back-reference instead of recursing forever.
            storeReference(array);

            ++amf3_mode;

            int count = array.Length;
            putInteger((count << 1) | 1);
            // The empty string after the count writes a single 0x01, leaving no keyed entries
            // before the dense elements.
            putString("");

            foreach (object obj in array)
            {
                serializer.serialize(this, obj);
            }
            --amf3_mode;
        }

       /// <summary>
        /// Writes a AS3 ByteArray to the byte buffer.
        /// </summary>
        /// <param name="byteArray"></param>
        /// <param name="serializer"></param>
        public void writeByteArray(byte[] byteArray, Serializer serializer)
        {
            writeAMF3();
            bufWritter.Write(AMF3.TYPE_BYTEARRAY);

            if (hasReference(byteArray))
            {
                putInteger(getReferenceId(byteArray) << 1);
                return;
            }

            storeReference(byteArray);

            ++amf3_mode;

            var count = byteArray.Length;
            // Byte arrays carry only a length header, then each byte as written, with no
            // per-element marker.
            putInteger((count << 1) | 1);

            foreach (var obj in byteArray)
            {
                bufWritter.Write(obj);
            }
            --amf3_mode;
        }

        /// <summary>
        /// Writes a AS3 Array to the byte buffer.
        /// </summary>
        /// <param name="array"></param>
        /// <param name="serializer"></param>
        public void writeArray(Object[] array, Serializer serializer)
        {
            // Serializer routes every object[] here; through array covariance that includes
            // reference-type arrays such as string[].
            writeAMF3();
            bufWritter.Write(AMF3.TYPE_ARRAY);

            if (hasReference(array))
            {
                putInteger(getReferenceId(array) << 1);
                return;
            }

            storeReference(array);

            ++amf3_mode;

            int count = array.Length;
            putInteger((count << 1) | 1);
            putString("");

            foreach (Object obj in array)
            {
                serializer.serialize(this, obj);
            }
            --amf3_mode;
        }

        /// <summary>
        /// Writes a AS3 Dictionary to the byte buffer.
        /// </summary>
        /// <param name="dict"></param>
        public void writeDictionary(IDictionary dict, Serializer serializer)
        {
            writeAMF3();
            bufWritter.Write(AMF3.TYPE_DICTIONARY);

            if (hasReference(dict))
            {
                putInteger(getReferenceId(dict) << 1);
                return;
            }

            storeReference(dict);

            ++amf3_mode;

            int count = dict.Count;
            putInteger((count << 1) | 1);
            // One zero byte follows the count, then keys and values alternate, each going through
            // the Serializer.
            putInteger(0x00);

            ICollection keys = dict.Keys;
            foreach (object obj in keys)
            {
                serializer.serialize(this, obj);
                serializer.serialize(this, dict[obj]);
            }
            --amf3_mode;
        }


        /// <summary>
        /// Writes a AS3 complex object (e.g ASObject, IExternalizable, Object) to the byte buffer.
        /// </summary>
        /// <param name="aObject"></param>
        public void writeObject(object aObject, Serializer serializer)
        {
            writeAMF3();
            // A null object writes the Null marker and never enters the reference table.
            if (aObject == null)
            {
                bufWritter.Write(AMF3.TYPE_NULL);
                return;
            }

            bufWritter.Write(AMF3.TYPE_OBJECT);

            if (hasReference(aObject))
            {
                putInteger(getReferenceId(aObject) << 1);
                return;
            }

            // Stored before the members are written so that cycles among objects end in a
            // reference.
            storeReference(aObject);

            string className = getClassName(aObject);

            // Handle IExternalizable
            if (aObject is IExternalizable)
            {
                // 0x07 sets the three low bits of the header; the class name follows, and the
                // object writes its own body through DataOutput.
                putInteger(0x07);
                putString(className);
                // A class entry with type 1 and no member names is recorded so the class table
                // stays in step with the traits written.
                refStorage.classStorage.storeClassReference(new ClassReference(className, 1, new List<string>()));

                ((IExternalizable)aObject).writeExternal(new DataOutput(this, serializer));

            } // Handle non-IExternalizable
            else
            {
                ++amf3_mode;

                var objType = aObject.GetType();

                var clsRef = new ClassReference(className);

                // Member names are read from the object each time, so the order used for the
                // traits header and the order of the values below is the same list.
                clsRef.attributeNames = this.getFieldsAndProperties(aObject, objType);
                clsRef.type = 0;

                if (refStorage.classStorage.hasClassReference(clsRef))
                {
                    short handle = refStorage.classStorage.getClassReferenceId(clsRef);
                    // A matching class entry is sent as its handle << 2 | 1; handle 2 writes 9 and
                    // no names follow.
                    putInteger((handle << 2) | 0x01);
                    // The stored entry replaces the new one, so values are written in the order of
                    // the names sent the first time.
                    clsRef = refStorage.classStorage.getClassReference(handle);
                }
                else
                {
                    refStorage.classStorage.storeClassReference(clsRef);

                    clsRef.type = 0;
                    // Inline traits header: member count << 4, type << 2, then bits 0x03; three
                    // members with type 0 give 0x33.
                    putInteger((clsRef.attributeNames.Count << 4) | (clsRef.type << 2) | 0x02 | 0x01);
                    putString(className);

                    // Member names go through putString, so a name already written becomes a
                    // string reference.
                    foreach (var memberName in clsRef.attributeNames)
                    {
                        putString(memberName);
                    }
                }

                // Values follow in the same order as the names, with amf3_mode still raised so
                // none carries a marker.
                this.WriteObjectPropertyFromList(clsRef.attributeNames, aObject, objType, serializer);
                --amf3_mode;
            }
        }

        /// <summary>
        /// Returns a list of all readable fields and properties of an object
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="objectClass"></param>
        protected List<string> getFieldsAndProperties(object obj, Type objectClass)
        {
            List<string> names;
            // The check is an exact type match, so a subclass of ASObject takes the reflection
            // path below instead of using its keys.
            if (objectClass == typeof(ASObject))
            {
                names = new List<string>(((ASObject)obj).Keys);
            }
            else
            {
                var fields = objectClass.GetFields(BindingFlags.Instance | BindingFlags.Public);
                var properties = objectClass.GetProperties(BindingFlags.Instance | BindingFlags.Public);
                names = new List<string>();
                foreach (var field in fields)
                {
                    // Public instance fields are kept unless marked NonSerialized or Transient.
                    if (!field.IsNotSerialized && !field.IsTransient())
                    {
                        names.Add(field.Name);
                    }
                }
                foreach (var property in properties)
                {
                    // A property needs both a getter and a setter, no Transient mark and no index
                    // parameters; fields are listed first, then properties.
                    if (property.CanWrite && property.CanRead && !property.IsTransient() && !property.IsMultidimensional())
                    {
                        names.Add(property.Name);
                    }
                }
            }
            return names;
        }

        public void WriteObjectPropertyFromList(List<string> memberNames, object obj, Type objType, Serializer serializer)
        {
            MemberInfo memberInfo;
            foreach (var memberName in memberNames)
            {
                // ASObject members are looked up by key rather than through reflection.
                if (obj is ASObject)
                {
                    serializeASObject(memberName, obj, objType, serializer);
                }
                else
                {
                    // GetMember finds public members by name, and the first match decides between
                    // field and property; any other member kind writes nothing.
                    memberInfo = objType.GetMember(memberName)[0];
                    if (memberInfo.MemberType == MemberTypes.Field)
                    {
                        serializeField(memberName, obj, objType, serializer);
                    }
                    else if (memberInfo.MemberType == MemberTypes.Property)
                    {
                        serializeProperty(memberName, obj, objType, serializer);
                    }
                }
            }
        }


        private void serializeASObject(string memberName, object obj, Type objType, Serializer serializer)
        {
            var asObject = (ASObject)obj;
            // A name that is not a key writes nothing for that member.
            if (asObject.ContainsKey(memberName))
            {
                object val = asObject[memberName];
                serializer.serialize(this, val);
            }
        }

        private void serializeField(string memberName, object obj, Type objType, Serializer serializer)
        {
            var fieldInfo = objType.GetField(memberName);
            object val = fieldInfo.GetValue(obj);
            serializer.serialize(this, val);
        }

        private void serializeProperty(string memberName, object obj, Type objType, Serializer serializer)
        {
            var propertyInfo = objType.GetProperty(memberName);
            // The public getter is invoked with no arguments, so only non-indexed properties
            // belong in the name list.
            object val = propertyInfo.GetGetMethod().Invoke(obj, null);
            serializer.serialize(this, val);
        }


        public string getClassName(object obj)
        {
            // A null object gives the empty string; ASObject and ASObjectList supply their own
            // names, and other types use the registered class name.
            string ret = "";
            object anon = obj;
            if (anon != null)
            {
                if (anon is ASObject)
                {
                    ret = ((ASObject)anon).TypeName;
                }
                else if (anon is ASObjectList)
                {
                    ret = ((ASObjectList)anon).ListType;
                }
                else
                {
                    ret = AssemblyTypeUtil.GetRegisteredClassName(anon.GetType());
                }
            }
            return ret;
        }


        #endregion

        /// <summary>
        /// Writes a 16-bit byte length then the bytes to the given writer; it uses the shared
        /// encoding cache but not the string reference table, and an empty string is written as
        /// length zero.
        /// </summary>
        public void putString(AMFBinaryWriter buf, string aString)
        {
            byte[] encoded = encodeString(aString);
            buf.Write((short)encoded.Length);
            buf.Write(encoded);
        }

        public void writeXML(string xml)
        {
            writeAMF3();
            this.bufWritter.Write(AMF3.TYPE_XML);
            // XML text goes through putString, so it shares string ids with ordinary strings.
            this.putString(xml);
        }

        /// <summary>
        /// Returns the binary buffer that the values are written to.
        /// </summary>
        public AMFBinaryWriter Buf()
        {
            return this.bufWritter;
        }

        public void reset()
        {
            // Only the inherited clearReferences is called; the string and class tables in
            // refStorage are kept.
            this.clearReferences();
        }
    }
}
