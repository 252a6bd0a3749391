// Small working replacement for BepInEx (plug-in base, logger, config file) and HarmonyX's UnpatchSelf.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using BepInEx.Configuration;
using BepInEx.Logging;
using UnityEngine;

namespace BepInEx
{
    public class BepInPlugin : System.Attribute
    {
        public readonly string GUID;

        /// <summary>
        /// Name and Version are dropped here, while the BepInEx attribute keeps both.
        /// </summary>
        public BepInPlugin(string GUID, string Name, string Version) => this.GUID = GUID;
    }

    public class BaseUnityPlugin : MonoBehaviour
    {
        protected BaseUnityPlugin()
        {
            Config = new ConfigFile(Path.Combine("BepInEx", "config", GetType().GetCustomAttribute<BepInPlugin>().GUID + ".cfg"));
        }

        protected ManualLogSource Logger = new();
        protected ConfigFile Config;
    }
}

namespace BepInEx.Logging
{
    /// <summary>
    /// This has no logging methods, unlike the BepInEx ManualLogSource.
    /// </summary>
    public class ManualLogSource { }
}

namespace BepInEx.Configuration
{
    public class ConfigEntry<T>
    {
        public T Value;
    }

    public class ConfigFile(string path)
    {
        private readonly string[] _read = File.Exists(path) ? File.ReadAllLines(path) : [];
        private readonly Dictionary<string, string> _written = new();

        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, string description)
        {
            string[] pair = _read.SkipWhile(line => line.Trim() != $"[{section}]").Skip(1).TakeWhile(line => !line.StartsWith('['))
                .Select(line => line.Split('=', 2)).FirstOrDefault(pair => pair.Length == 2 && pair[0].Trim() == key);
            ConfigEntry<T> entry = new() { Value = pair == null ? defaultValue : (T)System.Convert.ChangeType(pair[1].Trim(), typeof(T)) };
            _written[section] = _written.GetValueOrDefault(section) + $"\n# {description}\n{key} = {entry.Value}\n";
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, string.Concat(_written.Select(written => $"[{written.Key}]\n{written.Value}\n")));
            return entry;
        }
    }
}

namespace HarmonyLib
{
    public static class HarmonyExtensions
    {
        public static void UnpatchSelf(this Harmony harmony) => harmony.UnpatchAll(harmony.Id);
    }
}
