/*
 * Drives the StatsExample scene through the Play harness and calls fgStats directly, checking that
 * counted jumps and timed play survive a restart until cleared, and how each sort mode picks its
 * best value. Play.Start with true restarts without losing stored values, as the asserts after
 * each such call expect earlier totals or bests to remain.
 */
using System;
using Xunit;

public class StatsTests
{
    [Fact]
    public void StatsExampleCountsJumpsAndPlayTimeAcrossRunsUntilCleared()
    {
        Play.Start("StatsExample");
        Play.Do("button Jump!", "frames 1", "button Jump!", "frames 1", "button Jump!", "frames 1");
        string shown = Play.Do("button Start playing", "frames 110", "button Stop playing", "frames 1", "show");
        Assert.Contains("label Total jumps: 3", shown);
        // Only 110 frames pass between Start playing and Stop playing, and the label is expected
        // to read them as two seconds.
        Assert.Contains("label Total playtime: 00:02", shown);
        Play.Start("StatsExample", true);
        shown = Play.Do("frames 1", "show");
        Assert.Contains("label Total jumps: 3", shown);
        Assert.Contains("label Total playtime: 00:02", shown);
        Assert.Contains("label Total jumps: 0", Play.Do("button Clear stats", "frames 2", "show"));
        Play.Start("StatsExample", true);
        shown = Play.Do("frames 1", "show");
        // After clearing and restarting, nothing follows the label text, so a stat that no longer
        // exists shows empty rather than zero.
        Assert.Contains("label Total jumps: " + Environment.NewLine, shown);
        Assert.Contains("label Total playtime: " + Environment.NewLine, shown);
    }

    [Fact]
    public void SortsRecordsAndFormats()
    {
        Play.Start("StatsExample");
        fgStats.Set("max", 5, fgStats.TYPE.INT, fgStats.SORT.MAX);
        Assert.True(fgStats.IsRecord("max"));
        fgStats.Set("max", 3, fgStats.TYPE.INT, fgStats.SORT.MAX);
        Assert.False(fgStats.IsRecord("max"));
        Assert.Equal("5", fgStats.GetBest("max"));
        Assert.Equal("3", fgStats.GetLast("max"));

        fgStats.Set("min", 4, fgStats.TYPE.FLOAT, fgStats.SORT.MIN);
        fgStats.Set("min", 6, fgStats.TYPE.FLOAT, fgStats.SORT.MIN);
        Assert.Equal("4", fgStats.GetBest("min"));
        Assert.Equal("4", fgStats.GetLast("min"));
        fgStats.Set("min", 7, fgStats.TYPE.FLOAT, fgStats.SORT.MIN);
        Assert.Equal("7", fgStats.GetLast("min"));
        fgStats.Set("min", -2.5f, fgStats.TYPE.FLOAT, fgStats.SORT.MIN);
        Assert.Equal("-2.5", fgStats.GetBest("min"));
        Assert.True(fgStats.IsRecord("min"));

        fgStats.Set("time", 125.5f, fgStats.TYPE.TIME, fgStats.SORT.ACCUMULATE);
        fgStats.Set("time", 600, fgStats.TYPE.TIME, fgStats.SORT.ACCUMULATE);
        // ACCUMULATE adds the two values: 125.5 + 600 = 725.5 seconds, which TIME shows as 12
        // minutes and 5 seconds.
        Assert.Equal("12:05", fgStats.GetBest("time"));
        Assert.Equal("", fgStats.GetBest("none"));
        Assert.Equal(new[] { "max", "min", "time" }, fgStats.GetAll());

        Play.Start("StatsExample", true);
        fgStats.Set("min", 9, fgStats.TYPE.FLOAT, fgStats.SORT.MIN);
        Assert.Equal("-2.5", fgStats.GetBest("min"));
        Assert.Equal("9", fgStats.GetLast("min"));
        // Reset drops the kept best of -2.5, so 8 becomes the best on the next Set.
        fgStats.Reset();
        fgStats.Set("min", 8, fgStats.TYPE.FLOAT, fgStats.SORT.MIN);
        Assert.Equal("8", fgStats.GetBest("min"));
    }
}
