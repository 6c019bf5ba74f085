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
		HistoireDB db = Load("{\"chapitre\":2,\"scene\":1,\"phrase\":3,\"text\":\"B\"},{\"chapitre\":1,\"scene\":4,\"phrase\":1,\"text\":\"A\"}");

		Assert.Equal(new[] { "PHRASE_2_1_3", "PHRASE_1_4_1" }, db.arrKeys);
		Assert.Equal("A", db.GetRow("PHRASE_1_4_1")._TEXT);
		Assert.Equal(2, db.nbChapitre);
	}

	[Fact]
	public void MissingOrEmptyFieldsTakeTheirDefaults()
	{
		HistoireDBRow r = Load("{\"chapitre\":1,\"scene\":1,\"phrase\":1,\"sound2volume\":\"\",\"sound3volume\":\"0\"}").GetRow("PHRASE_1_1_1");

		Assert.Equal(1f, r._SOUND1_VOLUME);
		Assert.Equal(1f, r._SOUND2_VOLUME);
		Assert.Equal(0f, r._SOUND3_VOLUME);
		Assert.Equal("", r._CAMERA_ZOOM);
		Assert.Equal("", r._CAMERA_TRANSLATE);
		Assert.Equal("", r._QTE);
		Assert.Equal("", r._NEXT);
		Assert.Equal(0, r._INFLUENCE);
		Assert.False(r._VIBRATIONTEL);
	}

	[Fact]
	public void ADuplicateKeyKeepsTheFirstRow()
	{
		HistoireDB db = Load("{\"chapitre\":1,\"scene\":1,\"phrase\":1,\"text\":\"first\"},{\"chapitre\":1,\"scene\":1,\"phrase\":1,\"text\":\"second\"}");

		Assert.Equal("first", db.GetRow("PHRASE_1_1_1")._TEXT);
		Assert.Single(db.arrKeys);
	}

	[Fact]
	public void AnEmptyObjectKeepsTheLoadedRowsAndAnyOtherReplacesThem()
	{
		HistoireDB db = Load("{\"chapitre\":1,\"scene\":1,\"phrase\":1}");

		db.LoadJSON("{}");
		Assert.True(db.Rows.ContainsKey("PHRASE_1_1_1"));

		db.LoadJSON("{\"HistoireDB\":[{\"chapitre\":1,\"scene\":1,\"phrase\":2}]}");
		Assert.Equal(new[] { "PHRASE_1_1_2" }, db.Rows.Keys);
	}
}
