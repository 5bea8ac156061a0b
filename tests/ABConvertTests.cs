using Dal;
using Xunit;

public class ABConvertTests
{
    [Fact]
    public void AvAndBvConvertBothWays()
    {
        Assert.Equal("BV17x411w7KC", ABConvert.ToBVString(170001));
        Assert.Equal("BV17x411w7KC", ABConvert.ToBVString("170001"));
        Assert.Equal(170001UL, ABConvert.ToAVNumber("BV17x411w7KC"));
        Assert.Equal("av170001", ABConvert.ToAVString("BV17x411w7KC"));
    }
}
