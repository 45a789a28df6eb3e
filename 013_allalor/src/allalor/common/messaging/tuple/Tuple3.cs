using System;

namespace allalor.common.messaging.tuple
{
  /// <summary>
  /// A three items tuple.
  /// </summary>
  [SollaBex.attribute.RemoteClassAttribute(alias = "com.garrarel.common.messaging.tuple.Tuple3")]
  public class Tuple3 : Tuple2
  {
    /// <summary>
    /// The third item
    /// </summary>
    public object Item3;

    /// <summary>
    /// Kept for AMF deserialization of the aliased remote class. Obsolete only warns other callers.
    /// </summary>
    [Obsolete ("The parameterless constructor should only be used for AMF deserialization")]
    public Tuple3 ()
    {
    }

    /// <summary>
    /// Creates a new instance of the <see cref="Tuple3"/> class from the specified arguments.
    /// </summary>
    public Tuple3 (object item1, object item2, object item3):base(item1, item2)
    {
      // Tuple2 sets the first two items. Since Tuple3 derives from Tuple2, any Tuple3 also passes
      // an "is Tuple2" check.
      Item3 = item3;
    }

    public override string ToString()
    {
      return string.Format("[Tuple3 Item1='{0}', Item2='{1}', Item3='{2}']", Item1, Item2, Item3);
    }
  }
}
