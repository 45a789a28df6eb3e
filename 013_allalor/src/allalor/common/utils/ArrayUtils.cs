using System;

namespace allalor.common.utils
{
  /// <summary>
  /// Array helpers.
  /// </summary>
  public static class ArrayUtils
  {
    /// <summary>
    /// A new array holding the items of the first array followed by those of the second.
    /// </summary>
    public static T[] Concat<T> (T[] first, T[] second)
    {
      T[] result = new T[first.Length + second.Length];
      Array.Copy (first, result, first.Length);
      Array.Copy (second, 0, result, first.Length, second.Length);
      return result;
    }
  }
}
