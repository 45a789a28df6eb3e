/*
 * Gives serializers an identity-keyed reference table: storeReference assigns each object the next
 * short id, and hasReference and getReferenceId look it up later, so repeated objects can be
 * written as references.
 */
using System.Collections.Generic;
using SollaBex.amf3;
using SollaBex.utils;

namespace SollaBex.baseobject
{
	public class BaseOutput
	{
		/// <summary>
		/// Equality is by reference, so distinct but equal objects get separate ids.
		/// </summary>
		public class IdentityWrapper 
		{
			public object mObject;
			public IdentityWrapper(object aObject)
			{
				mObject = aObject;
			}
			
			public override int GetHashCode()
			{
				return mObject.GetHashCode();
			}
			
			public override bool Equals(object aObject)
			{
				return (aObject is IdentityWrapper &&((IdentityWrapper)aObject).mObject == mObject);
			}
		}
		
		public Dictionary<IdentityWrapper, short> refMap;
		protected short refId;
		
		protected BaseOutput()
		{
			refMap = new Dictionary<IdentityWrapper, short>();
		}
		
		protected void storeReference(object obj)
		{
			refMap.Add(new IdentityWrapper(obj), refId++);
		}
		
		protected bool hasReference(object obj)
		{
			return refMap.ContainsKey(new IdentityWrapper(obj));
		}
		
		public void clearReferences()
		{
			refMap.Clear();
			refId = 0;
		}
		
		protected short getReferenceId(object obj)
		{
			return refMap[new IdentityWrapper(obj)];
		}

	}
}
