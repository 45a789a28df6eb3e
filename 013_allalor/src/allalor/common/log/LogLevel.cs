namespace allalor.common.log
{
  /// <summary>
  /// Level of a log message, from the most verbose to the most severe; <see cref="Log"/> compares
  /// them by this order.
  /// </summary>
  public enum LogLevel
  {
    TRACE,
    DEBUG,
    INFO,
    WARNING,
    ERROR,
    FATAL
  }
}
