/*
 * Stores settings in an INI file and adds typed and JSON-object access on top. On Windows, Read
 * and Write go through the Windows profile-string API; on other platforms they use a plain-text
 * fallback. Read<T> converts the string it reads. MapToFile and MapFromFile keep a whole object as
 * one JSON value in a section named after its type. The shared defaultInstance is the store that
 * the route and adapter snapshots in the other files use.
 */
using Newtonsoft.Json;
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

public sealed class IniHelper : IDisposable
{
    // Windows专用API
    [DllImport("kernel32", CharSet = CharSet.Unicode)]
    private static extern long WritePrivateProfileString(
        string section, string key, string value, string filePath);

    [DllImport("kernel32", CharSet = CharSet.Unicode)]
    private static extern int GetPrivateProfileString(
        string section, string key, string defaultValue,
        StringBuilder result, int size, string filePath);

    // 字段声明
    public readonly string _filePath;
    private bool _disposed;

    // 构造函数
    public IniHelper(string filePath)
    {
        // Blank or whitespace-only paths are rejected first, and a path containing any character
        // from GetInvalidPathChars throws ArgumentException.
        if (string.IsNullOrWhiteSpace(filePath))
        {
            throw new ArgumentNullException(nameof(filePath));
        }
        if (Path.GetInvalidPathChars().Any(filePath.Contains))
        {
            throw new ArgumentException("路径包含非法字符");
        }
        // The path is made absolute and its folder is created up front, so later writes do not
        // fail on a missing directory.
        _filePath = Path.GetFullPath(filePath);
        Directory.CreateDirectory(Path.GetDirectoryName(_filePath));
    }
    public void Clean()
    {
        // Any error from the existence check or the delete is swallowed, so a file that cannot be
        // removed stays in place without notice.
        try
        {
            if (File.Exists(_filePath))
            {
                File.Delete(_filePath);
            }
        }
        catch (Exception ex)
        {
        }
    }
    public void Write(string section, string key, string value)
    {
        if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
        {
            WritePrivateProfileString(section, key, value, _filePath);
        }
        else
        {
            WriteCrossPlatform(section, key, value);
        }
    }
    public string Read(string section, string key, string defaultValue = "")
    {
        if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
        {
            // A value longer than the 65535-character buffer comes back truncated, and a missing
            // key or file yields defaultValue.
            var sb = new StringBuilder(65535);
            GetPrivateProfileString(section, key, defaultValue, sb, 65535, _filePath);
            return sb.ToString();
        }
        else
        {
            return ReadCrossPlatform(section, key, defaultValue);
        }
    }

    // 泛型类型转换
    public T Read<T>(string section, string key, T defaultValue = default)
    {
        // The raw value is read with an empty default, so a missing key and an empty value both
        // return defaultValue. A value the converter rejects, such as "abc" for int, also returns
        // defaultValue.
        string val = Read(section, key);
        if (string.IsNullOrEmpty(val)) return defaultValue;

        try
        {
            return (T)TypeDescriptor.GetConverter(typeof(T))
                .ConvertFromString(val);
        }
        catch
        {
            return defaultValue;
        }
    }

    public void MapToFile(object configObject,string key)
    {
        // The section name is the runtime type name, so every List<T> lands in section "List`1"
        // and only the key tells a route list from an adapter list.
        var sectionName = configObject.GetType().Name;
        var json = JsonConvert.SerializeObject(configObject);
        Write(sectionName, key, json);
    }
    /// <summary>
    /// This instance is built during type initialization, so its folder is created on first use of
    /// IniHelper, and a failure there surfaces as a TypeInitializationException.
    /// </summary>
    public static IniHelper defaultInstance = new IniHelper(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "wk", "wk.ini"));

    public T MapFromFile<T>(string key) where T : new()
    {
        var sectionName = typeof(T).Name;
        var json = Read(sectionName, key);
        // A null from deserialization, such as for the JSON text null, is replaced by a new T, so
        // callers get an empty object or list instead of null.
        var obj = JsonConvert.DeserializeObject<T>(json);
        return obj ?? new T();
    }

    // 非Windows平台实现
    private void WriteCrossPlatform(string section, string key, string value)
    {
        // 实现类似INI库的功能（如ini-parser）
        File.AppendAllText(_filePath, $"[{section}]\n{key}={value}\n\n");
    }

    private string ReadCrossPlatform(string section, string key, string defaultValue)
    {
        // A missing file returns defaultValue, and so does a key that none of the section's blocks
        // contains.
        if (!File.Exists(_filePath)) return defaultValue;
        var lines = File.ReadAllLines(_filePath);
        bool isTargetSection = false;
        string value = defaultValue;
        foreach (var line in lines)
        {
            // Every Write appends a block, so the last match within the section's blocks is the
            // latest value; another header ends the section. The key match ignores case and the
            // value after the first '=' is trimmed.
            if (line.Trim().StartsWith($"[{section}]")) isTargetSection = true;
            else if (line.Trim().StartsWith("[")) isTargetSection = false;
            else if (isTargetSection && line.Contains('='))
            {
                var parts = line.Split(new[] { '=' }, 2);
                if (parts[0].Trim().Equals(key, StringComparison.OrdinalIgnoreCase))
                    value = parts[1].Trim();
            }
        }
        return value;
    }

    public void Dispose() => _disposed = true;
}
