// Stand-in for FullSerializer's `fsResult`: success or failure with messages.
using System;
using System.Collections.Generic;

namespace FullSerializer
{
	public struct fsResult
	{
		public static readonly fsResult Success = new fsResult();

		private bool m_Failed;
		private List<string> m_Messages;

		internal static fsResult Fail(string aMessage)
		{
			return new fsResult { m_Failed = true, m_Messages = new List<string> { aMessage } };
		}

		public bool Failed { get { return m_Failed; } }

		public IEnumerable<string> Messages { get { return m_Messages ?? new List<string>(); } }

		/// <summary>Throws when the result failed; returns it otherwise.</summary>
		public fsResult AssertSuccess()
		{
			if (m_Failed)
				throw new Exception(string.Join(Environment.NewLine, Messages));
			return this;
		}

		/// <summary>Merges two results: failed if either failed, with the messages of both.</summary>
		public static fsResult operator +(fsResult a, fsResult b)
		{
			if (a.m_Messages == null && b.m_Messages == null && !a.m_Failed && !b.m_Failed)
				return Success;
			List<string> messages = new List<string>(a.Messages);
			messages.AddRange(b.Messages);
			return new fsResult { m_Failed = a.m_Failed || b.m_Failed, m_Messages = messages };
		}
	}
}
