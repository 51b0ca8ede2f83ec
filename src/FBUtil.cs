/*
 * Reads the Graph API's scores answer, {"data":[{"score":N,"user":{"id":"..","name":".."}}]}, into a
 * list of dictionaries, the user as a nested dictionary. An answer without data gives an empty list.
 */
using System.Collections.Generic;
using System.Text.Json;

public static class FBUtil {

	public static List<object> DeserializeScores(string raw) {
		List<object> scores = new List<object>();
		JsonElement data;
		if (string.IsNullOrEmpty(raw) || !JsonDocument.Parse(raw).RootElement.TryGetProperty("data", out data))
			return scores;
		foreach (JsonElement entry in data.EnumerateArray())
			scores.Add(ToObject(entry));
		return scores;
	}

	static object ToObject(JsonElement element) {
		if (element.ValueKind == JsonValueKind.Number)
			return element.GetInt64();
		if (element.ValueKind != JsonValueKind.Object)
			return element.ToString();
		Dictionary<string, object> dict = new Dictionary<string, object>();
		foreach (JsonProperty property in element.EnumerateObject())
			dict[property.Name] = ToObject(property.Value);
		return dict;
	}
}
