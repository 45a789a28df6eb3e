// Stand-in for the Java-BSON-style ObjectId: a time stamp, a machine number and a counter.
using System;
using System.Threading;

namespace org.bson.types
{
	public class ObjectId
	{
		private static readonly int s_Machine = new Random().Next(0, 0xFFFFFF);
		private static int s_Increment = new Random().Next();

		public int _time;
		public int _machine;
		public int _inc;

		/// <summary>A new id: seconds since 1970, this process's machine number, the next count.</summary>
		public static ObjectId GenerateNewId()
		{
			return new ObjectId
			{
				_time = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds(),
				_machine = s_Machine,
				_inc = Interlocked.Increment(ref s_Increment),
			};
		}
	}
}
