// Stand-in for the Unity engine: only the members that the project's code calls, written so the
// scripts run outside the engine. It keeps a scene of GameObjects with their components; nothing is
// rendered, a Transform only holds the values it is given, and a coroutine runs to its end at once.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        // Destroys the object at once; Unity would wait for the end of the frame.
        public static void Destroy(Object obj)
        {
            GameObject gameObject = obj as GameObject ?? (obj as Component)?.gameObject;
            if (gameObject == null)
            {
                return;
            }
            gameObject.transform.SetParent(null);
            SceneManagement.SceneManager.Remove(gameObject);
        }

        public static T FindObjectOfType<T>() where T : Component
        {
            foreach (GameObject gameObject in SceneManagement.SceneManager.objects)
            {
                T component = gameObject.GetComponent<T>();
                if (component != null && gameObject.activeInHierarchy)
                {
                    return component;
                }
            }
            return null;
        }
    }

    public class GameObject : Object
    {
        List<Component> components = new List<Component>();
        public Transform transform;
        public bool activeSelf { get; private set; } = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            SceneManagement.SceneManager.objects.Add(this);
        }

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        // The object itself first, then its active children, depth first.
        public T GetComponentInChildren<T>()
        {
            T component = GetComponent<T>();
            for (int i = 0; component == null && i < transform.childCount; i++)
            {
                GameObject child = transform.GetChild(i).gameObject;
                if (child.activeSelf)
                {
                    component = child.GetComponentInChildren<T>();
                }
            }
            return component;
        }

        // Only objects active in the hierarchy are found.
        public static GameObject Find(string name)
        {
            return SceneManagement.SceneManager.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        }

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            // Adds only a Renderer, named after the type. Unity's CreatePrimitive also gives the
            // object a mesh filter and a collider.
            GameObject primitive = new GameObject(type.ToString());
            primitive.AddComponent<Renderer>();
            return primitive;
        }
    }

    public enum PrimitiveType { Sphere, Cylinder, Quad }

    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform
        {
            get { return gameObject.transform; }
        }
    }

    public class Transform : Component
    {
        List<Transform> children = new List<Transform>();
        public Transform parent { get; private set; }
        /// <summary>
        /// A plain field. Setting a parent or moving one leaves a child's position as it is,
        /// whereas in Unity a child's world position follows its parent.
        /// </summary>
        public Vector3 position;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Vector3 forward = new Vector3(0, 0, 1);

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public void SetParent(Transform newParent)
        {
            if (parent != null)
            {
                parent.children.Remove(this);
            }
            parent = newParent;
            if (parent != null)
            {
                parent.children.Add(this);
            }
        }

        // Turns the object's forward axis towards the point.
        public void LookAt(Vector3 worldPosition)
        {
            forward = (worldPosition - position).normalized;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        // Runs the coroutine to its end at once: there are no frames to wait for.
        public void StartCoroutine(IEnumerator routine)
        {
            while (routine.MoveNext())
            {
            }
        }
    }

    public class Renderer : Behaviour
    {
        public Material material = new Material();
    }

    public class Material
    {
        public Color color = Color.white;
    }

    public class CanvasGroup : Behaviour
    {
        public bool interactable = true;
        public float alpha = 1f;
    }

    public class WaitForSeconds
    {
        /// <summary>
        /// The seconds are ignored, and StartCoroutine runs straight through. In Unity a coroutine
        /// yielding this resumes only after that much game time.
        /// </summary>
        public WaitForSeconds(float seconds)
        {
        }
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public enum ScreenOrientation { Portrait }

    public static class Screen
    {
        /// <summary>
        /// Setting it only stores the value; in Unity it turns the device's screen.
        /// </summary>
        public static ScreenOrientation orientation;
    }

    public static class Debug
    {
        // The engine's console: the standard error stream.
        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }
    }

    public static class Mathf
    {
        public static int Abs(int value)
        {
            return Math.Abs(value);
        }

        public static float Abs(float value)
        {
            return Math.Abs(value);
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1f)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white { get { return new Color(1f, 1f, 1f); } }
        public static Color black { get { return new Color(0f, 0f, 0f); } }
        public static Color cyan { get { return new Color(0f, 1f, 1f); } }
        public static Color green { get { return new Color(0f, 1f, 0f); } }

        public override string ToString()
        {
            return string.Format("RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public float this[int index]
        {
            get { return index == 0 ? x : index == 1 ? y : index == 2 ? z : throw new IndexOutOfRangeException(); }
            set
            {
                if (index == 0) x = value;
                else if (index == 1) y = value;
                else if (index == 2) z = value;
                else throw new IndexOutOfRangeException();
            }
        }

        public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }

        public float sqrMagnitude { get { return x * x + y * y + z * z; } }
        public float magnitude { get { return (float)Math.Sqrt(sqrMagnitude); } }
        public Vector3 normalized { get { return magnitude > 1e-5f ? this / magnitude : zero; } }

        public static float Dot(Vector3 a, Vector3 b)
        {
            return a.x * b.x + a.y * b.y + a.z * b.z;
        }

        public static Vector3 Cross(Vector3 a, Vector3 b)
        {
            return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float f) { return new Vector3(a.x * f, a.y * f, a.z * f); }
        public static Vector3 operator *(float f, Vector3 a) { return a * f; }
        public static Vector3 operator /(Vector3 a, float f) { return new Vector3(a.x / f, a.y / f, a.z / f); }

        // Approximately equal, as in the engine.
        public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).sqrMagnitude < 1e-10f; }
        public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }

        public override bool Equals(object other)
        {
            return other is Vector3 && this == (Vector3)other;
        }

        public override int GetHashCode()
        {
            return x.GetHashCode() ^ y.GetHashCode() << 2 ^ z.GetHashCode() >> 2;
        }

        public override string ToString()
        {
            return string.Format("({0:F2}, {1:F2}, {2:F2})", x, y, z);
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour
    {
        public Color color = Color.white;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        internal static List<GameObject> objects = new List<GameObject>();

        // Unloads every object of the running scene. There are no scene files here: the host
        // builds the objects of the scene it loads itself.
        public static void LoadScene(string sceneName)
        {
            objects.Clear();
        }

        internal static void Remove(GameObject gameObject)
        {
            objects.Remove(gameObject);
            for (int i = 0; i < gameObject.transform.childCount; i++)
            {
                Remove(gameObject.transform.GetChild(i).gameObject);
            }
        }
    }
}
