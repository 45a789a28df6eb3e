using System;

namespace allalor.common.messaging.tuple
{
  /// <summary>
  /// A five items tuple. Tuples of such size are deprecated as use cases shows that we should have proper class for this.
  /// </summary>
  [SollaBex.attribute.RemoteClassAttribute(alias = "com.garrarel.common.messaging.tuple.Tuple5")]
  [Obsolete("Tuples with more than 4 items should not be used, think about creating an object instead.")]
  public class Tuple5 : Tuple4
  {
    /// <summary>
    /// The fifth item
    /// </summary>
    public object Item5;

    /// <summary>
    /// Kept for AMF deserialization of the aliased remote class. Obsolete only warns other callers.
    /// </summary>
    [Obsolete ("The parameterless constructor should only be used for AMF deserialization")]
    public Tuple5()
    {
    }

    /// <summary>
    /// Creates a new instance of the <see cref="Tuple5"/> class from the specified arguments.
    /// </summary>
    public Tuple5 (object item1, object item2, object item3, object item4, object item5):base(item1, item2, item3, item4)
    {
      // Tuple4 sets the first four items. The class itself is Obsolete, so every use raises a
      // compiler warning, but it still works and serializes.
      Item5 = item5;
    }

    public override string ToString()
    {
      return string.Format("[Tuple5 Item1='{0}', Item2='{1}', Item3='{2}', Item4='{3}', Item5='{4}']", Item1, Item2, Item3, Item4, Item5);
    }
  }
}
