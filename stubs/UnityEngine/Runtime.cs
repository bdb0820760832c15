// Stand-in for the Unity engine's runtime services (Time, Input, Application, Debug, Handheld,
// coroutine yield types, attributes and the small static utilities the scripts call), and for
// Instantiate's copy of an object tree. Not Unity: plain replacements run by StandIn.Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using StandIn;

namespace UnityEngine
{
    /// <summary>
    /// Time and Input hold values that are set through their internal Reset, Advance and Clear.
    /// Cloner serves Instantiate in two passes: it first builds the copied objects and components,
    /// then copies fields, so that references inside the tree point to the copies.
    /// </summary>
    public static class Time
    {
        static float scale = 1f;
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float timeScale { get { return scale; } set { scale = value; } }
        internal static void Reset() { time = deltaTime = 0f; scale = 1f; }
        internal static void Advance(float step) { deltaTime = step * scale; time += deltaTime; }
    }

    public enum KeyCode { Space, Escape, LeftArrow, RightArrow }
    public enum TouchPhase { Stationary }

    public struct Touch
    {
        public TouchPhase phase { get; set; }
        public Vector2 position { get; set; }
    }

    public static class Input
    {
        internal static readonly HashSet<string> buttonsDown = new HashSet<string>();
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();
        internal static readonly List<Touch> touches = new List<Touch>();
        internal static Vector3 mousePositionValue;

        /// <summary>
        /// A button name that is not set up just reads false here, where Unity throws an
        /// ArgumentException.
        /// </summary>
        public static bool GetButtonDown(string buttonName) { return buttonsDown.Contains(buttonName); }
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }
        public static Vector3 mousePosition { get { return mousePositionValue; } }
        public static int touchCount { get { return touches.Count; } }
        public static Touch GetTouch(int index) { return touches[index]; }

        internal static void Clear()
        {
            buttonsDown.Clear();
            keysDown.Clear();
            keysUp.Clear();
            touches.Clear();
        }
    }

    public enum RuntimePlatform { LinuxPlayer, Android }

    public static class Application
    {
        /// <summary>The save folder: the setting ZOMBDRIVE_DATA, else a folder in the system's temp folder.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("ZOMBDRIVE_DATA");
                if (string.IsNullOrEmpty(path)) path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "zombdrive");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>
        /// Both values are fixed, whereas Unity reports the platform it runs on and the identifier
        /// set for the build.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static string identifier { get { return "com.example.zombdrive"; } }
        /// <summary>
        /// Only prints the link, where Unity opens it.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }

        /// <summary>
        /// Only prints and raises Engine.QuitRequested, rather than closing the player as Unity
        /// does.
        /// </summary>
        public static void Quit()
        {
            Console.WriteLine("Application.Quit");
            Engine.QuitRequested = true;
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
        internal static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
        internal static void LogException(Exception e) { Console.Error.WriteLine(e); }
    }

    public enum FullScreenMovieScalingMode { AspectFit }
    public enum FullScreenMovieControlMode { CancelOnInput }

    public static class Handheld
    {
        /// <summary>
        /// No movie plays: the path is printed and success is reported at once.
        /// </summary>
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
        {
            Console.WriteLine("Movie: " + path);
            return true;
        }
    }

    public static class GUILayout
    {
        public static void Space(float pixels) { }
    }

    public static class StaticBatchingUtility
    {
        public static void Combine(GameObject staticBatchRoot) { }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string method;
        internal bool done;
        internal object wait;
        internal int frame;
        internal float until;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public class AsyncOperation : YieldInstruction
    {
        internal bool done;
    }

    public class PropertyAttribute : Attribute { }

    public class TooltipAttribute : PropertyAttribute
    {
        public TooltipAttribute(string tooltip) { }
    }

    public class HideInInspector : Attribute { }

    /// <summary>Instantiate: copies an object tree the way the engine serializes it.</summary>
    static class Cloner
    {
        static readonly object Skip = new object();

        public static T Clone<T>(T original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(object)original).gameObject;
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<Component> pairs = new List<Component>();
            GameObject copy = CopyTree(source, map, pairs);
            copy.name = source.name + "(Clone)";
            foreach (Component c in pairs) CopyFields(c, map[c], c.GetType(), map);
            if (parent != null) copy.transform.SetParent(parent, worldPositionStays);
            else Engine.roots.Add(copy);
            if (position.HasValue)
            {
                copy.transform.position = position.Value;
                copy.transform.rotation = rotation.Value;
            }
            foreach (Component c in pairs) Engine.Added((Component)map[c]);
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<object, object> map, List<Component> pairs)
        {
            GameObject copy = new GameObject(source.name, source.transform is RectTransform, false) { active = source.active, tagValue = source.tagValue };
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            if (source.transform is RectTransform rect) ((RectTransform)copy.transform).sizeDelta = rect.sizeDelta;
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                Component made = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(made);
                map[c] = made;
                pairs.Add(c);
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = CopyTree(child.gameObject, map, pairs);
                childCopy.transform.parentT = copy.transform;
                copy.transform.children.Add(childCopy.transform);
            }
            return copy;
        }

        static bool IsEngineType(Type t) { return t.Assembly == typeof(Object).Assembly; }

        static void CopyFields(object source, object target, Type type, Dictionary<object, object> map)
        {
            for (Type t = type; t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Private fields of script types are never copied here, even those Unity
                    // copies because they are marked SerializeField.
                    if (f.IsNotSerialized || !IsEngineType(t) && (!f.IsPublic || f.IsInitOnly)) continue;
                    object value = Map(f.GetValue(source), map);
                    if (value != Skip) f.SetValue(target, value);
                }
            }
        }

        static object Map(object value, Dictionary<object, object> map)
        {
            // Null stays null and delegates are shared with the original, whereas Unity gives the
            // copy a new instance for a null serializable class field and does not copy delegates.
            if (value == null) return null;
            if (value is Object o) return map.TryGetValue(o, out object mapped) ? mapped : o;
            Type type = value.GetType();
            if (type.IsValueType || value is string || value is Delegate) return value;
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(Map(array.GetValue(i), map), i);
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value) list.Add(Map(item, map));
                return list;
            }
            if (!IsEngineType(type) && (type.Attributes & TypeAttributes.Serializable) == 0) return Skip;
            object made = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);
            CopyFields(value, made, type, map);
            return made;
        }
    }
}
