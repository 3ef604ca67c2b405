// Stand-in for the JSONObject library, handed on to System.Text.Json: only the reads the game makes.
using System.Text.Json;

public class JSONObject
{
    readonly JsonElement mElement;

    public JSONObject(string json) : this(JsonDocument.Parse(json).RootElement) { }
    JSONObject(JsonElement element) { mElement = element; }

    public bool HasField(string name) { return mElement.ValueKind == JsonValueKind.Object && mElement.TryGetProperty(name, out _); }
    public JSONObject GetField(string name) { return new JSONObject(mElement.GetProperty(name)); }
    public bool IsString { get { return mElement.ValueKind == JsonValueKind.String; } }
    public string str { get { return IsString ? mElement.GetString() : null; } }
}
