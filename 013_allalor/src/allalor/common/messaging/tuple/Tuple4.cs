using System;

namespace allalor.common.messaging.tuple
{
  /// <summary>
  /// A four items tuple.
  /// </summary>
  [SollaBex.attribute.RemoteClassAttribute(alias = "com.garrarel.common.messaging.tuple.Tuple4")]
  public class Tuple4 : Tuple3
  {
    /// <summary>
    /// The forth item
    /// </summary>
    public object Item4;

    /// <summary>
    /// Kept for AMF deserialization of the aliased remote class. Obsolete only warns other callers.
    /// </summary>
    [Obsolete ("The parameterless constructor should only be used for AMF deserialization")]
    public Tuple4()
    {
    }

    /// <summary>
    /// Creates a new instance of the <see cref="Tuple4"/> class from the specified arguments.
    /// </summary>
    public Tuple4 (object item1, object item2, object item3, object item4):base(item1, item2, item3)
    {
      // Tuple3 sets the first three items. A Tuple4 is also a Tuple3 and a Tuple2, so test for the
      // largest type first.
      Item4 = item4;
    }

    public override string ToString()
    {
      return string.Format("[Tuple4 Item1='{0}', Item2='{1}', Item3='{2}', Item4='{3}']", Item1, Item2, Item3, Item4);
    }
  }
}
