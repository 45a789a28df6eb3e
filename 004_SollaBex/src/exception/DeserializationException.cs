using System;

namespace SollaBex.exception
{
	/// <summary>
	/// Raised when an AMF stream cannot be read back into objects.
	/// </summary>
	public class DeserializationException : Exception
	{
		public DeserializationException(string message)
			: base(message)
		{
		}

		public DeserializationException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}
}
