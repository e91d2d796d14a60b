// Engine stand-in: plain replacement for the Unity engine's base Object (null semantics, Instantiate, Destroy) so the client's scripts run without the engine.
using System;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    // Base of every engine object; a destroyed object compares equal to null and converts to false.
    public class Object
    {
        private string objectName = "";
        internal bool destroyed;

        public string name
        {
            get { return GetName(); }
            set { SetName(value); }
        }

        internal virtual string GetName() { return objectName; }
        internal virtual void SetName(string value) { objectName = value ?? ""; }

        internal static bool IsAlive(Object o) { return !(o is null) && !o.destroyed; }

        public static implicit operator bool(Object o) { return IsAlive(o); }

        public static bool operator ==(Object a, Object b)
        {
            bool aliveA = IsAlive(a), aliveB = IsAlive(b);
            if (!aliveA || !aliveB) return aliveA == aliveB;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public override bool Equals(object other)
        {
            if (other is Object o) return this == o;
            return other is null && destroyed;
        }

        public override int GetHashCode() { return RuntimeHelpers.GetHashCode(this); }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        internal Object ShallowCopy() { return (Object)MemberwiseClone(); }

        // Copy of a plain asset (not a GameObject or Component) for Instantiate.
        internal virtual Object CopyAsset()
        {
            var copy = ShallowCopy();
            copy.destroyed = false;
            return copy;
        }

        public static Object Instantiate(Object original) { return Engine.Instantiate(original, null, null); }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Engine.Instantiate(original, position, rotation);
        }

        // Deferred to the end of the current (or next) frame step.
        public static void Destroy(Object obj) { Engine.QueueDestroy(obj); }
    }
}
