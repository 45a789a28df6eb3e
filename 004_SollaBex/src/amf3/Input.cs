/*
 * Reads AMF3-encoded values from an AMFBinaryReader for a Deserializer. The deserializer asks
 * readDataType for the next marker and then calls the matching read method, and composite readers
 * call back into the deserializer for each child. Three reference tables live for the whole
 * stream: strings and class traits in refStorage, and objects through storeReference/getReference
 * inherited from BaseInput. Values must therefore be read strictly in wire order. amf3_mode is a
 * nesting counter: while it is above zero, markers are decoded with the AMF3 table, otherwise with
 * the AMF0 one. An object still being built is stood in for by a PendingObject placeholder, whose
 * back-references are patched once the instance exists.
 */
using System;
using System.Collections.Generic;
using System.Text;
using SollaBex.baseobject;
using SollaBex.utils;
using SollaBex.exception;
using System.Reflection;
using System.Collections;

namespace SollaBex.amf3
{ 
	public class Input : BaseInput,IInput
	{			
		#region Members
		protected AMFBinaryReader buf; // the raw data
		/// <summary>
		/// Last marker byte read by readDataType(); readBoolean takes its value from it, so a
		/// boolean must be read right after its marker.
		/// </summary>
		protected byte currentDataType;
		/// <summary>
		/// Nesting counter rather than a flag: enforceAMF3 and every composite reader increment it,
		/// and the composite readers decrement it afterwards, so markers inside AMF3 containers
		/// keep being decoded with the AMF3 table.
		/// </summary>
		int amf3_mode;

		public RefStorage refStorage;
		/// <summary>
		/// Per-stream string and class-trait tables. Indices in the wire data are positions in
		/// these lists, so entries are only appended, in read order.
		/// </summary>
		public class RefStorage
		{
			public List<ClassReference> classReferences = new List<ClassReference>();
			public List<string> stringReferences = new List<string>();
		}
		#endregion

		#region Constructors
		public Input(AMFBinaryReader buf)
		{
			this.buf = buf;
			amf3_mode = 0;
			refStorage = new RefStorage();
		}
		#endregion

		#region BaseInput delegates
		/// <summary>
		/// Only increments, so AMF3 decoding stays on for the rest of the stream; the nested
		/// readers' ++/-- pairs keep the count above zero.
		/// </summary>
		public void enforceAMF3(){
			amf3_mode++;
		}
		#endregion
		/// <summary>
		/// Placeholder stored in the object reference table while an object's properties are read.
		/// A child that refers back to the unfinished object receives this placeholder and queues
		/// its property here instead of getting a real value.
		/// </summary>
		protected class PendingObject
		{
			private class PendingProperty
			{
				public object obj;
				public Type klass;
				public string name;
				public PendingProperty(object obj,Type klass,string name) 
				{
					this.obj = obj;
					this.klass = klass;
					this.name = name;
				}
			}   
			
			/// <summary>
			/// Created on first use, so an object with no back-references allocates no list.
			/// </summary>
			private List<PendingProperty> properties;        
			
			public PendingObject()
			{        
			}
			
			/**
			 * Remember this object to resolve it's properties when deserializing is complete.
			 */
			public void addPendingProperty(object obj,Type klass,string name)
			{        
				if (properties == null) 
				{
					properties = new List<PendingProperty>();
				}
				properties.Add(new PendingProperty(obj,klass,name));
			}
			
			/**
			 * Solve the object references for this object.
			 */
			public void resolveProperties(Input input,object result)
			{        
				if (properties == null)
					return;
				
				foreach (PendingProperty pp in properties)
				{
					input.SetObjectProperty(pp.obj,pp.klass,pp.name,result);
				}
				// Cleared so that a second call sets nothing again.
				properties.Clear();
			}
		}

		public AMFBinaryReader getBuffer()
		{
			return buf;
		}

