// Stand-in for Easy Save 2 (ES2): "file?tag=name" paths, one JSON object per file under Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;
using UnityEngine;

public static class ES2
{
	public static void Save<T>(T param, string path)
	{
		string file, tag;
		Split(path, out file, out tag);
		JsonObject data = Read(file) ?? new JsonObject();
		// The value is written as JSON by System.Text.Json, which by default writes public
		// properties but not fields, unlike Easy Save 2's own binary format.
		data[tag] = JsonSerializer.SerializeToNode(param);
		Write(file, data);
	}

	public static T Load<T>(string path)
	{
		string file, tag;
		Split(path, out file, out tag);
		JsonObject data = Read(file);
		if (data == null || !data.ContainsKey(tag))
			throw new IOException("ES2: nothing saved at " + path);
		return data[tag].Deserialize<T>();
	}

	public static Dictionary<TKey, TValue> LoadDictionary<TKey, TValue>(string path)
	{
		return Load<Dictionary<TKey, TValue>>(path);
	}

	public static bool Exists(string path)
	{
		string file, tag;
		Split(path, out file, out tag);
		if (tag == null)
			return File.Exists(file);
		JsonObject data = Read(file);
		return data != null && data.ContainsKey(tag);
	}

	public static void Delete(string path)
	{
		string file, tag;
		Split(path, out file, out tag);
		if (tag == null)
		{
			File.Delete(file);
			return;
		}
		JsonObject data = Read(file);
		if (data != null && data.Remove(tag))
			Write(file, data);
	}

	static void Split(string path, out string file, out string tag)
	{
		int q = path.IndexOf("?tag=");
		tag = q < 0 ? null : path.Substring(q + 5);
		file = Path.Combine(Application.persistentDataPath, q < 0 ? path : path.Substring(0, q));
	}

	static void Write(string file, JsonObject data)
	{
		Directory.CreateDirectory(Path.GetDirectoryName(file));
		File.WriteAllText(file, data.ToJsonString(new JsonSerializerOptions { WriteIndented = true }));
	}

	static JsonObject Read(string file)
	{
		return File.Exists(file) ? JsonNode.Parse(File.ReadAllText(file)).AsObject() : null;
	}
}
