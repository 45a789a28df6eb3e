using System.Diagnostics;

namespace allalor.common.log.listeners
{
	/// <summary>
	/// Writes logs to the debug stream (System.Diagnostics.Debug).
	/// </summary>
	public class TraceLogListener : LogListener
	{
		#region Methodes
		#region Write

		/// <summary>
    /// Writes a message with the specified level.
    /// </summary>
    /// <param name='message'>The message to write.</param>
    /// <param name='level'>The log level of this message.</param>
    public override void Write(string message, LogLevel level)
    {
      // Trace.WriteLine is conditional on TRACE, so without that symbol nothing is written. The
      // level is ignored.
      Trace.WriteLine (message);
	  }

		#endregion
		#endregion
  }
}