		/// <summary>
		/// Maps the AMF0 marker held in currentDataType to a DataTypes code. Null and undefined
		/// both become CORE_NULL, and end-of-object and unknown markers become CORE_SKIP.
		/// </summary>
		public byte readDataType(byte dataType)
		{
			byte type;
			if (currentDataType == AMF.TYPE_NULL || currentDataType == AMF.TYPE_UNDEFINED){
				type = DataTypes.CORE_NULL;
			} else if (currentDataType == AMF.TYPE_NUMBER){
				type = DataTypes.CORE_NUMBER;
			} else if (currentDataType == AMF.TYPE_BOOLEAN){
				type = DataTypes.CORE_BOOLEAN;
			} else if (currentDataType == AMF.TYPE_STRING || currentDataType == AMF.TYPE_LONG_STRING){
				type = DataTypes.CORE_STRING;
			} else if (currentDataType == AMF.TYPE_CLASS_OBJECT || currentDataType == AMF.TYPE_OBJECT){
				type = DataTypes.CORE_OBJECT;
			} else if (currentDataType == AMF.TYPE_MIXED_ARRAY){
				type = DataTypes.CORE_MAP;
			} else if (currentDataType == AMF.TYPE_ARRAY){
				type = DataTypes.CORE_ARRAY;
			} else if (currentDataType == AMF.TYPE_DATE){
				type = DataTypes.CORE_DATE;
			} else if (currentDataType == AMF.TYPE_XML){
				type = DataTypes.CORE_XML;
			} else if (currentDataType == AMF.TYPE_REFERENCE){
				type = DataTypes.OPT_REFERENCE;
			} else if (currentDataType == AMF.TYPE_UNSUPPORTED || currentDataType == AMF.TYPE_MOVIECLIP || currentDataType == AMF.TYPE_RECORDSET){
				// These three markers are returned offset by 48 instead of being mapped to a core
				// code.
				type = (byte)(currentDataType + 48);
			} else if (currentDataType == AMF.TYPE_END_OF_OBJECT){
				type = DataTypes.CORE_SKIP;
			} else {
				type = DataTypes.CORE_SKIP;
			}
			return type;
		}
		
