using System;
using System.Reflection;
using StandIn;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace ZombDrive.Start
{
    /// <summary>
    /// Small helpers for the scene builders: objects by path, UI controls, boxes, prefabs and blank
    /// placeholders for the inspector fields that a scene leaves to art and sound.
    /// </summary>
    public static class Build
    {
        public static string Setting(string name, string fallback)
        {
            string value = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(value) ? fallback : value;
        }

        /// <summary>The object at a path of names under root (a new root when root is null), made where missing.</summary>
        public static GameObject Node(Transform root, string path, bool active = true)
        {
            Transform t = root;
            foreach (string part in path.Split('/'))
            {
                Transform child = t == null ? null : t.Find(part);
                if (child == null)
                {
                    child = new GameObject(part, typeof(RectTransform)).transform;
                    if (t != null) child.SetParent(t, false);
                }
                t = child;
            }
            if (!active) t.gameObject.SetActive(false);
            return t.gameObject;
        }

        public static T Add<T>(Transform root, string path, bool active = true) where T : Component
        {
            return Node(root, path, active).AddComponent<T>();
        }

        public static Text Label(Transform root, string path, string text = "")
        {
            Text label = Add<Text>(root, path);
            label.text = text;
            return label;
        }

        public static Button Tap(Transform root, string path, UnityAction onClick, bool active = true)
        {
            Button button = Add<Button>(root, path, active);
            button.onClick.AddListener(onClick);
            return button;
        }

        /// <summary>A button that closes the panel it is on.</summary>
        public static Button Close(GameObject panel, string path = "CloseButton")
        {
            return Tap(panel.transform, path, () => panel.SetActive(false));
        }

        /// <summary>A 3D object at a place, with a box of the given size when size is not zero.</summary>
        public static GameObject Thing(string name, Vector3 position, Vector3 size)
        {
            GameObject go = new GameObject(name);
            go.transform.position = position;
            if (size.x != 0f) go.AddComponent<BoxCollider>().size = size;
            return go;
        }

        public static GameObject Prefab(string name, params Type[] components)
        {
            return Engine.Prefab(new GameObject(name, components));
        }

        public static Animation Animation(GameObject go, params string[] clips)
        {
            Animation animation = go.AddComponent<Animation>();
            foreach (string clip in clips) animation.AddClip(new AnimationClip(clip, 2f), clip);
            return animation;
        }

        /// <summary>
        /// Gives each public field of the component that the scene left empty a blank placeholder named
        /// after the field: a sound, an image, a hidden object, or a child with the engine component.
        /// </summary>
        public static T Fill<T>(T component) where T : Component
        {
            foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                object value = field.GetValue(component);
                if (field.IsNotSerialized || value != null && !(value is Object o && !o)) continue;
                string name = char.ToUpperInvariant(field.Name[0]) + field.Name.Substring(1);
                Type type = field.FieldType;
                if (type == typeof(AudioClip)) field.SetValue(component, new AudioClip(name, 1f));
                else if (type == typeof(AudioClip[])) field.SetValue(component, new[] { new AudioClip(name, 1f) });
                else if (type == typeof(Sprite)) field.SetValue(component, new Sprite(name));
                else if (type == typeof(GameObject)) field.SetValue(component, Node(component.transform, name, false));
                else if (type == typeof(Transform) || type == typeof(RectTransform)) field.SetValue(component, Node(component.transform, name).transform);
                else if (typeof(Component).IsAssignableFrom(type) && type.Assembly == typeof(Object).Assembly) field.SetValue(component, Node(component.transform, name).AddComponent(type));
            }
            return component;
        }
    }
}
