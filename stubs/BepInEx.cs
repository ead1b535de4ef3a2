// Stand-in for BepInEx, the plug-in loader: only what the plug-in calls.
using System;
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
            Config = new Configuration.ConfigFile();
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
            Console.WriteLine($"[Info: {name}] {data}");
        }
    }
}

namespace BepInEx.Configuration
{
    public class ConfigFile
    {
        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, string description)
        {
            return new ConfigEntry<T> { Value = defaultValue };
        }
    }

    public class ConfigEntry<T>
    {
        public T Value;
    }
}