		/// <summary>
		/// Reads one marker byte and keeps it in currentDataType before mapping it. With no reader
		/// it consumes nothing and returns CORE_SKIP.
		/// </summary>
		public byte readDataType()
		{
			byte type = DataTypes.CORE_SKIP;
			if (buf != null) {
				currentDataType = buf.ReadByte();
				// Zero means no AMF3 context has been entered, so the AMF0 table applies.
				if (amf3_mode == 0) {
					return readDataType(currentDataType);
				} else {
					if (currentDataType == AMF3.TYPE_UNDEFINED || currentDataType == AMF3.TYPE_NULL){
						type = DataTypes.CORE_NULL;
					} else if (currentDataType == AMF3.TYPE_INTEGER){
						type = DataTypes.CORE_INTEGER;
					} else if (currentDataType == AMF3.TYPE_NUMBER){
						type = DataTypes.CORE_NUMBER;
					} else if (currentDataType == AMF3.TYPE_BOOLEAN_TRUE || currentDataType == AMF3.TYPE_BOOLEAN_FALSE){
						type = DataTypes.CORE_BOOLEAN;
					} else if (currentDataType == AMF3.TYPE_STRING){
						type = DataTypes.CORE_STRING;
					} else if (currentDataType == AMF3.TYPE_XML || currentDataType == AMF3.TYPE_XML_DOCUMENT){
						type = DataTypes.CORE_XML;
					} else if (currentDataType == AMF3.TYPE_OBJECT){
						type = DataTypes.CORE_OBJECT;
					} else if (currentDataType == AMF3.TYPE_ARRAY){
						type = DataTypes.CORE_ARRAY;
					} else if (currentDataType == AMF3.TYPE_DATE){
						type = DataTypes.CORE_DATE;
					} else if (currentDataType == AMF3.TYPE_BYTEARRAY){
						type = DataTypes.CORE_BYTEARRAY;
					} else if (currentDataType == AMF3.TYPE_VECTOR_INT){
						type = DataTypes.CORE_VECTOR_INT;
					} else if (currentDataType == AMF3.TYPE_VECTOR_UINT){
						type = DataTypes.CORE_VECTOR_UINT;
					} else if (currentDataType == AMF3.TYPE_VECTOR_NUMBER){
						type = DataTypes.CORE_VECTOR_NUMBER;
					} else if (currentDataType == AMF3.TYPE_VECTOR_OBJECT){
						type = DataTypes.CORE_VECTOR_OBJECT;
					} else if (currentDataType == AMF3.TYPE_DICTIONARY){
						type = DataTypes.CORE_DICTIONARY;
					} else {
						type = DataTypes.CORE_SKIP;
					}
				}
			}
			return type;
		}
		#region private functions
		/// <summary>
		/// Decodes the variable-length 29-bit integer: up to three bytes contribute 7 bits each
		/// while their high bit is set, and a fourth byte contributes all 8 bits. For example, 0x81
		/// 0x00 first gives 1, then (1&lt;&lt;7)|0 = 128. A single byte below 0x80 is returned as
		/// is.
		/// </summary>
		private int readAMF3Integer()
		{
			int cnt = 0;
			int integer = buf.ReadByte();
			int result = 0;
			
			while ((integer & 0x80) != 0 && cnt < 3)
			{
				result <<= 7;
				result |= integer & 0x7f;
				integer = buf.ReadByte();
				cnt++;
			}
			
			// Fewer than three continuation bytes means the last byte read had its high bit clear,
			// so its 7 bits are appended unchanged.
			if (cnt < 3) {
				result <<= 7;
				result |= integer;
			} else {
				// Fourth byte: 3*7+8 = 29 bits in total, so a set bit 28 marks a negative value
				// and the top three bits are filled.
				result <<= 8;
				result |= integer & 0xff;
				
				// Sign-extend result
				if ((result & 0x10000000) != 0) {
					result |= unchecked((int)0xe0000000);
				}
			}
			
			return result;
		}
		#endregion
		/// <summary>
		/// Null and undefined carry no payload, so nothing is read.
		/// </summary>
		public object readNull(Type target)
		{
			return null;
		}
		/// <summary>
		/// No payload byte follows; the value is in the marker, so this relies on readDataType
		/// having just set currentDataType.
		/// </summary>
		public bool  readBoolean(Type target)
		{
			return currentDataType == AMF3.TYPE_BOOLEAN_TRUE;
		}
		public int readInteger(Type target)
		{
			return readAMF3Integer();
		}
		public double readNumber(Type target)
		{
			return buf.ReadDouble();
		}
		/// <summary>
		/// The header's low bit separates inline strings from references. Header 7 reads 3 bytes
		/// and appends them to stringReferences; header 4 returns stringReferences[2]. Header 1 is
		/// the empty string, which is never added to the table, so table indices count only
		/// non-empty strings.
		/// </summary>
		public string readString(Type target)
		{
			int handle = readAMF3Integer();
			bool wasReference = ((handle&1)==0);
			
			if (handle == 1){
				return string.Empty;
			} else if (wasReference){
				int realHandle = (handle>>1);
				if(refStorage.stringReferences.Count == 0)
					throw new DeserializationException(string.Format("String reference list is empty. refStorage.stringReferences.Count={0}",refStorage.stringReferences.Count));
				// An index past the end throws with every stored string listed in the message.
				if(refStorage.stringReferences.Count<=realHandle)
				{
					int inc = 0;
					string content = String.Empty;
					refStorage.stringReferences.ForEach(
						delegate(String s) 
						{ 	
							content = String.Format("{0}\n[{1}]={2}",content,(inc++).ToString(),s);
						});
					throw new DeserializationException(String.Format("index={0} is out of bound. refStorage.stringReferences=(see bellow)\n{1}",realHandle,content));
				}
				return refStorage.stringReferences[realHandle];
			}
			int toRead = (handle >> 1);
			string readString = AMF3.CHARSET.GetString(buf.ReadBytes(toRead));
			refStorage.stringReferences.Add(readString);
			return readString;		
		}

		/// <summary>
		/// Reads a fixed-length string, then consumes one following byte only if it is zero. Any
		/// other byte is given back by rewinding the stream one position, which needs a seekable
		/// base stream.
		/// </summary>
		public string readString(int length)
		{
			string readString = AMF3.CHARSET.GetString(buf.ReadBytes(length));            
			byte check = buf.ReadByte();
			if (check != 0)
			{
				buf.BaseStream.Position = buf.BaseStream.Position - 1;
			}
			return readString;
		}

		/// <summary>
		/// Dates share the object reference table. An inline date is a double of milliseconds and
		/// is stored so that later references resolve to it.
		/// </summary>
		public DateTime readDate(Type target)
		{
			int handle = readAMF3Integer();
			
			if ((handle & 1) == 0) {
				return (DateTime)getReference(handle >> 1) ;
			} else {
				double d = buf.ReadDouble();
				DateTime date = FromUnixTime(d);
				storeReference(date);
				return date;
			}
		}

