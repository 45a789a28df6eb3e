using System;

namespace allalor.common.log.listeners
{
	/// <summary>
	/// Writes logs to the console stream.
	/// </summary>
  public class ConsoleLogListener : LogListener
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
      // The level is ignored. Every message Log lets through is printed, already prefixed with its
      // tag.
      Console.WriteLine (message);
	  }

		#endregion

		#endregion
  }
}
