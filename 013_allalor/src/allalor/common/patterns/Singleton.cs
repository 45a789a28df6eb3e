using System;

namespace allalor.common.patterns
{
  /// <summary>
  /// Process-wide singleton, created on first use. The subclass may keep its constructor private
  /// or protected.
  /// </summary>
  public abstract class Singleton<T> where T : class
  {
    private static readonly Lazy<T> _instance = new Lazy<T> (() => (T)Activator.CreateInstance (typeof (T), true));

    /// <summary>
    /// Gets the one instance, creating it on the first call.
    /// </summary>
    public static T Instance
    {
      get { return _instance.Value; }
    }
  }
}