		/// <summary>
		/// Treats the value as milliseconds since the Unix epoch in UTC: 0 yields the epoch itself,
		/// and negative values lie before it.
		/// </summary>
		public DateTime FromUnixTime(double unixTime){
			DateTime origin = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
			return origin.AddMilliseconds(unixTime);
		}
		
		/// <summary>
		/// Reads an array header whose remaining bits give the dense length, then associative
		/// name/value pairs ended by an empty name. With no names, the result is a
		/// List&lt;object&gt; of the dense items. Otherwise it is a Dictionary holding the named
		/// entries followed by the dense items under keys "0", "1" and so on; Add throws if a name
		/// repeats one of those keys.
		/// </summary>
		public object readArray(Deserializer deserializer,Type targetParam)
		{
			int handle = readAMF3Integer();		
			if ((handle & 1) == 0) {
				object reference = getReference(handle >> 1);
				if (reference != null) {
					return reference;
				}
			}
			
			// Example: header 5 has its low bit set and gives 2 dense elements.
			handle = handle >> 1;
			string key = readString(typeof(string));
			// Raises the nesting counter so the children's markers are decoded with the AMF3
			// table.
			amf3_mode++;
			object result = null;
			if (key == "")
			{
				//return List object
				List<object> o = new List<object>();
				// Stored before the children are read, so a child that references this array gets
				// this same list instance.
				storeReference(o);
				for (int i=0; i<handle; i++)
				{
					object deserialized = deserializer.deserialize(this,typeof(object));
					o.Add(deserialized);
				}
				result = o;
			}
			else
			{
				Dictionary<string,object> m = new Dictionary<string,object>();
				storeReference(m);
				while (key != "")
				{
					m.Add(key, deserializer.deserialize(this,typeof(object)));
					key = readString(typeof(string));
				}
				for (int i=0; i<handle; i++)
				{
					m.Add(i.ToString(), deserializer.deserialize(this,typeof(object)));
				}
				result = m;
			}
			amf3_mode--;
			return result;
		}
		
		/// <summary>
		/// Always throws; this reader offers no map type.
		/// </summary>
		public object readMap(Deserializer deserializer,Type target)
		{
			throw new Exception("AMF3 doesn't support maps.");
		}
		
		/// <summary>
		/// The header gives the byte count (handle &gt;&gt; 1), and the array is registered in the
		/// object table only after its bytes are read.
		/// </summary>
		public byte[] readByteArray(Type target)
		{
			int handle = readAMF3Integer();
			
			if ((handle & 1) == 0)
				return (byte[])getReference(handle >> 1);
			
			handle >>= 1;
			
			byte[] arr = new byte[handle];
			for (int i=0;i<handle;i++)
			{
				arr[i]=buf.ReadByte();
			}			
			
			storeReference(arr);
			
			return arr;
		}
		
		/// <summary>
		/// Vector header, then one byte that is consumed and not used, then handle &gt;&gt; 1
		/// values read with ReadInt32.
		/// </summary>
		public List<int> readVectorInt()
		{
			int handle = readAMF3Integer();
			
			if ((handle & 1) == 0) {
				return (List<int>)getReference(handle>>1);
			}
			
			buf.ReadByte();
			
			int len = handle>>1;
			List<int> result = new List<int>(len);
			storeReference(result);
			
			for (int i=0; i<len; ++i) {
				result.Add(buf.ReadInt32());
			}
			
			return result;
		}
		
		/// <summary>
		/// Unsigned 32-bit values are held as long so the full range fits.
		/// </summary>
		public List<long> readVectorUInt()
		{
			int handle = readAMF3Integer();
			
			if ((handle & 1) == 0) {
				return (List<long>)getReference(handle>>1);
			}
			
			buf.ReadByte();
			
			int len = handle>>1;
			List<long> result = new List<long>(len);
			storeReference(result);
			
			for (int i=0; i<len; ++i) {
				// Bytes are combined most significant first: FF FF FF FF gives 4278190080 +
				// 16711680 + 65280 + 255 = 4294967295.
				long val = (long)(buf.ReadByte() & 0xff)<<24;
				val += (buf.ReadByte() & 0xff)<<16;
				val += (buf.ReadByte() & 0xff)<<8;
				val += buf.ReadByte() & 0xff;
				result.Add(val);
			}
			return result;
		}
		
