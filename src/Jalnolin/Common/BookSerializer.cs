/*
 * Converts Book objects to and from JSON with Newtonsoft.Json and writes $type names for objects.
 * A shared settings object collects errors into a static list instead of throwing. Both calls
 * clear that list and then log each entry, and Deserialize also sets HasErrors on the Book. Before
 * deserializing, the text is rewritten for one nullable type name, and every $type value must
 * resolve to a type that isKnownType accepts, or the whole book is rejected.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

using Jalnolin.Framework;

using UnityEngine;

namespace Jalnolin.Common
{
	public static class BookSerializer
	{
        private static List<string> errors = new List<string>();
        /// <summary>
        /// TypeNameHandling.All emits type names and reads them back. The Error handler marks each
        /// error as handled, so parsing continues past a failing member. EscapeHtml escapes
        /// HTML-sensitive characters such as angle brackets in strings.
        /// </summary>
        private static JsonSerializerSettings serializerSettings = new JsonSerializerSettings {
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            TypeNameHandling = TypeNameHandling.All,
            StringEscapeHandling = StringEscapeHandling.EscapeHtml,
            Error = delegate (object sender, ErrorEventArgs args)
            {
                errors.Add(args.ErrorContext.Error.Message);
                args.ErrorContext.Handled = true;
            }
        };
        /// <summary>
        /// The converters are added only on first use because the settings object is shared, and
        /// adding them on every call would add duplicates.
        /// </summary>
        private static bool customConvertersAdded = false;

        public static string Serialize(Book book)
		{
            addCustomConverters();
            errors.Clear();
            var json = JsonConvert.SerializeObject(book, Formatting.None, serializerSettings);

            foreach (string error in errors) {
				Debug.LogWarningFormat ("Parsing Error : {0}", error);
			}

			return json;
		}

		public static Book Deserialize(string json)
		{
            addCustomConverters();
            // The rewrite runs before the type check, so the check sees the replaced type name.
            json = hackBook(json);
			errors.Clear();
            // Rejects the text before any object is created from it.
            if (!hasOnlyKnownTypes(json)) {
                Debug.LogWarning ("Parsing Error : unsupported type in book data");
                return null;
            }
            var book = JsonConvert.DeserializeObject<Book>(json, serializerSettings);

			foreach (string error in errors) {
				Debug.LogWarningFormat ("Parsing Error : {0}", error);
			}

			if (book == null || errors == null) {
				return null;
			}

			// True when some members failed but the rest of the book still deserialized.
			book.HasErrors = errors.Count > 0;
			return book;
		}

        private static void addCustomConverters()
        {
            if (customConvertersAdded) { return; }
            serializerSettings.Converters.Add(new UnityColorConverter());
            serializerSettings.Converters.Add(new Vector2Converter());
            serializerSettings.Converters.Add(new Vector3Converter());
            customConvertersAdded = true;
        }

        /// <summary>
        /// Visits every property in the tree. A $type value that is not a string, does not resolve
        /// through Type.GetType, or fails isKnownType gives false, and so does any exception such
        /// as a parse error. A root that is not an object or array passes.
        /// </summary>
        private static bool hasOnlyKnownTypes(string json)
        {
            try
            {
                var container = JToken.Parse(json) as JContainer;
                if (container == null) { return true; }
                foreach (var property in container.Descendants().OfType<JProperty>())
                {
                    if (property.Name != "$type") { continue; }
                    var value = property.Value as JValue;
                    if (value == null || value.Type != JTokenType.String) { return false; }
                    var type = Type.GetType((string)value.Value, false);
                    if (type == null || !isKnownType(type)) { return false; }
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Checks recursively, covering array element types and each generic argument before the
        /// generic definition itself. For example, Dictionary&lt;string, Vector3&gt; passes because
        /// string is listed, Vector3 is a UnityEngine value type and Dictionary`2 is in
        /// System.Collections.Generic.
        /// </summary>
        private static bool isKnownType(Type type)
        {
            if (type.IsArray) { return isKnownType(type.GetElementType()); }
            if (type.IsGenericType && !type.IsGenericTypeDefinition)
            {
                foreach (var argument in type.GetGenericArguments())
                {
                    if (!isKnownType(argument)) { return false; }
                }
                type = type.GetGenericTypeDefinition();
            }
            if (type.Assembly == typeof(Book).Assembly || type.IsPrimitive || type.IsEnum) { return true; }
            if (type == typeof(string) || type == typeof(object) || type == typeof(decimal) || type == typeof(Nullable<>)) { return true; }
            return type.Namespace == "System.Collections.Generic" || (type.IsValueType && type.Namespace == "UnityEngine");
        }

        /// <summary>
        /// Replaces the nullable FontStyle type name with the plain FontStyle name, so such values
        /// are read as FontStyle.
        /// </summary>
        private static string hackBook(string json)
        {
            var nullableFontStyle = "System.Nullable`1[[Jalnolin.Framework.FontStyle, Assembly-CSharp]], mscorlib";
            var toReplace = "Jalnolin.Framework.FontStyle, Assembly-CSharp";
            return json.Replace(nullableFontStyle, toReplace);
        }
	}
}
