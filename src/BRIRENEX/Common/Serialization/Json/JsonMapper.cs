/*
 * Wraps JsonConvert with one settings object whose DataMemberResolver decides, member by member,
 * whether the member is mapped, under which key, and with what default and fallback. Default is
 * the shared instance; because the constructor is protected, other instances can only come from
 * subclasses.
 */
#region

using System;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

#endregion

namespace BRIRENEX.Common.Serialization.Json
{
    /// <summary>
    /// Reads and writes objects as JSON through Newtonsoft.Json. Members use the key of their
    /// JsonDataMember; in a class marked JsonDataContract only those members are mapped, in other
    /// classes every public member is, by its own name unless it has a JsonDataMember. Members
    /// marked JsonDataMemberIgnore are skipped, and DefaultValue / FallbackValue fill absent or
    /// unreadable keys.
    /// </summary>
    public class JsonMapper
    {
        private static readonly JsonMapper DefaultMapper = new JsonMapper();

        /// <summary>
        /// Newtonsoft caches contracts per resolver instance, so each type's members are resolved
        /// only once per mapper.
        /// </summary>
        private readonly JsonSerializerSettings _settings = new JsonSerializerSettings
        {
            ContractResolver = new DataMemberResolver()
        };

        protected JsonMapper()
        {
        }

        public static JsonMapper Default
        {
            get { return DefaultMapper; }
        }

        public T ToObject<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json, _settings);
        }

        public string ToJson(object obj)
        {
            return JsonConvert.SerializeObject(obj, _settings);
        }

        private class DataMemberResolver : DefaultContractResolver
        {
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var property = base.CreateProperty(member, memberSerialization);
                // The ignore attribute is checked first, so it wins over any JsonDataMember on the
                // same member.
                if (member.GetCustomAttribute<JsonDataMemberIgnoreAttribute>(true) != null)
                {
                    property.Ignored = true;
                    return property;
                }
                var dataMember = member.GetCustomAttribute<JsonDataMemberAttribute>(true);
                if (dataMember == null)
                {
                    // A JsonDataContract class maps only its JsonDataMember members.
                    property.Ignored = member.DeclaringType.GetCustomAttribute<JsonDataContractAttribute>(true) != null;
                    return property;
                }
                // An empty or missing name keeps the key the base resolver chose.
                if (!string.IsNullOrEmpty(dataMember.Name))
                {
                    property.PropertyName = dataMember.Name;
                }
                if (dataMember.DefaultValue != null)
                {
                    // Populate writes the default in when the key is absent on reading; a key that
                    // is present is read as usual.
                    property.DefaultValue = ConvertTo(dataMember.DefaultValue, property.PropertyType);
                    property.DefaultValueHandling = DefaultValueHandling.Populate;
                }
                if (dataMember.FallbackValue != null)
                {
                    // The converter runs only when the key is present. An absent key gets the
                    // default above or keeps the member's constructed value.
                    property.Converter = new FallbackConverter(ConvertTo(dataMember.FallbackValue, property.PropertyType));
                }
                return property;
            }
        }

        private static object ConvertTo(object value, Type type)
        {
            // Converts only between IConvertible types. A DefaultValue of int 5 on a double member
            // becomes 5.0, while a nullable member gets the attribute's value unconverted, because
            // Nullable<T> is not IConvertible.
            return value is IConvertible && typeof(IConvertible).IsAssignableFrom(type)
                ? Convert.ChangeType(value, type)
                : value;
        }

        /// <summary>
        /// Reads a member's value, giving the fallback for null or a value of the wrong kind.
        /// </summary>
        private class FallbackConverter : JsonConverter
        {
            private readonly object _fallback;

            public FallbackConverter(object fallback)
            {
                _fallback = fallback;
            }

            /// <summary>
            /// Because CanWrite is false, Newtonsoft serializes the member as usual and never calls
            /// WriteJson.
            /// </summary>
            public override bool CanWrite
            {
                get { return false; }
            }

            /// <summary>
            /// Accepts any type, because here the converter is only ever attached to single
            /// properties.
            /// </summary>
            public override bool CanConvert(Type objectType)
            {
                return true;
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                // Loading the whole token first moves the reader past the value even if conversion
                // fails, so reading goes on with the next member.
                var token = JToken.Load(reader);
                if (token.Type == JTokenType.Null)
                {
                    return _fallback;
                }
                try
                {
                    // For example, the string "abc" for an int member fails to convert and yields
                    // the fallback. Errors other than the four caught kinds still propagate.
                    return token.ToObject(objectType, serializer);
                }
                catch (Exception ex) when (ex is JsonException || ex is FormatException || ex is InvalidCastException || ex is OverflowException)
                {
                    return _fallback;
                }
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                throw new NotSupportedException();
            }
        }
    }
}
