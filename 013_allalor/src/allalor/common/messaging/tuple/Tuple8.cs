using System;

namespace allalor.common.messaging.tuple
{
  /// <summary>
  /// A eight items tuple. Tuples of such size are deprecated as use cases shows that we should have proper class for this.
  /// </summary>
  [SollaBex.attribute.RemoteClassAttribute(alias = "com.garrarel.common.messaging.tuple.Tuple8")]
  [Obsolete("Tuples with more than 4 items should not be used, think about creating an object instead.")]
  public class Tuple8 : Tuple7
  {
    /// <summary>
    /// The eight item
    /// </summary>
    public object Item8;

    /// <summary>
    /// Kept for AMF deserialization of the aliased remote class. Obsolete only warns other callers.
    /// </summary>
    [Obsolete ("The parameterless constructor should only be used for AMF deserialization")]
    public Tuple8 ()
    {
    }

    /// <summary>
    /// Creates a new instance of the <see cref="Tuple8"/> class from the specified arguments.
    /// </summary>
    public Tuple8(object item1, object item2, object item3, object item4, object item5, object item6, object item7, object item8) : base(item1, item2, item3, item4, item5, item6, item7)
    {
      // Tuple7 sets the first seven items. A Tuple8 also passes type checks for every smaller
      // tuple, down to Tuple2.
      Item8 = item8;
    }

    public override string ToString()
    {
      return string.Format("[Tuple8 Item1='{0}', Item2='{1}', Item3='{2}', Item4='{3}', Item5='{4}', Item6='{5}', Item7='{6}', Item8='{7}']",
        Item1, Item2, Item3, Item4, Item5, Item6, Item7, Item8);
    }
  }
}
