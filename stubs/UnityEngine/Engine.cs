// Stand-in for the Unity engine (not Unity's code): resources, application, JSON, input,
// logging, camera and clipboard, as the game calls them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        LinuxPlayer,
        WebGLPlayer
    }

    public enum KeyCode
    {
        UpArrow,
        DownArrow
    }

    /// <summary>
    /// Loads Resources/&lt;name&gt;.txt as a TextAsset and Resources/&lt;name&gt;.png as a Sprite
    /// from the folder beside the game's assemblies; null when the file is missing.
    /// </summary>
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            string folder = Path.Combine(Path.GetDirectoryName(new Uri(typeof(Resources).Assembly.CodeBase).LocalPath), "Resources");
            string file = Path.Combine(folder, path + (typeof(T) == typeof(TextAsset) ? ".txt" : ".png"));
            if (!File.Exists(file))
            {
                return null;
            }
            Object asset = typeof(T) == typeof(TextAsset) ? new TextAsset(File.ReadAllText(file)) : (Object)new Sprite();
            asset.name = path;
            return asset as T;
        }
    }

    public static class Application
    {
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }

        /// <summary>
        /// The folder that LANGUAGEARTS_DATA names, else ~/.config/unity3d/MINELIX/LanguageArts.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                string folder = Environment.GetEnvironmentVariable("LANGUAGEARTS_DATA");
                return string.IsNullOrEmpty(folder)
                    ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config", "unity3d", "MINELIX", "LanguageArts")
                    : folder;
            }
        }

        /// <summary>
        /// Asks the host's frame loop to end.
        /// </summary>
        public static void Quit()
        {
            SceneHost.IsQuitRequested = true;
        }
    }

    /// <summary>
    /// Public fields of [Serializable] classes, never properties. Objects without a parameterless
    /// constructor are made without running a constructor.
    /// </summary>
    public static class JsonUtility
    {
        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings { ContractResolver = new FieldResolver() };

        public static string ToJson(object obj, bool prettyPrint)
        {
            return JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, Settings);
        }

        public static T FromJson<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json, Settings);
        }

        private sealed class FieldResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                return objectType.GetFields(BindingFlags.Public | BindingFlags.Instance)
                    .Where(f => !f.IsNotSerialized && (f.FieldType.IsValueType || f.FieldType == typeof(string) || f.FieldType.IsSerializable || typeof(System.Collections.IEnumerable).IsAssignableFrom(f.FieldType)))
                    .Cast<MemberInfo>().ToList();
            }

            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                JsonObjectContract contract = base.CreateObjectContract(objectType);
                if (objectType.GetConstructor(Type.EmptyTypes) == null)
                {
                    contract.DefaultCreator = () => FormatterServices.GetUninitializedObject(objectType);
                    contract.DefaultCreatorNonPublic = false;
                }
                return contract;
            }
        }
    }

    /// <summary>
    /// What the host's pointer and keys did in the current frame.
    /// </summary>
    public static class Input
    {
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; internal set; }

        public static bool GetKeyDown(KeyCode key)
        {
            return Input.keysDown.Contains(key);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine("Error: " + message);
        }
    }

    /// <summary>
    /// An orthographic camera whose world units are screen pixels, as for a screen-space canvas.
    /// </summary>
    public class Camera : Behaviour
    {
        public static Camera main { get { return SceneHost.Find<Camera>(); } }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            return position - this.transform.position;
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return position + this.transform.position;
        }
    }

    /// <summary>
    /// A clipboard inside the process.
    /// </summary>
    public static class GUIUtility
    {
        public static string systemCopyBuffer { get; set; } = string.Empty;
    }
}
