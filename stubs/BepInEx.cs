// Stand-in for BepInEx, the plug-in loader: only what the plug-in calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace BepInEx
{
    [AttributeUsage(AttributeTargets.Class)]
    public class BepInPlugin : Attribute
    {
        public string GUID;
        public string Name;

        public BepInPlugin(string guid, string name, string version)
        {
            GUID = guid;
            Name = name;
        }
    }

    public abstract class BaseUnityPlugin : UnityEngine.MonoBehaviour
    {
        public readonly Configuration.ConfigFile Config;
        public readonly LogSource Logger;

        protected BaseUnityPlugin()
        {
            var info = GetType().GetCustomAttribute<BepInPlugin>();
            Config = new Configuration.ConfigFile($"BepInEx/config/{info.GUID}.cfg");
            Logger = new LogSource(info.Name);
        }
    }

    public class LogSource
    {
        private readonly string name;

        public LogSource(string name)
        {
            this.name = name;
        }

        public void LogInfo(object data)
        {
            string line = $"[Info: {name}] {data}";
            Console.WriteLine(line);
            Directory.CreateDirectory("BepInEx");
            File.AppendAllText("BepInEx/LogOutput.log", line + Environment.NewLine);
        }
    }
}

namespace BepInEx.Configuration
{
    public class ConfigFile
    {
        private readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public ConfigFile(string path)
        {
            string section = "";
            foreach (string raw in File.Exists(path) ? File.ReadAllLines(path) : new string[0])
            {
                string line = raw.Trim();
                int eq = line.IndexOf('=');
                if (line.StartsWith("[")) section = line.Trim('[', ']');
                else if (eq > 0 && !line.StartsWith("#")) values[section + "." + line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
            }
        }

        /// <summary>
        /// Bind ignores the description and never writes the file, unlike BepInEx, which adds the
        /// entry with its default and saves the .cfg; here only keys already in the file are read.
        /// </summary>
        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, string description)
        {
            bool set = values.TryGetValue(section + "." + key, out string text);
            return new ConfigEntry<T> { Value = set ? (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture) : defaultValue };
        }
    }

    public class ConfigEntry<T>
    {
        public T Value;
    }
}
