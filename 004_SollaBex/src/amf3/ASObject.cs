/*
 * Represents an ActionScript object as a string-keyed map of property values, with an optional
 * class name that marks it as typed.
 */
using System;
using System.Collections.Generic;

namespace SollaBex.amf3
{
    public class ASObject : Dictionary<string, Object>
    {
        private bool mIsTypedObject;
        private string mTypeName;

        public ASObject()
		{
			mTypeName 		= "";
			mIsTypedObject  = false;
        }

        public ASObject(string typeName)
		{
			mTypeName 		= typeName;
			mIsTypedObject = true;
        }

		override public string ToString( )
		{
			// Returns the text after the last dot, so "a.b.Point" gives "Point"; with no dot,
			// LastIndexOf gives -1 and the whole name comes back.
			return mTypeName.Substring( mTypeName.LastIndexOf( '.' ) + 1 );
		}       

        public bool IsTypedObject {
            get { return mIsTypedObject; }
        }

        public string TypeName {
            get { return mTypeName; }
			set {
				mTypeName = value;
				mIsTypedObject = mTypeName != "";
			}
        }
    }
}
