/*
 * Keeps a table of values already read so that later references can be found by index; ids are
 * given out in order from 0 until clearReferences resets them.
 */
using System.Collections.Generic;

namespace SollaBex.baseobject
{
	public class BaseInput
	{
		protected Dictionary<int, object> refMap = new Dictionary<int, object>();
		protected int refId;

		protected int storeReference( object obj )
		{
			int refIdInt;
			
			refIdInt = refId++;

			refMap.Add( refIdInt, obj );

			return refIdInt;
		}

		protected void storeReference( int refIdInt, object newRef )
		{
			refMap[ refIdInt ] = newRef;
		}

		public void clearReferences( ) 
		{
			refMap.Clear( );
			refId = 0;
		}

		protected object getReference( int id ) 
		{
			if ( refMap.ContainsKey( id ) )
			{
				return refMap[ id ];
			}
			// An unknown id gives null, the same result as a stored null.
			return null;
		}
	}
}
