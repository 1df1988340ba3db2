/*
 * Checks the level data in this process, without the host: a byte-exact read and write round trip,
 * records that survive a fresh read through PlayerPrefs, and the star and clear counts. The tests
 * change the static PlayerPrefs.FilePath and use the static DataContainer, and the InProcess
 * collection keeps them from running in parallel with other tests in that collection.
 */
using System.IO;
using UnityEngine;
using Xunit;

[Collection("InProcess")]
public class DataTests {
	static byte[] LevelFile() { return Resources.Load<TextAsset>(DataContainer.FileName).bytes; }

	[Fact]
	public void LevelFileReadsAndWritesBackToTheSameBytes() {
		byte[] bytes = LevelFile();
		Data.Root root = (Data.Root)new DataBuilder().Deserialize(new MemoryStream(bytes), null, typeof(Data.Root));
		Assert.Equal("beginner1", root.packageTables[0].name);
		Assert.True(root.packageTables[0].levels.Length >= 31);
		MemoryStream written = new MemoryStream();
		new DataBuilder().Serialize(written, root);
		// Writing back must give the very same bytes, so any field that is read but not written
		// fails here.
		Assert.Equal(bytes, written.ToArray());
	}

	[Fact]
	public void SavedRecordIsThereAfterTheDataIsLoadedAnew() {
		// A new prefs file, so the records start from the level file's own values.
		PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), System.Guid.NewGuid() + ".prefs");
		Data.Level level = DataContainer<Data.Root>.Data.packageTables[0].levels[2];
		Assert.True(level.record.locked);
		level.record.locked = false;
		level.record.bestStarCount = 3;
		level.SaveContext();

		PlayerPrefs.FilePath = PlayerPrefs.FilePath;  // drops what is in memory: read the file again
		// A fresh read of the unchanged level file still finds the saved record, so records are
		// taken from PlayerPrefs, not from the file.
		Data.Root again = (Data.Root)new DataBuilder().Deserialize(new MemoryStream(LevelFile()), null, typeof(Data.Root));
		Assert.False(again.packageTables[0].levels[2].record.locked);
		Assert.Equal(3, again.packageTables[0].levels[2].record.bestStarCount);
		Assert.Equal(3, again.GetTotalStarCount());
		Assert.True(again.packageTables[1].levels[1].record.locked);
		Assert.False(again.packageTables[1].levels[0].record.locked);
	}

	[Fact]
	public void StarsAndClearsAreCountedOverThePackages() {
		PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), System.Guid.NewGuid() + ".prefs");
		Data.Root root = (Data.Root)new DataBuilder().Deserialize(new MemoryStream(LevelFile()), null, typeof(Data.Root));
		Data.Package small = root.packageTables[1];
		small.levels[0].record.bestStarCount = 3;
		small.levels[0].record.didClear = true;
		Assert.False(small.IsPerfectClear());
		small.levels[1].record.bestStarCount = 3;
		small.levels[1].record.didClear = true;
		root.packageTables[0].levels[5].record.bestStarCount = 2;
		Assert.True(small.IsPerfectClear());
		// The 3 + 3 stars in the small package and 2 in the first package give 8. Level 5 has
		// stars but no didClear, so it is not counted as a clear.
		Assert.Equal(8, root.GetTotalStarCount());
		Assert.Equal(2, root.GetTotalLevelClearCount());
		Assert.True(root.packageTables[0].levels[3].IsShapeLevel());
		Assert.False(root.packageTables[0].levels[2].IsShapeLevel());
	}
}