		public List<double> readVectorNumber()
		{
			int handle = readAMF3Integer();
			
			if ((handle & 1) == 0) {
				return (List<double>)getReference(handle>>1);
			}
			
			buf.ReadByte();
			
			int len = handle>>1;
			List<double> result = new List<double>(len);
			storeReference(result);
			
			for (int i=0; i<len; ++i) {
				result.Add(buf.ReadDouble());
			}
			
			return result;
		}

		/// <summary>
		/// After the header and an unused byte, a type name is read. If AssemblyTypeUtil resolves
		/// it, elements go into a List of that type, otherwise into List&lt;object&gt;. Elements
		/// are read through a new Deserializer, and an element not of the list's type makes
		/// IList.Add throw.
		/// </summary>
		public System.Collections.IList readVectorObject()
		{
			int handle = readAMF3Integer();
			
			if ((handle & 1) == 0) {
				return (System.Collections.IList)getReference(handle >> 1);
			}
			
			buf.ReadByte();
			
			int len = handle >> 1;            
			string className = readString(typeof(string));           
			
			System.Collections.IList result;
			Type resultType = AssemblyTypeUtil.GetTypeFromClassName(className);
			Type listType;  
			if(resultType!=null){
				listType = typeof(List<>).MakeGenericType(new Type[1] { resultType });
				result = (System.Collections.IList)Activator.CreateInstance(listType);                
			}
			else{
				result = new List<object>();
			}
			storeReference(result);
			
			Deserializer deserializer = new Deserializer();
			for (int i = 0; i < len; ++i)
			{
				object v = deserializer.deserialize(this, typeof(object));
				result.Add(v);
			}
			
			return result;
		}

		/// <summary>
		/// Returns null for a null or empty name without calling AssemblyTypeUtil.
		/// </summary>
		protected object newInstance(string className)
		{
			object value = null;
			if ("".Equals(className) || className == null){ 
				return value;
			}
			
			value = AssemblyTypeUtil.CreateInstanceFromClassName(className);
			
			return value;
		}
		
		/// <summary>
		/// refStorage's string and trait lists are not cleared here.
		/// </summary>
		public void reset()
		{
			clearReferences();
		}
		
		/// <summary>
		/// After the object flag, the next bit says whether traits are inline or an index into
		/// classReferences. The remaining bits hold a trait type in the low two (0 sealed, 1
		/// externalizable, 2 dynamic, 3 handled like 1) and the property count above them. Example:
		/// 0x0B gives 5, so traits are inline; then 2, i.e. dynamic with no sealed properties. 0x13
		/// gives 9, then 4, i.e. sealed with one property.
		/// </summary>
		public object readObject(Deserializer deserializer,Type target)
		{
			int handle = readAMF3Integer();
			
			if ((handle & 1) == 0) {
				object reference = getReference(handle >> 1);
				if (reference != null) {
					return reference;
				}
				// When the stored reference is null, one byte is consumed, plus a second unless
				// the first equals 7, and parsing continues as inline.
				byte type = buf.ReadByte();
				if (type != 7){
					buf.ReadByte();
				}
			}
			
			handle >>= 1;
			List<string> propertyNames = null;
			
			string className;
			object instance = null;
			
			bool inlineClass = ((handle & 1) == 1);
			
			// A trait reference rebuilds handle from the stored type and property count so the
			// switch below treats it like inline traits. The already-set propertyNames then keeps
			// the switch from reading names again.
			if (!inlineClass) {
				ClassReference classReference = refStorage.classReferences[handle >> 1];
				className = classReference.className;
				propertyNames = classReference.attributeNames;
				handle = classReference.type;
				if (propertyNames != null) {
					handle = handle | (propertyNames.Count << 2);
				}
			} else {
				handle = (handle >> 1);
				className = readString(typeof(string));
			}
			
			amf3_mode++;
			
			Dictionary<string,object> keys = new Dictionary<string,object>();
			// The placeholder takes this object's slot before any property is read, so refId
			// follows read order and back-references from children resolve to pending.
			PendingObject pending = new PendingObject();
			int refId = storeReference(pending);
			
