// A stand-in for the Unity engine: materials, audio that remembers what it played, and the application.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        public Color color = Color.white;
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public Material()
        {
        }

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            colors = new Dictionary<string, Color>(source.colors);
        }

        public void SetColor(string propertyName, Color value)
        {
            colors[propertyName] = value;
        }
    }

    public class Renderer : Component
    {
        public Material material = new Material();
    }

    public class AudioClip : Object
    {
        /// <summary>
        /// A blank placeholder: a name and no sound.
        /// </summary>
        public AudioClip(string name)
        {
            this.name = name;
        }
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1.0f;
        public float pitch = 1.0f;
        readonly List<string> played = new List<string>();

        public void PlayOneShot(AudioClip clip)
        {
            played.Add(clip.name);
        }

        public void Stop()
        {
            played.Add("(stop)");
        }

        /// <summary>
        /// The clips played, and stops, since the last call.
        /// </summary>
        public string[] TakePlayed()
        {
            string[] taken = played.ToArray();
            played.Clear();
            return taken;
        }
    }

    public class Canvas : Behaviour
    {
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public static class Cursor
    {
        public static bool visible = true;
    }

    public static class Resources
    {
        /// <summary>
        /// Nothing is bundled with the stand-in, so nothing is found.
        /// </summary>
        public static Object Load(string path)
        {
            return null;
        }
    }

    public static class Application
    {
        public static event Action quitting;

        public static void Quit()
        {
            quitting?.Invoke();
        }
    }
}
