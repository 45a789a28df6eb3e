using System.Collections;
using System.Text;

namespace allalor.common.utils
{
  /// <summary>
  /// List helpers for messages.
  /// </summary>
  public static class ListExtensions
  {
    /// <summary>
    /// The list's items, one per line with their index, for error messages.
    /// </summary>
    public static string ListDump (this IList list)
    {
      if (list == null)
        return "null";

      StringBuilder dump = new StringBuilder ();
      dump.AppendFormat ("Count={0}", list.Count);
      for (int i = 0; i < list.Count; i++)
        dump.AppendFormat ("\n[{0}] {1}", i, list[i]);
      return dump.ToString ();
    }
  }
}