			// 000Dynamic,Externalizable,InlineRef,VAR
			int refType = handle & 3;			
			switch (refType) {
			case 0: /* (0) typed, sealed instance */
				int count = handle >> 2;
				if (propertyNames == null) {
					propertyNames = new List<string>(count);
					for (int i=0; i<count; ++i)
					{
						propertyNames.Add(readString(typeof(string)));
					}				
					// Registered only for inline traits, so later objects can point at these names
					// by index.
					refStorage.classReferences.Add(new ClassReference(className,0,propertyNames));
				}
				
				foreach (string propertyName in propertyNames) {
					keys.Add(propertyName,deserializer.deserialize(this,typeof(object)));
				}
				break;
				
			case 1: /* externalizable */
				if ("".Equals(className)){
					throw new Exception("Classname is required to load an Externalizable object");
				}
				
				instance = newInstance(className);
				if (instance == null)
				{
					throw new Exception(string.Format("Could not instantiate class: {0}",className));
				}
				if (!(instance is IExternalizable))
				{
					throw new Exception(string.Format("Class must implement the IExternalizable interface: {0}",className));
				}
				if (inlineClass)
					refStorage.classReferences.Add(new ClassReference(className,1,null));
				// The real instance replaces the placeholder before readExternal, so data it reads
				// can refer back to it.
				storeReference(refId,instance);
				((IExternalizable)instance).readExternal(new DataInput(this,deserializer));
				break;
				
			case 2: /* typed, dynamic instance, AMFv3 TypeMarker */
				int count2 = handle >> 2;
				if (propertyNames == null) {
					propertyNames = new List<string>(count2);
					for (int i=0; i<count2; ++i)
					{
						propertyNames.Add(readString(typeof(string)));
					}
					refStorage.classReferences.Add(new ClassReference(className,2,propertyNames));
				}
				
				foreach (string propertyName in propertyNames) {
					object propertyValue = deserializer.deserialize(this,typeof(object));
					keys.Add(propertyName,propertyValue);
				}

				// Dynamic members are read only while bytes remain, as name/value pairs until an
				// empty name; a name repeating a sealed one makes Add throw.
				if (buf.BaseStream.Position < buf.BaseStream.Length)
				{
					String key = readString(typeof(string));
					while (!"".Equals(key))
					{
						object o = deserializer.deserialize(this,typeof(object));
						keys.Add(key,o);
						key = readString(typeof(string));
					}
				}
				break;
			default:
					if ("".Equals(className)){
						throw new Exception("Classname is required to load an Externalizable object");
					}
					
					instance = newInstance(className);
					if (instance == null)
					{
						throw new Exception(string.Format("Could not instantiate class: {0}",className));
					}
					if (!(instance is IExternalizable))
					{
						throw new Exception(string.Format("Class must implement the IExternalizable interface: {0}",className));
					}
					if (inlineClass)
						refStorage.classReferences.Add(new ClassReference(className,3,null));
					storeReference(refId,instance);
					((IExternalizable)instance).readExternal(new DataInput(this,deserializer));
					break;
			}
			
			amf3_mode--;
			
			// Sealed and dynamic objects are created only after all their values are read. An
			// unknown class name falls back to an ASObject carrying that name, whose values go
			// through its indexer.
			if (instance == null)
			{
				instance = newInstance(className);
				if(instance==null)
				{
					Log.Error(string.Format("No class of type '{0}' found in AssemblyTypeUtils, make sure your 'RebaseClass' is done properly or that the Java and C# classes have the same canonical name.",className));
					instance=new ASObject(className);					
				}   
				if (instance != null)
				{   
					storeReference(refId,instance);
					Type type = instance.GetType();                
					// Sets the properties that children queued on the placeholder while this
					// object did not yet exist.
					pending.resolveProperties(this, instance);
					foreach (KeyValuePair<string,object > entry in keys)
					{								
						string propertyName = entry.Key;
						object propertyValue = entry.Value;
						// A value equal to this placeholder is a direct self-reference and becomes
						// the finished instance. Another PendingObject means an enclosing object
						// still being built, so the property is queued on it and set when that
						// object resolves.
						if (propertyValue == pending)
						{
							propertyValue = instance;
						}
						
						if (propertyValue is PendingObject) {
							((PendingObject)propertyValue).addPendingProperty(instance, type, propertyName);
						} else {
							SetObjectProperty(instance, type, propertyName, propertyValue);
						}
					}
				}
			}
			
