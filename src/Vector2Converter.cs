using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using UnityEngine;

/// <summary>
/// Json.NET converter that writes a Vector2 as an object with x and y fields and rebuilds it in
/// Create from the parsed JSON object.
/// </summary>
public class Vector2Converter : AJsonCustomConverter<Vector2>
{
    private const string X_KEY = "x";
    private const string Y_KEY = "y";

    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
    {
        Vector2 vector = (Vector2)value;
        writer.WriteStartObject();
        writer.WritePropertyName(X_KEY);
        serializer.Serialize(writer, vector.x);
        writer.WritePropertyName(Y_KEY);
        serializer.Serialize(writer, vector.y);
        writer.WriteEndObject();
    }
    protected override Vector2 Create(Type objectType, JObject jObject)
    {
        // A missing key reads as 0, so {"x":2} becomes (2, 0).
        float x = jObject[X_KEY] != null ? float.Parse(jObject[X_KEY].ToString()) : 0;
        float y = jObject[Y_KEY] != null ? float.Parse(jObject[Y_KEY].ToString()) : 0;
        return new Vector2(x, y);
    }
}
