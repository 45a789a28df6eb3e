using UnityEngine;
using BelmeZa;

namespace allalor.common.resources
{
  /// <summary>
  /// The one place the libraries load their resources through: Load(path) is the asset at that
  /// path in an asset bundle open on the ResourcesLoader, else in a Resources folder; null when
  /// there is none.
  /// </summary>
  public static class IglooResourceLoadingWrapper
  {
    public static T Load<T>(string path) where T : Object
    {
      T inBundle = ResourcesLoader.IsInstantiated ? ResourcesLoader.Instance.LoadFromOpenBundles(path, typeof(T)) as T : null;
      return inBundle ?? Resources.Load<T>(path);
    }
  }
}
