/// <summary>
/// Json.NET converter base that lets a subclass choose the concrete object to build from the
/// incoming JSON, then fills that object using the serializer's normal rules. ReadJson returns null
/// for a null token. Otherwise it loads the whole object into a JObject so Create can inspect its
/// properties, then populates the created target from a second reader over that JObject.
/// CopyReaderForObject copies the original reader's culture, date, float, depth and
/// multiple-content settings so the second pass parses values the same way. CanConvert accepts T
/// and every type assignable to it.
/// </summary>
public abstract class AJsonCustomConverter<T> : Newtonsoft.Json.JsonConverter
{
    protected abstract T Create(System.Type objectType, Newtonsoft.Json.Linq.JObject jObject);

    public override bool CanConvert(System.Type objectType)
    {
        return typeof(T).IsAssignableFrom(objectType);
    }

    public override object ReadJson(Newtonsoft.Json.JsonReader reader, System.Type objectType,
        object existingValue, Newtonsoft.Json.JsonSerializer serializer)
    {
        if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
            return null;
        var jObject = Newtonsoft.Json.Linq.JObject.Load(reader);

        var target = Create(objectType, jObject);

        using (var jObjectReader = CopyReaderForObject(reader, jObject))
        {
            serializer.Populate(jObjectReader, target);
        }

        return target;
    }

    public static Newtonsoft.Json.JsonReader CopyReaderForObject(Newtonsoft.Json.JsonReader reader, Newtonsoft.Json.Linq.JObject jObject)
    {
        var jObjectReader = jObject.CreateReader();
        jObjectReader.Culture = reader.Culture;
        jObjectReader.DateFormatString = reader.DateFormatString;
        jObjectReader.DateParseHandling = reader.DateParseHandling;
        jObjectReader.DateTimeZoneHandling = reader.DateTimeZoneHandling;
        jObjectReader.FloatParseHandling = reader.FloatParseHandling;
        jObjectReader.MaxDepth = reader.MaxDepth;
        jObjectReader.SupportMultipleContent = reader.SupportMultipleContent;
        return jObjectReader;
    }
}
