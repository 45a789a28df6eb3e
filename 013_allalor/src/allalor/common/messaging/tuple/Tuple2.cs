using System;

namespace allalor.common.messaging.tuple
{
  /// <summary>
  /// A two items tuple.
  /// </summary>
  [SollaBex.attribute.RemoteClassAttribute(alias = "com.garrarel.common.messaging.tuple.Tuple2")]
  public class Tuple2 : Tuple
  {
    /// <summary>
    /// The first item.
    /// </summary>
    public object Item1;

    /// <summary>
    /// The second item.
    /// </summary>
    public object Item2;

    /// <summary>
    /// Kept for AMF deserialization of the aliased remote class. Obsolete only warns other callers.
    /// </summary>
    [Obsolete ("The parameterless constructor should only be used for AMF deserialization")]
    public Tuple2()
    {
    }

    /// <summary>
    /// Creates a new instance of the <see cref="Tuple2"/> class from the specified arguments.
    /// </summary>
    public Tuple2 (object item1, object item2)
    {
      Item1 = item1;
      // Items are stored as given, with no copy, so null is allowed.
      Item2 = item2;
    }

    public override string ToString()
    {
      // For example "[Tuple2 Item1='a', Item2='1']".
      return string.Format("[Tuple2 Item1='{0}', Item2='{1}']", Item1, Item2);
    }
  }
}
