// Stands in for Unity's GameObject: a named node with components (the first always a Transform), an active flag
// and a place in a scene (or in no scene when it belongs to a prefab asset built by the host).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;
        internal bool m_IsAsset;
        internal SceneData m_Scene;
        int m_Layer;

        public GameObject(string name)
        {
            this.name = name;
            Engine.Register(this);
            m_Transform = new Transform();
            Engine.Attach(this, m_Transform);
        }

        public Transform transform { get { return m_Transform; } }

        /// <summary>
        /// Any int is stored as the layer in this stub, whereas Unity accepts only layers 0 to 31
        /// and logs an error for any other value.
        /// </summary>
        public int layer { get { return m_Layer; } set { m_Layer = value; } }

        public bool activeSelf { get { return m_ActiveSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_Transform; t != null; t = t.m_Parent)
                    if (!t.m_GameObject.m_ActiveSelf)
                        return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value)
                return;
            bool wasActive = activeInHierarchy;
            m_ActiveSelf = value;
            bool isActive = activeInHierarchy;
            if (!wasActive && isActive)
                Engine.Activate(this);
            else if (wasActive && !isActive)
                Engine.Deactivate(this);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_Components)
                if (c is T && !c.m_Destroyed)
                    return (T)(object)c;
            return default(T);
        }

        internal Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
                if (type.IsInstanceOfType(c) && !c.m_Destroyed)
                    return c;
            return null;
        }

        internal T GetComponentInChildren<T>(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
                return default(T);
            T found = GetComponent<T>();
            if (found != null)
                return found;
            foreach (Transform child in m_Transform.m_Children)
            {
                found = child.m_GameObject.GetComponentInChildren<T>(includeInactive);
                if (found != null)
                    return found;
            }
            return default(T);
        }

        internal T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            CollectInChildren(list, includeInactive);
            return list.ToArray();
        }

        void CollectInChildren<T>(List<T> list, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
                return;
            foreach (Component c in m_Components)
                if (c is T && !c.m_Destroyed)
                    list.Add((T)(object)c);
            foreach (Transform child in m_Transform.m_Children)
                child.m_GameObject.CollectInChildren(list, includeInactive);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        internal Component AddComponent(Type componentType)
        {
            if (componentType == typeof(Transform))
                return m_Transform;
            if (componentType == typeof(RectTransform))
                return Engine.MakeRectTransform(this);
            if (componentType.GetCustomAttribute<DisallowMultipleComponent>(true) != null && GetComponent(componentType) != null)
            {
                Debug.LogWarning("Can't add component '" + componentType.Name + "' to " + name + " because it already has one.");
                return null;
            }
            // Two components that require each other are added once each: a requirement met by a
            // component still being added (itself or a subclass) counts as met.
            s_Adding.Add(componentType);
            try
            {
                foreach (RequireComponent req in componentType.GetCustomAttributes<RequireComponent>(true))
                {
                    if (req.m_Type0 != null && GetComponent(req.m_Type0) == null && !Adding(req.m_Type0))
                        AddComponent(req.m_Type0);
                    if (req.m_Type1 != null && GetComponent(req.m_Type1) == null && !Adding(req.m_Type1))
                        AddComponent(req.m_Type1);
                }
            }
            finally
            {
                s_Adding.Remove(componentType);
            }
            Component c = (Component)Activator.CreateInstance(componentType, true);
            Engine.Attach(this, c);
            return c;
        }

        static readonly List<Type> s_Adding = new List<Type>();

        static bool Adding(Type required)
        {
            return s_Adding.Exists(required.IsAssignableFrom);
        }
    }
}
