using System.Threading;

namespace allalor.common.atomic
{
  /// <summary>
  /// A boolean that is read and changed atomically.
  /// </summary>
  public class AtomicBoolean
  {
    private int _value;

    public AtomicBoolean (bool initialValue)
    {
      _value = initialValue ? 1 : 0;
    }

    public bool Value
    {
      get { return Volatile.Read (ref _value) != 0; }
    }

    /// <summary>
    /// Sets the value to <paramref name="update"/> only if it is <paramref name="expect"/>; true
    /// when it was set.
    /// </summary>
    public bool CompareAndSet (bool expect, bool update)
    {
      int expected = expect ? 1 : 0;
      return Interlocked.CompareExchange (ref _value, update ? 1 : 0, expected) == expected;
    }
  }
}
