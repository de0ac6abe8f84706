using System.Collections.Generic;
using radium;
using Xunit;

public class IntVec3Tests
{
    [Fact]
    public void EqualCoordinatesAreOneDictionaryKey()
    {
        var chunks = new Dictionary<IntVec3, string>();
        var a = new IntVec3(3, 0, 7);
        chunks[a] = "first";
        var b = a;          // a copy: changing it leaves the key alone
        b.x++;
        chunks[b] = "second";
        chunks[new IntVec3(3, 0, 7)] = "again";
        Assert.Equal(2, chunks.Count);
        Assert.Equal("again", chunks[a]);
        Assert.True(new IntVec3EqualityComparer().Equals(a, new IntVec3(a)));

        // neighbouring and mirrored coordinates stay apart
        var seen = new HashSet<int>();
        for (int x = -20; x <= 20; x++)
            for (int z = -20; z <= 20; z++)
                Assert.True(seen.Add(new IntVec3(x, 0, z).GetHashCode()));
        Assert.NotEqual(new IntVec3(1, 2, 3), new IntVec3(3, 2, 1));
        Assert.Equal(new IntVec3(2, -1, 0), new IntVec3(1, 0, 0) * 2 + IntVec3.NegY);
    }
}