			return instance;
		}
		
		/// <summary>
		/// The header count is the number of key/value pairs. Keys are deserialized like values, so
		/// they can be of any type, and Dictionary.Add throws on a null or repeated key.
		/// </summary>
		public Dictionary<object, object> readDictionary(Deserializer deserializer,Type target)
		{			 
				int handle = readAMF3Integer();				
				if ((handle & 1) == 0) {
					object reference = getReference(handle >> 1);
					if (reference != null) {
						return reference as Dictionary<object,object>;
					}
				}
				
				amf3_mode++;
				buf.ReadByte(); /* Weak references - http://livedocs.adobe.com/flash/9.0/ActionScriptLangRefV3/flash/utils/Dictionary.html */
				
				Dictionary<object, object> d = new Dictionary<object,object>();
				// Stored before the entries so they can refer back to this dictionary.
				storeReference(d);
				
				handle >>= 1;
				
				for (int i=0; i<handle; i++)
				{
					object k = deserializer.deserialize(this,typeof(object));
					object v = deserializer.deserialize(this,typeof(object));
					d.Add(k,v);
				}
				amf3_mode--;
				return d;
		}
	 
		/// <summary>
		/// Lookup order: the ASObject indexer, then a public field of exactly this name, then a
		/// writable public property. If none matches, the value is dropped. Only property setter
		/// failures are wrapped in DeserializationException.
		/// </summary>
		public void SetObjectProperty(object aObject, Type objType, string key, object value)
		{
			if (aObject is ASObject)
			{
				((ASObject)aObject)[key] = value;
				return;
			}

			//try to use field
			FieldInfo field = objType.GetField(key);
			if (field != null)
			{ 
				object v = GetAssignableValue(value,field.FieldType);
				field.SetValue(aObject, v);
				return;
			}
			
			PropertyInfo property = objType.GetProperty(key);
			if (property != null && property.CanWrite) 
			{
				object v = GetAssignableValue(value,property.PropertyType);
				
						try
						{
							property.SetValue(aObject, v, null);
						}
						catch (Exception ex)
						{
						    string msg = string.Format("Could not set value for property=\"{0}\" on Type='{1}'. This is often due to an faulty code block inside the property setter. Check inner exception for details.",property.Name,objType);
							
							throw new DeserializationException(msg,ex);
						}
			}
		}
		
		/// <summary>
		/// Values that are already assignable pass through. IConvertible values go through
		/// Convert.ChangeType, so a double 2.5 for an int field becomes 2 (round half to even) and
		/// an unconvertible pair throws. Other values go to ConvertArrayType, which may return
		/// null.
		/// </summary>
		public object GetAssignableValue(object value,Type typefield)
		{
			object result = value;
			if(result != null)
			{
				Type typevalue = value.GetType();
				if(!(typefield.IsAssignableFrom(typevalue)))
				{
					if(result as IConvertible != null)
					{
						result = Convert.ChangeType(result,typefield);
					}
					else
					{
						result = ConvertArrayType(value, typefield);
					}
				}
			}
			return result;
		}
		/// <summary>
		/// Rebuilds collections with converted elements. Two generic arguments give a
		/// Dictionary&lt;K,V&gt;, skipping keys that convert to null. One argument gives a
		/// List&lt;T&gt; for an interface target, or else an instance of the target type. An
		/// ArrayList becomes a List&lt;T&gt; for a generic target, or an array whose elements are
		/// copied unconverted. Any other pair yields null.
		/// </summary>
		public object ConvertArrayType(object value, Type fieldType)
		{
			object result = null;
			Type valueType = value.GetType();
			
