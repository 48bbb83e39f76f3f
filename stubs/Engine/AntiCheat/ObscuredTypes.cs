// Stand-in for CodeStage Anti-Cheat Toolkit's obscured types: each holds its value as is (no obfuscation),
// converts implicitly to and from the plain type, and is written to JSON and read from it as the plain value.
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [JsonConverter(typeof(ObscuredJsonConverter))]
    public struct ObscuredInt
    {
        /// <summary>
        /// The toolkit's obscured types can also let a detector report a value changed in memory;
        /// this stub makes no such check.
        /// </summary>
        readonly int m_value;

        ObscuredInt(int value)
        {
            m_value = value;
        }

        public static implicit operator ObscuredInt(int value) => new ObscuredInt(value);
        public static implicit operator int(ObscuredInt value) => value.m_value;
        public static ObscuredInt operator ++(ObscuredInt value) => value.m_value + 1;
        public override string ToString() => m_value.ToString();
    }

    [JsonConverter(typeof(ObscuredJsonConverter))]
    public struct ObscuredFloat
    {
        readonly float m_value;

        ObscuredFloat(float value)
        {
            m_value = value;
        }

        public static implicit operator ObscuredFloat(float value) => new ObscuredFloat(value);
        public static implicit operator float(ObscuredFloat value) => value.m_value;
        public override string ToString() => m_value.ToString();
    }

    [JsonConverter(typeof(ObscuredJsonConverter))]
    public struct ObscuredBool
    {
        readonly bool m_value;

        ObscuredBool(bool value)
        {
            m_value = value;
        }

        public static implicit operator ObscuredBool(bool value) => new ObscuredBool(value);
        public static implicit operator bool(ObscuredBool value) => value.m_value;
        public override string ToString() => m_value.ToString();
    }

    [JsonConverter(typeof(ObscuredJsonConverter))]
    public sealed class ObscuredString
    {
        readonly string m_value;

        ObscuredString(string value)
        {
            m_value = value;
        }

        public static implicit operator ObscuredString(string value) => value == null ? null : new ObscuredString(value);
        public static implicit operator string(ObscuredString value) => value?.m_value;
        public override string ToString() => m_value;
    }

    /// <summary>Writes an obscured value as its plain value and reads it back from one.</summary>
    class ObscuredJsonConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType) => true;

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            switch (value)
            {
                case ObscuredInt i: writer.WriteValue((int)i); break;
                case ObscuredFloat f: writer.WriteValue((float)f); break;
                case ObscuredBool b: writer.WriteValue((bool)b); break;
                default: writer.WriteValue((string)(ObscuredString)value); break;
            }
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            JToken token = JToken.Load(reader);
            if (objectType == typeof(ObscuredInt))
                return (ObscuredInt)token.Value<int>();
            if (objectType == typeof(ObscuredFloat))
                return (ObscuredFloat)token.Value<float>();
            if (objectType == typeof(ObscuredBool))
                return (ObscuredBool)token.Value<bool>();
            return (ObscuredString)token.Value<string>();
        }
    }
}

namespace CodeStage.AntiCheat.Common
{
    /// <summary>A script imports this namespace without using anything in it; this type only makes it exist.</summary>
    static class ObscuredCommon
    {
    }
}
