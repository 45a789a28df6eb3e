using System;

namespace allalor.common.messaging.tuple
{
  /// <summary>
  /// This class is great for creating tuple through type infrence.
  /// </summary>
  public static class TupleUtils
  {
    /// <summary>
    /// Creates a new <see cref="Tuple2"/> based on the specified values.
    /// </summary>
    public static Tuple2 Create (object item1, object item2)
    {
      // The overload is chosen by argument count. Each item is stored as object, so value types
      // are boxed and null is allowed.
      return new Tuple2 (item1, item2);
    }

    /// <summary>
    /// Creates a new <see cref="Tuple3"/> based on the specified values.
    /// </summary>
    public static Tuple3 Create (object item1, object item2, object item3)
    {
      // Each overload returns the exact tuple type, so callers get the right ItemN fields without
      // a cast.
      return new Tuple3 (item1, item2, item3);
    }

    /// <summary>
    /// Creates a new <see cref="Tuple4"/> based on the specified values.
    /// </summary>
    public static Tuple4 Create (object item1, object item2, object item3, object item4)
    {
      return new Tuple4 (item1, item2, item3, item4);
    }

    /// <summary>
    /// Creates a new <see cref="Tuple5"/> based on the specified values.
    /// </summary>
    [Obsolete("Tuples with more than 4 items should not be used, think about creating an object instead.")]
    public static Tuple5 Create (object item1, object item2, object item3, object item4, object item5)
    {
      // The overloads for five to eight items warn at compile time but still build the tuple.
      return new Tuple5 (item1, item2, item3, item4, item5);
    }

    /// <summary>
    /// Creates a new <see cref="Tuple6"/> based on the specified values.
    /// </summary>
    [Obsolete("Tuples with more than 4 items should not be used, think about creating an object instead.")]
    public static Tuple6 Create (object item1, object item2, object item3, object item4, object item5, object item6)
    {
      return new Tuple6 (item1, item2, item3, item4, item5, item6);
    }

    /// <summary>
    /// Creates a new <see cref="Tuple7"/> based on the specified values.
    /// </summary>
    [Obsolete("Tuples with more than 4 items should not be used, think about creating an object instead.")]
    public static Tuple7 Create (object item1, object item2, object item3, object item4, object item5, object item6, object item7)
    {
      return new Tuple7 (item1, item2, item3, item4, item5, item6, item7);
    }

    /// <summary>
    /// Creates a new <see cref="Tuple8"/> based on the specified values.
    /// </summary>
    [Obsolete("Tuples with more than 4 items should not be used, think about creating an object instead.")]
    public static Tuple8 Create (object item1, object item2, object item3, object item4, object item5, object item6, object item7, object item8)
    {
      return new Tuple8 (item1, item2, item3, item4, item5, item6, item7, item8);
    }
  }
}
