using System;
using allalor.common.log;

namespace allalor.common.log.listeners
{
	/// <summary>
	/// Allows message logging in linked to the <see cref="Log"/> class.
	/// </summary>
  public abstract class LogListener : IDisposable
  {
		#region Methods
		#region Write

		/// <summary>
    /// Writes a message with the specified level.
    /// </summary>
    /// <param name='message'>The message to write.</param>
    /// <param name='level'>The log level of this message.</param>
    public abstract void Write (string message, LogLevel level);

		#endregion
		#region Dispose & Finalizer

    /// <summary>
    /// Releases all resources used by this <see cref="LogListener"/> object.
    /// </summary>
    public virtual void Dispose()
    {
			// Once Dispose runs, the finalizer is suppressed. An override that skips this base
			// call leaves the finalizer active, so Dispose runs again at collection.
			GC.SuppressFinalize (this);   
    }

    /// <summary>
    /// Destructs this instance of the <see cref="LogListener"/> class by calling <see cref="Dispose"/>.
    /// </summary>
    ~LogListener()
    {
			// A listener that is never disposed explicitly is still disposed when it is collected.
			Dispose ();
    }

		#endregion
		#endregion
  }
}
