// Stands in for Unity's ScriptableObject: a plain data asset. The host makes the project's assets with
// ScriptableObject.CreateInstance<T>() and sets their fields.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            T asset = (T)Activator.CreateInstance(typeof(T), true);
            asset.name = "";
            return asset;
        }
    }
}
