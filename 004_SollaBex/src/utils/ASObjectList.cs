/*
 * List of objects with a capacity constructor and a settable ListType string kept alongside the
 * elements.
 */
using System.Collections.Generic;

namespace SollaBex.utils
{
	internal class ASObjectList : List<object>
	{
        public ASObjectList(int capacity) : base(capacity)
        {
        }

        private string mListType;
		public string ListType
		{
			get
			{
				return mListType;
			}
			set
			{
				mListType = value;
			}
		}
	}
}
