// Stand-in for Unity's renderers, camera, particles, immediate-mode GUI and Java bridge. Nothing
// is drawn: each holds what the game sets and answers what it reads.
using System;

namespace UnityEngine
{
    public class Renderer : Component
    {
    }

    public class SpriteRenderer : Renderer
    {
        public SpriteRenderer()
        {
            color = Color.white;
        }

        public Sprite sprite { get; set; }

        public Color color { get; set; }
    }

    public class Camera : Behaviour
    {
        /// <summary>The first active, enabled camera of the scene.</summary>
        public static Camera main
        {
            get { return FindObjectOfType<Camera>(); }
        }

        /// <summary>A screen-space camera: one screen pixel is one world unit.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return position;
        }
    }

    /// <summary>Plays until stopped; nothing is emitted, so it stops at once when told.</summary>
    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    public static class RectTransformUtility
    {
        /// <summary>True when the point lies in the rect at the transform's world position (screen-space UI).</summary>
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint)
        {
            var position = rect.position;
            return rect.rect.Contains(new Vector2(screenPoint.x - position.x, screenPoint.y - position.y));
        }
    }

    public static class GUI
    {
        /// <summary>Immediate-mode text is drawn only; nothing here draws.</summary>
        public static void Label(Rect position, string text)
        {
        }
    }

    /// <summary>
    /// A Java object of the Android player. This host has no Java VM: a call does nothing and
    /// answers the type's default (false, null), and says so in the log.
    /// </summary>
    public class AndroidJavaObject : IDisposable
    {
        protected readonly string m_ClassName;

        internal AndroidJavaObject(string className)
        {
            m_ClassName = className;
        }

        public void Call(string methodName, params object[] args)
        {
            Debug.LogWarning("No Java VM: " + m_ClassName + "." + methodName + " is not called.");
        }

        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
        {
            if (m_ClassName == "com.connectioncheck.ConnectionCheckClass" && methodName == "isConnectedToNetwork")
            {
                // The device's connectivity check plugin: answered from this machine's network state.
                return (ReturnType)(object)System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable();
            }
            Debug.LogWarning("No Java VM: " + m_ClassName + "." + methodName + " is not called.");
            return default(ReturnType);
        }

        public FieldType GetStatic<FieldType>(string fieldName)
        {
            Debug.LogWarning("No Java VM: " + m_ClassName + "." + fieldName + " is not read.");
            return default(FieldType);
        }

        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
            : base(className)
        {
        }
    }
}
