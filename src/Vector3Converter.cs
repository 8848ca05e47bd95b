using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using UnityEngine;

/// <summary>
/// Json.NET converter that writes a Vector3 as an object with x, y and z fields and rebuilds it in
/// Create from the parsed JSON object.
/// </summary>
public class Vector3Converter : AJsonCustomConverter<Vector3>
{
    private const string X_KEY = "x";
    private const string Y_KEY = "y";
    private const string Z_KEY = "z";

    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
    {
        Vector3 vector = (Vector3)value;
        writer.WriteStartObject();
        writer.WritePropertyName(X_KEY);
        serializer.Serialize(writer, vector.x);
        writer.WritePropertyName(Y_KEY);
        serializer.Serialize(writer, vector.y);
        writer.WritePropertyName(Z_KEY);
        serializer.Serialize(writer, vector.z);
        writer.WriteEndObject();
    }
    protected override Vector3 Create(Type objectType, JObject jObject)
    {
        // A missing key reads as 0, so {"x":2,"y":3} becomes (2, 3, 0).
        float x = jObject[X_KEY] != null ? float.Parse(jObject[X_KEY].ToString()) : 0;
        float y = jObject[Y_KEY] != null ? float.Parse(jObject[Y_KEY].ToString()) : 0;
        float z = jObject[Z_KEY] != null ? float.Parse(jObject[Z_KEY].ToString()) : 0;
        return new Vector3(x, y, z);
    }

}
