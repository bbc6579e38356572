/*
 * Runs the StorageExample scene and the fgStorage units directly, checking that persistent values
 * outlive a restart until cleared while temporary ones do not, and how typed reads treat
 * overwrites, bad text and missing keys.
 */
using UnityEngine;
using Xunit;

public class StorageTests
{
    [Fact]
    public void StorageExampleKeepsTheSavedTextAcrossRunsUntilCleared()
    {
        Play.Start("StorageExample");
        Assert.Contains("button Get saved string: hello world", Play.Do("type hello world", "button Save String", "frames 1", "button Get saved string:", "frames 2", "show"));
        Play.Start("StorageExample", true);
        Assert.Contains("text area hello world", Play.Do("frames 1", "show"));
        Assert.Contains("button Get saved string: Nothing to load!", Play.Do("button Clear storage", "frames 1", "button Get saved string:", "frames 2", "show"));
        Assert.Contains("text area Change me!", Play.Do("show"));
        Play.Start("StorageExample", true);
        Assert.Contains("text area Change me!", Play.Do("frames 1", "show"));
    }

    [Fact]
    public void UnitsOverwriteParseDeleteAndLoadBack()
    {
        Play.Start("StorageExample");
        StorageUnit unit = fgStorage.persistent;
        unit.Set("a", 5, true);
        // With false as the last argument the existing 5 is kept, as the GetInt check below shows.
        unit.Set("a", 6, false);
        unit.Set("f", 1.5f, true);
        unit.Set("b", true, true);
        unit.Set("bad", "x", true);
        Assert.Equal(5, unit.GetInt("a"));
        Assert.Equal(1.5f, unit.GetFloat("f"));
        Assert.True(unit.GetBool("b"));
        // Text that does not parse reads as 0 or false, and a missing key reads as 0 or an empty
        // string.
        Assert.Equal(0, unit.GetInt("bad"));
        Assert.Equal(0f, unit.GetFloat("missing"));
        Assert.False(unit.GetBool("bad"));
        Assert.Equal("", unit.GetString("missing"));
        unit.Delete("f");
        // Keys come back in the order they were first set, without the deleted one.
        Assert.Equal(new[] { "a", "b", "bad" }, unit.GetAll().Keys);
        fgStorage.temporary.Set("t", 1, true);
        Assert.Equal(1, fgStorage.temporary.GetInt("t"));

        Play.Start("StorageExample", true);
        Assert.Equal(new[] { "a", "b", "bad" }, fgStorage.persistent.GetAll().Keys);
        // A value stored as an int reads back as its text after the restart.
        Assert.Equal("5", fgStorage.persistent.GetString("a"));
        Assert.False(fgStorage.temporary.Has("t"));
    }
}
