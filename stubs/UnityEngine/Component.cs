// Engine stand-in: plain replacement for the Unity engine's Component, Behaviour and MonoBehaviour so the client's scripts run without the engine.
using System;
using System.Collections;

namespace UnityEngine
{
    // Anything attached to a GameObject.
    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject { get { return go; } }

        public Transform transform { get { return go.transform; } }

        public string tag
        {
            get { return go.tag; }
            set { go.tag = value; }
        }

        internal override string GetName() { return go is null ? base.GetName() : go.name; }

        internal override void SetName(string value)
        {
            if (go is null) base.SetName(value);
            else go.name = value;
        }

        public T GetComponent<T>() { return go.GetComponent<T>(); }

        public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }

        public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }

        public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }

        public void SendMessage(string methodName) { go.SendMessage(methodName); }

        public void SendMessage(string methodName, object value) { go.SendMessage(methodName, value); }

        public void SendMessage(string methodName, SendMessageOptions options) { go.SendMessage(methodName, options); }

        public void SendMessage(string methodName, object value, SendMessageOptions options) { go.SendMessage(methodName, value, options); }

        // Fix-ups on a fresh MemberwiseClone made by Instantiate.
        internal virtual void AfterCopy() { }
    }

    // A component that can be enabled and disabled.
    public class Behaviour : Component
    {
        private bool enabledField = true;

        public bool enabled
        {
            get { return enabledField; }
            set
            {
                if (enabledField == value) return;
                enabledField = value;
                if (this is MonoBehaviour mb && IsAlive(mb) && !(go is null) && !go.isAsset && go.activeInHierarchy)
                {
                    if (value) Engine.Activate(mb);
                    else Engine.Deactivate(mb, false);
                }
            }
        }
    }

    // Base of the client's scripts: lifecycle by name, Invoke and coroutines on the frame clock.
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;
        internal bool onEnableCalled;

        internal override void AfterCopy()
        {
            awoken = false;
            started = false;
            onEnableCalled = false;
        }

        public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time, -1f); }

        public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.AddInvoke(this, methodName, time, repeatRate); }

        public void CancelInvoke() { Engine.CancelInvokes(this); }

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
    }

    // Handle of a running coroutine; yield it to wait for its end.
    public sealed class Coroutine
    {
        internal bool done;

        internal Coroutine() { }
    }
}
