using UnityEngine;

namespace allalor.common.resources
{
  /// <summary>
  /// The one place the libraries load their resources through: Load(path) is Resources.Load of
  /// the asset at that path in a Resources folder, null when there is none.
  /// </summary>
  public static class IglooResourceLoadingWrapper
  {
    public static T Load<T>(string path) where T : Object
    {
      return Resources.Load<T>(path);
    }
  }
}
