/*
 * Assigns short ids to class references in the order they are stored, starting at 0, and finds
 * them again by value. Two references match when IdentityWrapper finds their class names and
 * attribute names equal.
 */
using System;
using System.Collections.Generic;

namespace  SollaBex.utils
{										 
	public class ClassReferenceStorage 
	{
		public Dictionary<IdentityWrapper, short> classReferences = new Dictionary<IdentityWrapper, short>();
		private short refId;
		
		public void storeClassReference(ClassReference classRef)
		{
			// Dictionary.Add throws ArgumentException if a matching reference is already stored,
			// so each match can be stored only once; test with hasClassReference first.
			classReferences.Add(new IdentityWrapper(classRef),refId++);
		}
		
		public bool hasClassReference(ClassReference classRef)
		{
			IdentityWrapper identWrapper = new IdentityWrapper(classRef);
			return classReferences.ContainsKey(identWrapper);
		}
		
		public short getClassReferenceId(ClassReference classRef)
		{
			IdentityWrapper identWrapper = new IdentityWrapper(classRef);
			return classReferences[identWrapper];
		}
		
		public ClassReference getClassReference(short refId)
		{
			// Scans the stored pairs one by one and returns null when no entry has this id.
			foreach (KeyValuePair<IdentityWrapper, short> pair in classReferences)
			{
				if (refId.Equals(pair.Value))
				{
					return pair.Key.mClassRef;
				}
			}
			return null;
		}

		public class IdentityWrapper
		{
			public ClassReference mClassRef;
	
			public IdentityWrapper(ClassReference aClassRef)
			{
				mClassRef = aClassRef;
			}
	
			/// <summary>
			/// The hash uses only the class name, which Equals also requires to be equal.
			/// </summary>
			public override int GetHashCode()
			{
				return mClassRef.className.GetHashCode();
			}
	
			public override bool Equals(object aClassRef)
			{
				if (aClassRef is IdentityWrapper)
				{
					IdentityWrapper identWrapper = (IdentityWrapper)aClassRef;
					if (identWrapper.mClassRef.className == mClassRef.className &&
						identWrapper.mClassRef.attributeNames.Count == mClassRef.attributeNames.Count)
					{
						// Order is ignored, so [a, b] matches [b, a]. Only this list's names are
						// looked up in the other, so [a, a] also matches [a, b].
						foreach (string attrName in mClassRef.attributeNames)
						{
							if (identWrapper.mClassRef.attributeNames.IndexOf(attrName) < 0)
							{
								return false;
							}
						}
						return true;
					}
				}
				return false;
			}
		}
	}
}
