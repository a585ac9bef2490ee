// Stand-in for Easy Save 3 (ES3): a key/value store, one JSON file per filePath under Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

public static class ES3
{
    // Strings stay strings when the file is read; the serializer turns them into the type asked for.
    private static readonly JsonSerializerSettings ReadSettings = new() { DateParseHandling = DateParseHandling.None };
    private static readonly JsonSerializer Serializer = JsonSerializer.CreateDefault();

    private static string PathOf(string filePath) => Path.Combine(Application.persistentDataPath, filePath);

    /// <summary>The file's keys, read afresh each time (another process may have written it).</summary>
    private static JObject Read(string filePath) =>
        JsonConvert.DeserializeObject<JObject>(File.ReadAllText(PathOf(filePath)), ReadSettings) ?? new JObject();

    private static void Write(string filePath, JObject data)
    {
        var path = PathOf(filePath);
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path + ".tmp", data.ToString(Formatting.Indented));
        File.Move(path + ".tmp", path, true);
    }

    public static void Save<T>(string key, T value, string filePath)
    {
        var data = FileExists(filePath) ? Read(filePath) : new JObject();
        data[key] = value == null ? JValue.CreateNull() : JToken.FromObject(value, Serializer);
        Write(filePath, data);
    }

    /// <summary>Throws FileNotFoundException or KeyNotFoundException when there is nothing to load.</summary>
    public static T Load<T>(string key, string filePath)
    {
        if (!FileExists(filePath)) throw new FileNotFoundException($"File \"{filePath}\" could not be found.", PathOf(filePath));
        if (!Read(filePath).TryGetValue(key, out var token)) throw new KeyNotFoundException($"Key \"{key}\" was not found in file \"{filePath}\".");
        return token.ToObject<T>(Serializer);
    }

    public static T Load<T>(string key, string filePath, T defaultValue) =>
        KeyExists(key, filePath) ? Load<T>(key, filePath) : defaultValue;

    public static bool KeyExists(string key, string filePath) => FileExists(filePath) && Read(filePath).ContainsKey(key);

    public static bool FileExists(string filePath) => File.Exists(PathOf(filePath));

    public static void DeleteFile(string filePath) => File.Delete(PathOf(filePath));
}
