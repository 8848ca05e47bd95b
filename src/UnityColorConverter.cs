/*
 * Json.NET converter for UnityEngine.Color. It writes a color as an object with r, g, b and a
 * fields. Reading goes through Create, which gets the parsed JSON object and rebuilds the color.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using UnityEngine;

public class UnityColorConverter : AJsonCustomConverter<Color>
{
    private const string R_KEY = "r";
    private const string G_KEY = "g";
    private const string B_KEY = "b";
    private const string A_KEY = "a";

    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
    {
        Color color = (Color) value;
        writer.WriteStartObject();
        writer.WritePropertyName(R_KEY);
        serializer.Serialize(writer, color.r);
        writer.WritePropertyName(G_KEY);
        serializer.Serialize(writer, color.g);
        writer.WritePropertyName(B_KEY);
        serializer.Serialize(writer, color.b);
        writer.WritePropertyName(A_KEY);
        serializer.Serialize(writer, color.a);
        writer.WriteEndObject();
    }
    protected override Color Create(Type objectType, JObject jObject)
    {
        // A missing key reads as 0, so {"r":1,"g":0.5,"b":0} becomes (1, 0.5, 0, 0), a fully
        // transparent color.
        float r = jObject[R_KEY] != null ? float.Parse(jObject[R_KEY].ToString()) : 0;
        float g = jObject[G_KEY] != null ? float.Parse(jObject[G_KEY].ToString()) : 0;
        float b = jObject[B_KEY] != null ? float.Parse(jObject[B_KEY].ToString()) : 0;
        float a = jObject[A_KEY] != null ? float.Parse(jObject[A_KEY].ToString()) : 0;

        return new Color(r, g, b, a);
    }

}
