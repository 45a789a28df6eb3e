namespace  allalor.common.messaging.tuple
{
  /// <summary>
  /// A Tuple is a basic collections of item, it can contain 0 (8 in our case) to a larger number of elements.
  /// </summary>
  /// <remarks>
  /// CAUTION:
  /// 
  /// This tuple implentation use the generic `object` rather then the ability to pass a variable number
  /// of generic type to the constructor (`Tuple (T2 item1, T2 item2) : this(item1)`).
  /// Please ensure this is the behavior you need.
  /// </remarks>
  public abstract class Tuple
  {
    /// <summary>
    /// The constructor is protected, so only the numbered subclasses can be created. Items are
    /// typed object and must be cast when read.
    /// </summary>
    protected Tuple()
    {
    }
  }
}
