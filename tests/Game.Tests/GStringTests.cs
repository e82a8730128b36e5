/*
 * Checks that GString.Append formats one to four arguments in one shared builder, whose ToString
 * holds only the latest result.
 */
using Xunit;

public class GStringTests
{
    [Fact]
    public void EachAppendFormatsAfreshInTheSharedBuilder()
    {
        Assert.Equal("SingleTon<A> 1", GString.Append("SingleTon<{0}> {1}", "A", 1));
        Assert.Equal("x=3", GString.Append("x={0}", 3));
        Assert.Equal("x=3", GString.instance.ToString());
        Assert.Equal("1,2,3,4", GString.Append("{0},{1},{2},{3}", 1, 2, 3, 4));
    }
}
