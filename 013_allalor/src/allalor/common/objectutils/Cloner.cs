/*
 * Deep-copies object graphs by reflection. CloneImpl picks a path by runtime type: value types and
 * strings are returned as they are, one-dimensional arrays, lists and dictionaries are rebuilt
 * element by element, and other enumerables are refused. Any other object is created and then
 * filled member by member. A thread-static map from each original to its copy lasts for one
 * top-level object clone.
 */
using System;
using System.Reflection;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using allalor.common.utils;

namespace allalor.common.objectutils
{
  /// <summary>
  /// uses to clone object with C# reflection
  /// </summary>
  public static class Cloner
  {
    /// <summary>
    /// There is one map per thread, so clones running on different threads neither share nor reset
    /// each other's map.
    /// </summary>
    [ThreadStatic]
    private static Dictionary<object, object> clonedObjects;

    /// <summary>
    /// Compares by identity, so two distinct objects that are equal under Equals still get separate
    /// copies.
    /// </summary>
    private sealed class ReferenceComparer : IEqualityComparer<object>
    {
      public new bool Equals(object x, object y) { return ReferenceEquals(x, y); }
      public int GetHashCode(object obj) { return RuntimeHelpers.GetHashCode(obj); }
    }
    public static T Clone<T>(T obj) where T : class
    {
      return (T) CloneImpl(obj, BindingFlags.Public | BindingFlags.Instance);
    }

    public static T Clone<T>(T obj, BindingFlags bindingAttr) where T : class
    {
      return (T) CloneImpl(obj, bindingAttr);
    }

    private static object CloneImpl(object obj, BindingFlags bindingAttr)
    {
      if (obj == null) 
        return null;
      
      object newObj = null;
      
      Type t = obj.GetType();
      
      if(obj is ValueType || obj is string)
      {
        newObj = obj; // does a deep copy
      }
      else if(obj is Array)
      {
        newObj = CloneArray((Array)obj, bindingAttr);
      }
      else if(obj is IList)
      {
        newObj = CloneList((IList)obj, bindingAttr);
      }
      else if(obj is IDictionary)
      {
        newObj = CloneDictionary((IDictionary)obj, bindingAttr);
      }
      else if(obj is IEnumerable)
      {
        throw new NotImplementedException( string.Format("Collection Type={0} is not clonable yet. You can make a request to the R&D departement to support it.", t));
      }
      else if(obj != null)
      {
        newObj = CloneObject(obj, bindingAttr);
      }
      
      return newObj;
    }
    
    private static Array CloneArray( Array array, BindingFlags bindingAttr)
    {
      if( array.Rank != 1 )
      {
        throw new NotImplementedException("Multi-dimensional arrays are not supported at this time. You can make a request to the R&D departement to support it.");
      }
      // Clone yields an array with the same element type and length, and each slot is then
      // replaced by a deep copy.
      Array newArray = (Array)array.Clone();
      for( int i=0; i<array.Length; i++ )
      {
        object obj = array.GetValue(i);
        object newObj = CloneImpl(obj, bindingAttr);
        newArray.SetValue(newObj, i);
      }

      return newArray;
    }

    private static IList CloneList(IList list, BindingFlags bindingAttr)
    {
      // Expects the list type to have a constructor taking a capacity. The new list starts empty
      // and gets one Add per element.
      IList newList = (IList)Activator.CreateInstance(list.GetType(), list.Count);
      for( int i = 0, length = list.Count; i < length; i++ )
      {
        object obj = list[i];
        object newObj = CloneImpl(obj, bindingAttr);
        newList.Add( newObj );
      }
      // A count mismatch after the adds means some Add calls had no effect. The exception carries
      // a ListDump of both lists.
      if(list.Count != newList.Count)
      {
        string msg = string.Format("Cloning operation failed.\r\nHint: An exeption here can only happen when running AOT compiled code, which meens you are currently testing an IOS or Console builds.\r\nThis problem is easily fixed by adjusting the trampoline settings of the mono AOT compiler.\r\nWiki: http://wiki.example/pages/viewpage.action?pageId=55150116#Rulesformulti-plateformunitydevelopement(Pitfall)-ranoutoftrampolinesoftypeX.\r\nlist={0}\r\n\r\nresult={1}", list.ListDump(),newList.ListDump());
        throw new InvalidOperationException(msg);
      }
      return newList;
    }

    private static IDictionary CloneDictionary(IDictionary dictionary, BindingFlags bindingAttr)
    {
      // The copy keeps the source dictionary's key comparer. This needs a public Comparer property
      // and a constructor taking a capacity and a comparer, as Dictionary<TKey,TValue> has.
      PropertyInfo property = dictionary.GetType().GetProperty("Comparer");
      object comparer = property.GetGetMethod().Invoke(dictionary, null);
      IDictionary newDic = (IDictionary)Activator.CreateInstance(dictionary.GetType(), dictionary.Count, comparer);
      newDic.Clear();
      foreach( object key in dictionary.Keys )
      {
        object newKey = CloneImpl(key, bindingAttr);
        object newValue = CloneImpl(dictionary[key], bindingAttr);
        newDic.Add( newKey, newValue);
      }

      return newDic;
    }

    private static object CloneObject(object obj, BindingFlags bindingAttr)
    {
      Type t = obj.GetType();

      // Only the outermost CloneObject call creates the map, and its finally block clears it.
      // Nested calls therefore share one map, and the next top-level clone starts fresh.
      bool isRoot = clonedObjects == null;
      if( isRoot )
      {
        clonedObjects = new Dictionary<object, object>(new ReferenceComparer());
      }
      try
      {
        object existing;
        // A hit means this object was already cloned in this graph, for example a parent reached
        // again through its child, so its existing copy is reused.
        if( clonedObjects.TryGetValue(obj, out existing) )
        {
          return existing;
        }

        // Passing true allows types whose parameterless constructor is not public.
        object newObj = Activator.CreateInstance(t, true);
        // The copy is registered before its members are copied, which lets a self-reference
        // resolve to it and ends the cycle.
        clonedObjects[obj] = newObj;

        FieldInfo[] fields = t.GetFields(bindingAttr);

        foreach( FieldInfo field in fields)
        {
          // Members excluded here keep whatever value the constructor gave them in the copy.
          if( field.IsTransient() )
          {
            continue;
          }
          object fieldObject = field.GetValue(obj);
          field.SetValue(newObj,CloneImpl(fieldObject, bindingAttr));
        }

        PropertyInfo[] props = t.GetProperties(bindingAttr);

        foreach( PropertyInfo prop in props )
        {
          // Only properties that can be both read and written and have a public getter are copied.
          if( !prop.CanWrite || !prop.CanRead || prop.GetGetMethod() == null || prop.IsTransient() || prop.IsMultidimensional() )
          {
            continue;
          }
          object propObject = prop.GetGetMethod().Invoke( obj, null );
          prop.SetValue(newObj, CloneImpl(propObject, bindingAttr), null );
        }
        return newObj;
      }
      finally
      {
        if( isRoot )
        {
          clonedObjects = null;
        }
      }
    }
  }
}
