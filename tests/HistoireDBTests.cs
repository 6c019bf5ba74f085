/*
 * Checks how HistoireDB reads its JSON: the key each row gets, the highest chapter, duplicates,
 * and what replaces or keeps the loaded rows. Load wraps the given row objects in a HistoireDB
 * array.
 */
using Xunit;

public class HistoireDBTests
{
	static HistoireDB Load(string rows)
	{
		HistoireDB db = new HistoireDB();
		db.LoadJSON("{\"HistoireDB\":[" + rows + "]}");
		return db;
	}

	[Fact]
	public void RowsAreKeyedByChapterScenePhraseInOrderAndTheHighestChapterIsKept()
	{
		// Keys are PHRASE_chapter_scene_phrase in the rows' order, not sorted, and nbChapitre is
		// 2, the highest chapter, though that row comes first.
		HistoireDB db = Load("{\"chapitre\":2,\"scene\":1,\"phrase\":3,\"text\":\"B\"},{\"chapitre\":1,\"scene\":4,\"phrase\":1,\"text\":\"A\"}");

		Assert.Equal(new[] { "PHRASE_2_1_3", "PHRASE_1_4_1" }, db.arrKeys);
		Assert.Equal("A", db.GetRow("PHRASE_1_4_1")._TEXT);
		Assert.Equal(2, db.nbChapitre);
	}

	[Fact]
	public void ADuplicateKeyKeepsTheFirstRow()
	{
		// Both rows make PHRASE_1_1_1: the first text stays, and the key is listed once.
		HistoireDB db = Load("{\"chapitre\":1,\"scene\":1,\"phrase\":1,\"text\":\"first\"},{\"chapitre\":1,\"scene\":1,\"phrase\":1,\"text\":\"second\"}");

		Assert.Equal("first", db.GetRow("PHRASE_1_1_1")._TEXT);
		Assert.Single(db.arrKeys);
	}

	[Fact]
	public void AnEmptyObjectKeepsTheLoadedRowsAndAnyOtherReplacesThem()
	{
		HistoireDB db = Load("{\"chapitre\":1,\"scene\":1,\"phrase\":1}");

		// A document without HistoireDB leaves the earlier row. One with the array replaces every
		// row.
		db.LoadJSON("{}");
		Assert.True(db.Rows.ContainsKey("PHRASE_1_1_1"));

		db.LoadJSON("{\"HistoireDB\":[{\"chapitre\":1,\"scene\":1,\"phrase\":2}]}");
		Assert.Equal(new[] { "PHRASE_1_1_2" }, db.Rows.Keys);
	}
}
