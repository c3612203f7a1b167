// Stand-in for the protobuf-csharp-port runtime (Google.ProtocolBuffers): the field values behind a
// generated message or builder. A message's fields are its properties marked [Field(number)]; an
// IList<T> property is a repeated field. The wire format is written and read by Google.Protobuf;
// the JSON form (field name to value, enums by name) by Newtonsoft.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Google.Protobuf;
using Newtonsoft.Json.Linq;

namespace Google.ProtocolBuffers
{
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class FieldAttribute : Attribute
    {
        public FieldAttribute(int number)
        {
            Number = number;
        }

        public int Number { get; private set; }
    }

    internal sealed class FieldDescriptor
    {
        public int Number;
        public string Name;
        public Type Type;
        public bool IsRepeated;
    }

    internal sealed class FieldSet
    {
        private static readonly Dictionary<Type, FieldDescriptor[]> Schemas = new Dictionary<Type, FieldDescriptor[]>();

        private readonly Type _messageType;
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        internal FieldSet(Type messageType)
        {
            _messageType = messageType;
        }

        private FieldDescriptor[] Fields
        {
            get
            {
                lock (Schemas)
                {
                    FieldDescriptor[] fields;
                    if (!Schemas.TryGetValue(_messageType, out fields))
                    {
                        fields = (from property in _messageType.GetProperties()
                                  let attribute = (FieldAttribute)Attribute.GetCustomAttribute(property, typeof(FieldAttribute))
                                  where attribute != null
                                  let isRepeated = property.PropertyType.IsGenericType && property.PropertyType.GetGenericTypeDefinition() == typeof(IList<>)
                                  orderby attribute.Number
                                  select new FieldDescriptor
                                  {
                                      Number = attribute.Number,
                                      Name = property.Name,
                                      Type = isRepeated ? property.PropertyType.GetGenericArguments()[0] : property.PropertyType,
                                      IsRepeated = isRepeated
                                  }).ToArray();
                        Schemas[_messageType] = fields;
                    }
                    return fields;
                }
            }
        }

        /// <summary>
        /// An unset field reads as its default: "" for a string, the default instance for a message.
        /// </summary>
        internal T Get<T>(string name)
        {
            object value;
            if (_values.TryGetValue(name, out value))
                return (T)value;
            if (typeof(T) == typeof(string))
                return (T)(object)string.Empty;
            if (typeof(IMessageLite).IsAssignableFrom(typeof(T)))
                return (T)MessageUtil.GetDefaultMessage(typeof(T));
            return default(T);
        }

        internal bool Has(string name)
        {
            return _values.ContainsKey(name);
        }

        /// <summary>
        /// Setting null clears the field.
        /// </summary>
        internal void Set(string name, object value)
        {
            // Setting null removes the value here, while the library's generated setters throw
            // ArgumentNullException for a null string or message and clear a field only through
            // its Clear method.
            if (value == null)
                _values.Remove(name);
            else
                _values[name] = value;
        }

        /// <summary>
        /// With create false, an unset list reads as a new empty list that the set does not keep.
        /// </summary>
        internal List<T> GetList<T>(string name, bool create)
        {
            object value;
            if (_values.TryGetValue(name, out value))
                return (List<T>)value;
            var list = new List<T>();
            if (create)
                _values[name] = list;
            return list;
        }

        internal FieldSet Copy()
        {
            var copy = new FieldSet(_messageType);
            foreach (var entry in _values)
                copy._values[entry.Key] = entry.Value is IList ? Activator.CreateInstance(entry.Value.GetType(), entry.Value) : entry.Value;
            return copy;
        }

        public override bool Equals(object obj)
        {
            var other = obj as FieldSet;
            if (other == null || other._messageType != _messageType || other._values.Count != _values.Count)
                return false;
            foreach (var entry in _values)
            {
                object otherValue;
                if (!other._values.TryGetValue(entry.Key, out otherValue))
                    return false;
                var list = entry.Value as IList;
                if (list != null ? !list.Cast<object>().SequenceEqual(((IList)otherValue).Cast<object>()) : !entry.Value.Equals(otherValue))
                    return false;
            }
            return true;
        }

        public override int GetHashCode()
        {
            int hash = _messageType.GetHashCode();
            foreach (var entry in _values)
                hash ^= entry.Key.GetHashCode() ^ (entry.Value is IList ? ((IList)entry.Value).Count : entry.Value.GetHashCode());
            return hash;
        }

        #region Wire format

        internal byte[] ToByteArray()
        {
            var stream = new MemoryStream();
            var output = new CodedOutputStream(stream);
            foreach (var field in Fields)
            {
                object value;
                if (!_values.TryGetValue(field.Name, out value))
                    continue;
                if (field.IsRepeated)
                    foreach (var item in (IList)value)
                        WriteValue(output, field, item);
                else
                    WriteValue(output, field, value);
            }
            output.Flush();
            return stream.ToArray();
        }

