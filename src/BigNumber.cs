/*
 * Holds a signed number as a mantissa times a power of ten, so values far past double's range stay
 * usable. The constructor normalizes, and the arithmetic operators build their results through it,
 * so a finite value keeps a mantissa whose size lies in [1, 10) and zero is stored as 0 with
 * exponent 0. Comparisons rely on that form, checking sign, then exponent, then mantissa, and the
 * JSON converter writes and reads the text of ToString and Parse.
 */
using System;
using System.Globalization;
using Newtonsoft.Json;

/// <summary>
/// A number of any size for gold, health and damage: a mantissa in [1, 10) and a power of ten.
/// Saved as its text, e.g. "1250" or "3.5e42".
/// </summary>
[Serializable]
[JsonConverter(typeof(BigNumberJsonConverter))]
public struct BigNumber : IComparable<BigNumber>
{
    // Past this many digits of difference the smaller number does not change the larger.
    const int PRECISION = 17;

    public double m_mantissa;
    public long m_exponent;

    public static readonly BigNumber ZERO = new BigNumber(0, 0);
    public static readonly BigNumber ONE = new BigNumber(1, 0);

    public BigNumber(double mantissa, long exponent)
    {
        m_mantissa = mantissa;
        m_exponent = exponent;
        Normalize();
    }

    void Normalize()
    {
        // Zero and NaN both become 0 with exponent 0, the one zero that CompareTo and the zero
        // checks in + expect; an infinite mantissa is left as it is.
        if (m_mantissa == 0 || double.IsNaN(m_mantissa) || double.IsInfinity(m_mantissa))
        {
            if (m_mantissa == 0 || double.IsNaN(m_mantissa))
            {
                m_mantissa = 0;
                m_exponent = 0;
            }
            return;
        }
        // The shift is the digit count of the whole part minus one: 1250 gives log10 of about 3.1,
        // shift 3, so 1.25 with exponent 3; -0.05 gives shift -2, so -5 with exponent -2.
        int shift = (int)Math.Floor(Math.Log10(Math.Abs(m_mantissa)));
        m_mantissa /= Math.Pow(10, shift);
        m_exponent += shift;
        // Floating error can leave 9.99999... or 10.0 after the division.
        if (Math.Abs(m_mantissa) >= 10)
        {
            m_mantissa /= 10;
            m_exponent++;
        }
        else if (Math.Abs(m_mantissa) < 1)
        {
            m_mantissa *= 10;
            m_exponent--;
        }
    }

    public static implicit operator BigNumber(int value)
    {
        return new BigNumber(value, 0);
    }

    public static explicit operator BigNumber(double value)
    {
        return new BigNumber(value, 0);
    }

    public static BigNumber operator +(BigNumber a, BigNumber b)
    {
        if (a.m_mantissa == 0)
            return b;
        if (b.m_mantissa == 0)
            return a;
        if (a.m_exponent < b.m_exponent)
        {
            BigNumber t = a;
            a = b;
            b = t;
        }
        long diff = a.m_exponent - b.m_exponent;
        if (diff > PRECISION)
            return a;
        // 5e3 + 2e1: diff 2, so 5 + 0.02 = 5.02 with exponent 3; a sum such as 9 + 5 = 14 is
        // renormalized to 1.4 one power higher.
        return new BigNumber(a.m_mantissa + b.m_mantissa / Math.Pow(10, diff), a.m_exponent);
    }

    public static BigNumber operator -(BigNumber a)
    {
        return new BigNumber(-a.m_mantissa, a.m_exponent);
    }

    public static BigNumber operator -(BigNumber a, BigNumber b)
    {
        return a + (-b);
    }

    public static BigNumber operator *(BigNumber a, BigNumber b)
    {
        // Mantissas in [1, 10) multiply to less than 100, so normalizing moves at most one place:
        // 4e2 * 5e3 gives 20e5, stored as 2e6.
        return new BigNumber(a.m_mantissa * b.m_mantissa, a.m_exponent + b.m_exponent);
    }

    public static BigNumber operator /(BigNumber a, BigNumber b)
    {
        if (b.m_mantissa == 0)
            throw new DivideByZeroException();
        return new BigNumber(a.m_mantissa / b.m_mantissa, a.m_exponent - b.m_exponent);
    }

