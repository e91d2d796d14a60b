// Engine stand-in: plain replacements for the Unity engine's small enums and attributes so the client's scripts run without the engine.
using System;

namespace UnityEngine
{
    public enum Space { World, Self }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class AddComponentMenuAttribute : Attribute
    {
        public AddComponentMenuAttribute(string menuName) { componentMenu = menuName; }

        public string componentMenu { get; }
    }
}
