/*
 * Round-trips PersistentDataManager through state.json in the save directory. It also checks how
 * loading handles partial and malformed files, and that a reset removes the save.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class ProgressTests : GameTest
{
	[Fact]
	public void SaveAndLoadKeepProgressThroughStateJson()
	{
		var p = Make<PersistentDataManager>();
		bool[] s = { true, false, true, false, false }, n = new bool[5];
		p.coinCount = 1200;
		p.rageCount = 4;
		p.godzillaStats.hpLevel = 2;
		p.godzillaStats.firebreathLevel = 1;
		p.dailyReward = new DailyRewardStruct { lastRewardClaimedTime = "t", daysRewarded = 3, rewardsInRow = 5 };
		p.levelData = new[] { new PersistentLevelData { unlocked = true, starsEarned = s, starsEarnedHM1 = n, starsEarnedHM2 = s, enemyStarEarnedHM1 = true }, new PersistentLevelData() };
		p.Save();
		Assert.True(File.Exists(Path.Combine(saveDir, "state.json")));
		// The reset drops the instance, so the next one has to load from disk.
		EngineHost.Reset();

		var q = Make<PersistentDataManager>();
		Assert.NotSame(p, q);
		Assert.Equal((1200, 4, 2, 1), (q.coinCount, q.rageCount, q.godzillaStats.hpLevel, q.godzillaStats.firebreathLevel));
		Assert.Equal(p.dailyReward, q.dailyReward);
		Assert.True(q.levelData[0].unlocked && q.levelData[0].enemyStarEarnedHM1);
		Assert.False(q.levelData[1].unlocked);
		Assert.Equal(s, q.levelData[0].starsEarned);
		Assert.Equal(s, q.levelData[0].starsEarnedHM2);
		// 5 stars: two in starsEarned, none in HM1, two in HM2, plus the enemy star.
		Assert.Equal(5, q.GetStarsCount());
	}

	[Fact]
	public void LoadFillsMissingStarsIgnoresCorruptFileAndResetDeletes()
	{
		string f = Path.Combine(saveDir, "state.json");
		// Star arrays missing from the file are filled with five false entries, and the two
		// entries present count as 2 stars.
		File.WriteAllText(f, "{\"coinCount\":9,\"levelData\":[{\"unlocked\":true,\"starsEarned\":[true,true]}]}");
		var p = Make<PersistentDataManager>();
		Assert.Equal(9, p.coinCount);
		Assert.Equal(new[] { true, true }, p.levelData[0].starsEarned);
		Assert.Equal(new bool[5], p.levelData[0].starsEarnedHM1);
		Assert.Equal(new bool[5], p.levelData[0].starsEarnedHM2);
		Assert.Equal(2, p.GetStarsCount());

		// On truncated JSON, loading logs the corruption message to the console and keeps the
		// values already in memory.
		File.WriteAllText(f, "{\"coinCount\":1,");
		var o = Console.Out;
		var w = new StringWriter();
		Console.SetOut(w);
		try { p.Load(); }
		finally { Console.SetOut(o); }
		Assert.Contains("Persistent data corrupted", w.ToString());
		Assert.Equal(9, p.coinCount);

		// ResetSavedData deletes the file, after which IsDataSaved reports false.
		p.ResetSavedData();
		Assert.False(File.Exists(f) || p.IsDataSaved());
	}
}
