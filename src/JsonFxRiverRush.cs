using System.IO;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// Reads and writes the save data as JSON in one file under the persistent data path. With no file
/// yet, a new template with its defaults is read.
/// </summary>
public class JsonFxRiverRush {
	
	static JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
	
	string FilePath() {
		return Path.Combine(Application.persistentDataPath, "RiverRushData.json");
	}
	
	public RiverRushDataTemplate ReadJsonData() {
		if(!File.Exists(FilePath()))
			return new RiverRushDataTemplate();
		return JsonSerializer.Deserialize<RiverRushDataTemplate>(File.ReadAllText(FilePath()), options);
	}
	
	public void WriteJsonData(RiverRushDataTemplate template) {
		File.WriteAllText(FilePath(), JsonSerializer.Serialize(template, options));
	}
}
