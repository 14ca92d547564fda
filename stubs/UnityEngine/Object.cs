// Stand-in for the Unity engine (UnityEngine): scene objects, components and messages, as far as
// the game's scripts use them. EngineHost runs their life cycle.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string objectName = string.Empty;
        internal bool destroyed;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        // A destroyed object counts as missing, as in Unity.
        public static implicit operator bool(Object obj)
        {
            return !ReferenceEquals(obj, null) && !obj.destroyed;
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<Object, Object>();
            // Only a GameObject or a Component can be cloned; any other Object, such as a
            // TextAsset, throws InvalidCastException here, while Unity can instantiate it.
            var source = original as GameObject ?? ((Component)original).gameObject;
            var clone = EngineHost.Clone(source, map);
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            EngineHost.Sync(clone);
            return map[original];
        }

        public static void Destroy(Object obj)
        {
            // Destruction is immediate: OnDisable and OnDestroy run inside this call and the
            // object tests false at once, while Unity waits until after the current Update loop.
            if (obj)
                EngineHost.Destroy(obj);
        }

        public static void DontDestroyOnLoad(Object obj)
        {
            var t = (obj as GameObject ?? ((Component)obj).gameObject).transform;
            while (t.parent != null)
                t = t.parent;
            t.gameObject.keepOnLoad = true;
        }

        internal Object Copy()
        {
            return (Object)MemberwiseClone();
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool keepOnLoad;

        public GameObject(string name)
        {
            this.name = name;
            transform = Attach(new Transform());
            EngineHost.objects.Add(this);
        }

        public Transform transform { get; }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (active == value)
                return;
            active = value;
            EngineHost.Sync(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = Attach(new T());
            // As Unity's serializer does, public fields of [Serializable] classes start filled.
            foreach (var f in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public))
                if (f.GetValue(component) == null && !f.IsNotSerialized && f.FieldType.IsDefined(typeof(SerializableAttribute), false)
                    && !typeof(Object).IsAssignableFrom(f.FieldType) && f.FieldType.GetConstructor(Type.EmptyTypes) != null)
                    f.SetValue(component, Activator.CreateInstance(f.FieldType));
            EngineHost.Sync(this);
            return component;
        }

        internal T Attach<T>(T component) where T : Component
        {
            component.owner = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : class
        {
            foreach (var c in components)
                if (c is T found && !c.destroyed)
                    return found;
            return null;
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            if (!EngineHost.Deliver(this, methodName, value, false) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            SendMessage(methodName, null, options);
        }

        public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            if (!EngineHost.Deliver(this, methodName, value, true) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name)
        {
            foreach (var go in EngineHost.objects)
                if (go.name == name && go.activeInHierarchy)
                    return go;
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject owner;
        internal bool awoken, enabledNow, started;

        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner.transform; } }
        public override string name { get { return owner.name; } set { owner.name = value; } }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            owner.SendMessage(methodName, value, options);
        }
    }

    public class MonoBehaviour : Component
    {
    }

    public class Transform : Component
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        /// <summary>
        /// Position is a plain field, not derived from the parent, so moving a parent leaves its
        /// children where they are, unlike Unity's world position.
        /// </summary>
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public Vector3 forward { get { return rotation * new Vector3(0, 0, 1); } }
    }

    public class TextMesh : Component
    {
        public string text = string.Empty;
    }

    public class BoxCollider : Component
    {
    }
}
