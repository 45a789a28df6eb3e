/*
 * Hands out increasing int ids from one shared counter that is updated through Interlocked.
 */
using System.Threading;
using System.Diagnostics;

namespace allalor.common.id
{
  // @See Overview of Managed Code Benefits http://msdn.microsoft.com/en-us/library/zw4w595w.aspx
  public static class UniqueId {
    public const int MIN_ID = 0;
    public const int MAX_ID = int.MaxValue;

    public static int Next { 
      get {
        // At MAX_ID the counter resets to MIN_ID, so ids run 1, 2, … int.MaxValue and then 1
        // again.
        Interlocked.CompareExchange (ref currentId, MIN_ID, MAX_ID);
        return Interlocked.Increment (ref currentId);
      }
    }

    private static int currentId = 0;

    [Conditional("DEBUG")]
    internal static void SetId (int value)
    {
      Interlocked.Exchange (ref currentId, value);
    }
  }
}
