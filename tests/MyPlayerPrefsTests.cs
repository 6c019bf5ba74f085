/*
 * Checks that MyPlayerPrefs records each key it touches as a "key|type" entry. The entries live
 * both in the in-memory KeyList and under "keylist" in PlayerPrefs, joined by commas, and loading
 * and deleting keep the two in step.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MyPlayerPrefsTests
{
	public MyPlayerPrefsTests()
	{
		// KeyList is static, so it is cleared here along with the engine reset; otherwise entries
		// would carry over from an earlier test.
		Engine.Reset();
		MyPlayerPrefs.KeyList.Clear();
	}

	[Fact]
	public void EveryGetAndSetRecordsKeyAndTypeInTheSavedList()
	{
		MyPlayerPrefs.SetInt("chapitre", 3);
		MyPlayerPrefs.GetString("firstname", "");

		Assert.Equal(new[] { "chapitre|int", "firstname|string" }, PlayerPrefs.GetString("keylist", "").Split(',').OrderBy(s => s));
	}

	[Fact]
	public void LoadKeysReadsTheSavedList()
	{
		PlayerPrefs.SetString("keylist", "chapitre|int,firstname|string");

		MyPlayerPrefs.LoadKeys();

		Assert.Equal(new[] { "chapitre|int", "firstname|string" }, MyPlayerPrefs.KeyList.OrderBy(s => s));
	}

	[Fact]
	public void DeleteKeyDropsOnlyThatTypesEntryButDeletesTheValue()
	{
		MyPlayerPrefs.SetInt("k", 5);
		// A Get records the key as well, so "k" now has one entry per type.
		MyPlayerPrefs.GetString("k", "");

		MyPlayerPrefs.DeleteKey("k", "int");

		Assert.Equal(new[] { "k|string" }, MyPlayerPrefs.KeyList);
		Assert.Equal("k|string", PlayerPrefs.GetString("keylist", ""));
		Assert.Equal(-1, PlayerPrefs.GetInt("k", -1));
	}
}