    public int CompareTo(BigNumber other)
    {
        int signA = Math.Sign(m_mantissa);
        int signB = Math.Sign(other.m_mantissa);
        if (signA != signB)
            return signA.CompareTo(signB);
        if (signA == 0)
            return 0;
        // With the same sign, the larger exponent is the larger size, and multiplying by the sign
        // flips that for negatives, so -1e5 comes below -1e3.
        if (m_exponent != other.m_exponent)
            return signA * m_exponent.CompareTo(other.m_exponent);
        return m_mantissa.CompareTo(other.m_mantissa);
    }

    public static bool operator <(BigNumber a, BigNumber b) { return a.CompareTo(b) < 0; }
    public static bool operator >(BigNumber a, BigNumber b) { return a.CompareTo(b) > 0; }
    public static bool operator <=(BigNumber a, BigNumber b) { return a.CompareTo(b) <= 0; }
    public static bool operator >=(BigNumber a, BigNumber b) { return a.CompareTo(b) >= 0; }
    public static bool operator ==(BigNumber a, BigNumber b) { return a.CompareTo(b) == 0; }
    public static bool operator !=(BigNumber a, BigNumber b) { return a.CompareTo(b) != 0; }

    public override bool Equals(object obj)
    {
        return obj is BigNumber other && this == other;
    }

    public override int GetHashCode()
    {
        return m_mantissa.GetHashCode() ^ m_exponent.GetHashCode();
    }

    /// <summary>Rounds to a whole number, halves away from zero; past 17 digits the number is whole already.</summary>
    public static BigNumber Round(BigNumber value)
    {
        if (value.m_exponent >= PRECISION)
            return value;
        return new BigNumber(Math.Round(value.ToDouble(), MidpointRounding.AwayFromZero), 0);
    }

    public double ToDouble()
    {
        return m_mantissa * Math.Pow(10, m_exponent);
    }

    public int ToInt32()
    {
        double value = Math.Round(ToDouble(), MidpointRounding.AwayFromZero);
        // Values past int's range are clamped to its ends instead of overflowing the cast: 3e12
        // becomes int.MaxValue.
        return value >= int.MaxValue ? int.MaxValue : value <= int.MinValue ? int.MinValue : (int)value;
    }

    public override string ToString()
    {
        // Below 1e15 the number is written in full with at most three decimals, so 1.25e3 gives
        // "1250"; larger ones are written as mantissa, e and exponent.
        if (m_exponent < 15)
            return ToDouble().ToString("0.###", CultureInfo.InvariantCulture);
        return m_mantissa.ToString("0.###############", CultureInfo.InvariantCulture) + "e" + m_exponent;
    }

    public static BigNumber Parse(string text)
    {
        // Text without e is a plain number; otherwise the part before e is the mantissa and the
        // rest the exponent, and the constructor normalizes, so "35e41" also reads as 3.5e42.
        int e = text.IndexOfAny(new[] { 'e', 'E' });
        if (e < 0)
            return new BigNumber(double.Parse(text, CultureInfo.InvariantCulture), 0);
        return new BigNumber(double.Parse(text.Substring(0, e), CultureInfo.InvariantCulture),
            long.Parse(text.Substring(e + 1), CultureInfo.InvariantCulture));
    }
}

/// <summary>Writes a BigNumber as its text and reads it back from text or a plain number.</summary>
public class BigNumberJsonConverter : JsonConverter<BigNumber>
{
    public override void WriteJson(JsonWriter writer, BigNumber value, JsonSerializer serializer)
    {
        writer.WriteValue(value.ToString());
    }

    public override BigNumber ReadJson(JsonReader reader, Type objectType, BigNumber existingValue, bool hasExistingValue, JsonSerializer serializer)
    {
        if (reader.TokenType == JsonToken.Null)
            return BigNumber.ZERO;
        // A numeric JSON token is turned into text first, so a save holding a plain number loads
        // through the same Parse.
        return BigNumber.Parse(Convert.ToString(reader.Value, CultureInfo.InvariantCulture));
    }
}
