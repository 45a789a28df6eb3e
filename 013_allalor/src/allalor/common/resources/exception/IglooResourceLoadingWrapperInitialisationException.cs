/*
 * Exception type carrying a message plus the underlying exception that caused the failure.
 */
using System;

namespace allalor.common.resources.exception
{
	public class IglooResourceLoadingWrapperInitialisationException : Exception
	{		
		/// <summary>
		/// The cause is passed to the base Exception, which exposes it as InnerException.
		/// </summary>
		public IglooResourceLoadingWrapperInitialisationException(String message, Exception cause) : base (message, cause)
		{
		}
	}
}
