using System;

namespace SollaBex.exception
{
	/// <summary>
	/// Raised when a type registered under a class alias cannot be constructed.
	/// </summary>
	public class InstantiationException : Exception
	{
		public InstantiationException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}
}
