// Plain stand-in of Unity's ScriptableObject: a data asset made in code, its serialized fields never null.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)Make(typeof(T), null); }

        static ScriptableObject Make(Type type, ScriptableObject copyOf)
        {
            ScriptableObject s = (ScriptableObject)Serialization.New(type);
            Serialization.Fill(s);
            if (copyOf != null) Serialization.Copy(copyOf, s, new Dictionary<Object, Object>());
            EngineLoop.Call(s, "Awake");
            EngineLoop.Call(s, "OnEnable");
            return s;
        }

        internal override Object CloneObject() { return Make(GetType(), this); }
    }
}