        private static void WriteValue(CodedOutputStream output, FieldDescriptor field, object value)
        {
            var type = field.Type;
            if (type == typeof(float))
            {
                output.WriteTag(field.Number, WireFormat.WireType.Fixed32);
                output.WriteFloat((float)value);
            }
            else if (type == typeof(double))
            {
                output.WriteTag(field.Number, WireFormat.WireType.Fixed64);
                output.WriteDouble((double)value);
            }
            else if (type == typeof(string) || typeof(IMessageLite).IsAssignableFrom(type))
            {
                output.WriteTag(field.Number, WireFormat.WireType.LengthDelimited);
                if (type == typeof(string))
                    output.WriteString((string)value);
                else
                    output.WriteBytes(ByteString.CopyFrom(((IMessageLite)value).ToByteArray()));
            }
            else
            {
                output.WriteTag(field.Number, WireFormat.WireType.Varint);
                if (type == typeof(bool))
                    output.WriteBool((bool)value);
                else if (type == typeof(long))
                    output.WriteInt64((long)value);
                else
                    output.WriteInt32(Convert.ToInt32(value));
            }
        }

        /// <summary>
        /// Reads fields up to the end of the input; a field number the message doesn't know is
        /// skipped.
        /// </summary>
        internal void MergeFrom(CodedInputStream input)
        {
            uint tag;
            while ((tag = input.ReadTag()) != 0)
            {
                // Only the field number of the tag is used and its wire type is ignored, so a
                // repeated scalar field sent packed is misread, while the library accepts both
                // packed and unpacked encodings for such a field.
                var field = Fields.FirstOrDefault(f => f.Number == WireFormat.GetTagFieldNumber(tag));
                if (field == null)
                    input.Input.SkipLastField();
                else
                    Put(field, ReadValue(input.Input, field.Type));
            }
        }

        private static object ReadValue(Google.Protobuf.CodedInputStream input, Type type)
        {
            if (type == typeof(float))
                return input.ReadFloat();
            if (type == typeof(double))
                return input.ReadDouble();
            if (type == typeof(string))
                return input.ReadString();
            if (type == typeof(bool))
                return input.ReadBool();
            if (type == typeof(long))
                return input.ReadInt64();
            if (type.IsEnum)
                return Enum.ToObject(type, input.ReadEnum());
            if (type == typeof(int))
                return input.ReadInt32();
            var builder = NewBuilder(type);
            builder.Fields.MergeFrom(CodedInputStream.CreateInstance(input.ReadBytes().ToByteArray()));
            return builder.WeakBuildPartial();
        }

        #endregion

        #region JSON

        internal JObject ToJson()
        {
            var json = new JObject();
            foreach (var field in Fields)
            {
                object value;
                if (!_values.TryGetValue(field.Name, out value))
                    continue;
                json[field.Name] = field.IsRepeated ? new JArray(((IList)value).Cast<object>().Select(ToToken)) : ToToken(value);
            }
            return json;
        }

        private static JToken ToToken(object value)
        {
            var message = value as AbstractMessageLite;
            if (message != null)
                return message.Fields.ToJson();
            return value is Enum ? new JValue(value.ToString()) : JToken.FromObject(value);
        }

        /// <summary>
        /// A name the message doesn't know is skipped.
        /// </summary>
        internal void MergeJson(JObject json)
        {
            foreach (var property in json.Properties())
            {
                var field = Fields.FirstOrDefault(f => f.Name == property.Name);
                if (field == null)
                    continue;
                if (field.IsRepeated)
                    foreach (var item in property.Value)
                        Put(field, FromToken(item, field.Type));
                else
                    Put(field, FromToken(property.Value, field.Type));
            }
        }

        private static object FromToken(JToken token, Type type)
        {
            if (type.IsEnum)
                return Enum.Parse(type, (string)token);
            if (!typeof(IMessageLite).IsAssignableFrom(type))
                return token.ToObject(type);
            var builder = NewBuilder(type);
            builder.Fields.MergeJson((JObject)token);
            return builder.WeakBuildPartial();
        }

        #endregion

        private void Put(FieldDescriptor field, object value)
        {
            if (!field.IsRepeated)
            {
                _values[field.Name] = value;
                return;
            }
            object list;
            if (!_values.TryGetValue(field.Name, out list))
                _values[field.Name] = list = Activator.CreateInstance(typeof(List<>).MakeGenericType(field.Type));
            ((IList)list).Add(value);
        }

        private static AbstractBuilderLite NewBuilder(Type messageType)
        {
            return (AbstractBuilderLite)MessageUtil.GetDefaultMessage(messageType).WeakCreateBuilderForType();
        }
    }
}
