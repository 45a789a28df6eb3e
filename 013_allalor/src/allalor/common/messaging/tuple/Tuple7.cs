using System;

namespace allalor.common.messaging.tuple
{
  /// <summary>
  /// A seven items tuple. Tuples of such size are deprecated as use cases shows that we should have proper class for this.
  /// </summary>
  [SollaBex.attribute.RemoteClassAttribute(alias = "com.garrarel.common.messaging.tuple.Tuple7")]
  [Obsolete("Tuples with more than 4 items should not be used, think about creating an object instead.")]
  public class Tuple7 : Tuple6
  {
    /// <summary>
    /// The seventh item
    /// </summary>
    public object Item7;

    /// <summary>
    /// Kept for AMF deserialization of the aliased remote class. Obsolete only warns other callers.
    /// </summary>
    [Obsolete ("The parameterless constructor should only be used for AMF deserialization")]
    public Tuple7 ()
    {
    }

    /// <summary>
    /// Creates a new instance of the <see cref="Tuple7"/> class from the specified arguments.
    /// </summary>
    public Tuple7(object item1, object item2, object item3, object item4, object item5, object item6, object item7):base(item1, item2, item3, item4, item5, item6)
    {
      // Tuple6 sets the first six items. A Tuple7 also passes type checks for every smaller tuple,
      // down to Tuple2.
      Item7 = item7;
    }

    public override string ToString()
    {
      return string.Format("[Tuple7 Item1='{0}', Item2='{1}', Item3='{2}', Item4='{3}', Item5='{4}', Item6='{5}', Item7='{6}']",
        Item1, Item2, Item3, Item4, Item5, Item6, Item7);
    }
  }
}
