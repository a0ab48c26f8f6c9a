/*
 * Finds, by reflection over every loaded assembly, each type assignable to T other than T itself,
 * such as subclasses or implementers.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

public class ItemManager : Singleton<ItemManager> {
    public static Type[] GetAllTypes<T>()
    {
      Type baseType = typeof(T);
      return AppDomain.CurrentDomain.GetAssemblies()
        .SelectMany(s => s.GetTypes())
        .Where(p => p != baseType && baseType.IsAssignableFrom(p)).ToArray();
    }
}
