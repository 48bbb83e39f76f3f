/*
 * Checks BigNumber on its own, with no game booted: arithmetic and comparisons at exponents far
 * beyond double's range, and JSON that writes each value as a string and reads it back equal.
 */
using Newtonsoft.Json;
using Xunit;

public class BigNumberTests
{
    [Fact]
    public void ArithmeticAndComparisonsHoldAcrossMagnitudes()
    {
        // 1e300 × 1e300 is 1e600, past the largest double (about 1.8e308).
        BigNumber huge = new BigNumber(1, 300) * new BigNumber(1, 300);
        Assert.True(huge > new BigNumber(9.99, 599));
        Assert.True(huge == new BigNumber(1, 600));
        // Far below the larger number's precision, a sum leaves it as it is.
        Assert.True(huge + 1 == huge);
        Assert.True(huge / new BigNumber(1, 598) == 100);

        BigNumber gold = 250;
        gold -= 300;
        Assert.True(gold < 0);
        Assert.True(gold > new BigNumber(-1, 100));
        Assert.Equal(-50, gold.ToInt32());

        // 10 / 4 is 2.5, which Round takes up to 3.
        Assert.Equal(3, BigNumber.Round((BigNumber)10 / 4).ToInt32());
        Assert.Equal(1.5e20, ((BigNumber)1.5e20).ToDouble(), 5);
    }

    [Fact]
    public void SavesAsTextAndReadsBack()
    {
        BigNumber[] values = { 1250, new BigNumber(3.5, 42), BigNumber.ZERO };
        string json = JsonConvert.SerializeObject(values);
        Assert.Equal("[\"1250\",\"3.5e42\",\"0\"]", json);
        Assert.Equal(values, JsonConvert.DeserializeObject<BigNumber[]>(json));
    }
}