			if (valueType.IsGenericType && fieldType.IsGenericType)
			{
				Type[] typevalue = valueType.GetGenericArguments();
				Type[] typefield = fieldType.GetGenericArguments();
				if (typevalue.Length == 2 && typefield.Length == 2)
				{					
					Type mapType = typeof(Dictionary<,>).MakeGenericType(new Type[]{typefield[0],typefield[1]});
					IDictionary converted = (IDictionary)Activator.CreateInstance(mapType);
					ICollection keys = ((IDictionary)value).Keys;
					foreach (Object key in keys)
					{
						object newKey = GetAssignableValue(key,typefield[0]);
						if (newKey != null)
						{
							converted.Add(newKey, GetAssignableValue(((IDictionary)value)[key],typefield[1]));
						}
					}
					result = converted;
				}
				else if (typevalue.Length == 1 && typefield.Length == 1)
				{
					IList converted = null;
					
					if (fieldType.IsInterface){
						Type listType = typeof(List<>).MakeGenericType(new Type[]{typefield[0]});
						converted = (IList)Activator.CreateInstance(listType);
					}else{
						converted = (IList)Activator.CreateInstance(fieldType);
					}
					
					// The element type is taken from the created list, so for a target of
					// IList<int> it is int.
					Type elementType = converted.GetType().GetGenericArguments()[0];
					IList source = (IList)value;
					int n = source.Count;
					for (int j = 0; j < n; j++)
					{
						object newValue = GetAssignableValue(source[j],elementType);
						converted.Add(newValue);				
					}
					result = converted;
				}
			}else if (fieldType.IsGenericType && value is ArrayList)
			{
				Type[] typefield = fieldType.GetGenericArguments();
				Type listType = typeof(List<>).MakeGenericType(new Type[]{typefield[0]});
				IList converted = (IList)Activator.CreateInstance(listType);
				IList source = value as IList;
				int n = source.Count;
				for (int j = 0; j < n; j++)
				{
					object v = source[j];
					converted.Add(GetAssignableValue(v, typefield[0]));				
				}
				result = converted;
			}else if (fieldType.IsArray && value is ArrayList)
			{
				ArrayList source = (ArrayList)value;
				Array converted = (Array)Activator.CreateInstance(fieldType, source.Count);
				for (int j = 0; j < source.Count; j++)
				{
					converted.SetValue(source[j], j);					
				}
				result = converted;
			}
			return result;
		} // ConvertArrayType
		
		/// <summary>
		/// Reads a 16-bit length prefix and then that many bytes; readPropertyName uses it for the
		/// names of these key/value objects.
		/// </summary>
		public static string getString(AMFBinaryReader buf) 
		{
			int length = buf.ReadUInt16();
			return AMF3.CHARSET.GetString(buf.ReadBytes(length));
			
		}
		
		// For pig-tailed AS arrays
		#region pig-tailed AS arrays
		public bool hasMoreProperties()
		{
			// Peeks three bytes and rewinds. The sequence 0, 0, end-of-object marker (an empty
			// name followed by the terminator) means no more properties. Needs a seekable stream
			// with at least three bytes left.
			byte b0 = 0;
			byte b1 = buf.ReadByte();
			byte b2 = buf.ReadByte();
			byte b3 = buf.ReadByte();
			bool result = !((b1 == b0) && (b2 == b0) && (b3 == AMF.TYPE_END_OF_OBJECT));
			buf.BaseStream.Position = buf.BaseStream.Position - 3;
			return result;
		}

		/// <summary>
		/// hasMoreProperties leaves the terminator in the stream, so skipEndObject must step past
		/// its three bytes after the loop.
		/// </summary>
		protected void readKeyValues(Dictionary<string,object> result, Deserializer deserializer) {
			while (hasMoreProperties()) {
				string key = readPropertyName();
				object value = deserializer.deserialize(this,typeof(object));
				result.Add(key,value);                
				if (hasMoreProperties()) {
					skipPropertySeparator(); // i.e. there is another property coming along, so skip the property separator (basically a no-op for AMF0`  
				}
			}
			skipEndObject();
		}
		
		
		protected Dictionary<string,object> readSimpleObject(Deserializer deserializer) 
		{
			Dictionary<string,object> result = new Dictionary<string, object>();
			readKeyValues(result, deserializer);
			// Registered after its properties, so objects nested inside it take earlier reference
			// indices.
			storeReference(result);
			return result;
		}
		
		public string readPropertyName()
		{
			return getString(buf);
		} 
		
		public void skipPropertySeparator() 
		{
			// For AMF0 object property separator baked into readPropertyName
		}

		public void skipEndObject() 
		{
			// Steps past the three-byte terminator already checked by hasMoreProperties.
			buf.BaseStream.Position = buf.BaseStream.Position +3;
		} 
		#endregion
	}
}
