using System;
using Newtonsoft.Json;

/// <summary>
/// A BigNumber kept for the anti-cheat fields (gold); it holds the value as it is and converts both ways.
/// </summary>
[Serializable]
[JsonConverter(typeof(ObscuredBigNumberJsonConverter))]
public struct ObscuredBigNumber
{
    BigNumber m_value;

    public static readonly ObscuredBigNumber ZERO = BigNumber.ZERO;

    public static implicit operator ObscuredBigNumber(BigNumber value)
    {
        return new ObscuredBigNumber { m_value = value };
    }

    public static implicit operator BigNumber(ObscuredBigNumber value)
    {
        return value.m_value;
    }

    public override string ToString()
    {
        return m_value.ToString();
    }
}

/// <summary>Writes an ObscuredBigNumber as its plain value.</summary>
public class ObscuredBigNumberJsonConverter : JsonConverter<ObscuredBigNumber>
{
    public override void WriteJson(JsonWriter writer, ObscuredBigNumber value, JsonSerializer serializer)
    {
        serializer.Serialize(writer, (BigNumber)value);
    }

    public override ObscuredBigNumber ReadJson(JsonReader reader, Type objectType, ObscuredBigNumber existingValue, bool hasExistingValue, JsonSerializer serializer)
    {
        return serializer.Deserialize<BigNumber>(reader);
    }
}
