/*
 * Tests the map screen: stars and coins shown at start, levels locked by stars or bought with
 * coins, freeplay, upgrades and their max level, the daily reward's cooldown and weekly calendar,
 * and cheat mode. Map wires the screen, its windows and four level buttons; state is set on
 * PersistentDataManager before the next frame runs Start. Saved reads the save file's raw text so
 * asserts can look for single fields in its JSON.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MapTests : GameTest
{
	static PersistentDataManager P => PersistentDataManager.Instance;
	static GameObject O() => new GameObject();
	static Text Tx() => O().AddComponent<Text>();
	static GameObject[] Slots() => new[] { O(), O(), O(), O(), O() };
	static bool[] On(GameObject[] g) => g.Select(x => x.activeSelf).ToArray();
	string Saved => File.ReadAllText(Path.Combine(saveDir, "state.json"));
	UIMapScreen m;
	UILevelButtonWidget[] b;
	UpgradeHp h;
	UpgradeFirebreath f;

	/// <summary>The map screen with its windows and four level buttons; Start runs at the next frame.</summary>
	void Map()
	{
		// Level buttons get levelId 1 to 4 and are made children of the screen.
		Managers();
		m = Make<UIMapScreen>();
		m.gameCashText = Tx();
		m.starsText = Tx();
		var n = m.windowNoCoins = Make<UIWindowNoCoins>();
		var p = m.windowPlay = Make<UIWindowPlay>();
		p.mapscreen = m;
		p.windowNoCoins = n;
		var l = m.windowLocked = Make<UIWindowLocked>();
		l.mapscreen = m;
		l.windowNoCoins = n;
		l.levelUnlockButtonText = Tx();
		l.unlockText = Tx();
		// The same shop instance serves the no-coins window and the map.
		var s = n.windowShop = m.windowShop = Make<UIShopScreen>();
		s.tabSelector = Make<UITabSelectorWidget>();
		s.tabSelector.tabs = new[] { Make<Toggle>(), Make<Toggle>() };
		s.starterBundle = O();
		s.buttonCashLeft = O();
		s.buttonCashRight = O();
		m.windowInfo = Make<UIInfoLabel>();
		m.windowInfo.infoText = Tx();
		m.windowUpgrade = Make<UIUpgradeScreen>();
		m.windowUpgrade.upgradeContainer = O();
		h = W<UpgradeHp>();
		f = W<UpgradeFirebreath>();
		m.cheatButton = O();
		m.dayliRewardButton = Make<DailyRewardButton>();
		m.dayliRewardButton.lockImage = O();
		m.dayliRewardButton.cooldownText = Tx();
		m.upgradeExclamation = Make<UIExclamationWidget>();
		m.dailyExclamation = Make<UIExclamationWidget>();
		b = Enumerable.Range(1, 4).Select(i =>
		{
			var w = Make<UILevelButtonWidget>(null, m.transform);
			w.levelId = i;
			w.windowLocked = l;
			w.textId = Tx();
			w.imgLock = O();
			w.starsNormal = O();
			w.starsHM1 = O();
			w.starsHM2 = O();
			w.starsTier1 = Slots();
			w.starsTier2 = Slots();
			w.starsTier3 = Slots();
			w.starsEarnedText = Tx();
			w.starsNeededText = Tx();
			w.exclamationIcon = O();
			return w;
		}).ToArray();
	}

	/// <summary>
	/// An upgrade widget inside the upgrade container, linked to the map screen.
	/// </summary>
	T W<T>() where T : UIBuyUpgradeWidget
	{
		var w = Make<T>(null, m.windowUpgrade.upgradeContainer.transform);
		w.priceText = Tx();
		w.levelText = Tx();
		w.valueText = Tx();
		w.valueAddText = Tx();
		w.buyButton = Make<Button>();
		w.uiMapScreen = m;
		return w;
	}

	[Fact]
	public void MapStartShowsProgressAndLocksLevelsByStars()
	{
		Map();
		P.coinCount = 1234;
		// Stars count as 3 normal, 1 enemy and 4 HM1, so 8: enough for levels 2 and 3 but one
		// short of level 4's 9.
		P.levelData[0].starsEarned = new[] { true, false, true, true, false };
		P.levelData[0].enemyStarEarned = true;
		P.levelData[0].starsEarnedHM1 = new[] { true, true, true, true, false };
		EngineHost.Frame();
		Assert.Equal("1234", m.gameCashText.text);
		Assert.Equal("8", m.starsText.text);
		Assert.DoesNotContain(new UIBaseWindow[] { m.windowPlay, m.windowLocked, m.windowNoCoins, m.windowShop }, w => w.IsActive());
		Assert.False(m.cheatButton.activeSelf);
		Assert.Equal(new[] { false, false, false, true }, b.Select(x => x.imgLock.activeSelf));
		Assert.Equal(new[] { false, true, true, false }, b.Select(x => x.exclamationIcon.activeSelf));
		Assert.True(P.levelData[2].unlocked);
		Assert.Equal(new[] { true, true, true, false, true }, On(b[0].starsTier1));
		Assert.Equal(new[] { false, true, true, true, true }, On(b[0].starsTier2));
		Assert.True(b[0].starsHM1.activeSelf && b[0].starsHM2.activeSelf && !b[1].starsHM1.activeSelf);
		Assert.False(b[3].starsNormal.activeSelf);
		Assert.Equal("8/9", b[3].starsEarnedText.text + b[3].starsNeededText.text);
		Assert.Equal("Level 4", b[3].textId.text);

		// Resetting deletes the save, zeroes coins and stars and locks every level but the first.
		m.ResetProgress();
		Assert.False(File.Exists(Path.Combine(saveDir, "state.json")));
		Assert.Equal("00", m.gameCashText.text + m.starsText.text);
		Assert.Equal(new[] { false, true, true, true }, b.Select(x => x.imgLock.activeSelf));
		Assert.DoesNotContain(true, On(b[0].starsTier1));
	}

	[Fact]
	public void CoinUnlocksAndShortOfCoinsOpensShop()
	{
		Map();
		P.coinCount = 1100;
		EngineHost.Frame();
		var l = m.windowLocked;
		// Level 2 costs 500 to unlock; paying leaves 600 and saves at once.
		b[1].OnClick();
		Assert.Equal("500 earn 3 more stars to unlock", l.levelUnlockButtonText.text + " " + l.unlockText.text);
		l.UnlockPressed();
		Assert.True(P.levelData[1].unlocked);
		Assert.False(b[1].imgLock.activeSelf || l.IsActive());
		Assert.Contains("\"coinCount\":600", Saved);

		// Freeplay on the play window takes another 500, leaving 100; the second press is short
		// and opens the no-coins window.
		m.windowPlay.UnlockPressed();
		Assert.True(P.levelData[0].freeplay);
		Assert.Equal("100", m.gameCashText.text);
		Assert.Contains("\"freeplay\":true", Saved);
		m.windowPlay.UnlockPressed();
		Assert.True(m.windowNoCoins.IsActive());
		m.windowNoCoins.OpenShop();
		Assert.False(m.windowNoCoins.IsActive());
		Assert.True(m.windowShop.IsActive() && m.windowShop.tabSelector.tabs[1].isOn);

		// With 100 coins level 3's unlock fails, both windows stay open and coins are unchanged.
		b[2].OnClick();
		l.UnlockPressed();
		Assert.True(m.windowNoCoins.IsActive() && l.IsActive());
		Assert.False(P.levelData[2].unlocked);
		Assert.Equal(100, P.coinCount);
	}

	[Fact]
	public void UpgradesBuyRefreshAndStopAtMax()
	{
		Map();
		P.coinCount = 1300;
		EngineHost.Frame();
		Assert.True(m.upgradeExclamation.gameObject.activeSelf);
		// The hp widget shows price 500, level 0 of 3 and value 100 plus 50 per level.
		Assert.Equal("500 Level: 0/3 100 + 50 ", $"{h.priceText.text} {h.levelText.text} {h.valueText.text}{h.valueAddText.text}");
		m.windowUpgrade.Show();
		Assert.Equal(1, Time.timeScale);

		// Both buys spend 800, of which hp's shown price was 500; hp then amounts to 150 and the
		// next prices of 1000 and 600 are beyond the 500 left, so the exclamation hides.
		f.OnBuyPressed();
		h.OnBuyPressed();
		Assert.Equal((1, 1, 500), (P.godzillaStats.hpLevel, P.godzillaStats.firebreathLevel, P.coinCount));
		Assert.Equal(150, UpgradesManager.instance.HpAmount);
		Assert.Equal("1000 Level: 1/3 600 Level: 1/3 500", $"{h.priceText.text} {h.levelText.text} {f.priceText.text} {f.levelText.text} {m.gameCashText.text}");
		Assert.Contains("\"hpLevel\":1", Saved);
		Assert.False(m.upgradeExclamation.gameObject.activeSelf);

		h.OnBuyPressed();
		Assert.True(m.windowNoCoins.IsActive());
		Assert.Equal(1, P.godzillaStats.hpLevel);

		// At level 3 the value is 250, the buy button hides and a press changes nothing.
		P.godzillaStats.hpLevel = 3;
		P.coinCount = 5000;
		m.windowUpgrade.RefreshWidgets();
		Assert.Equal("Level: 3/3 250 ", h.levelText.text + " " + h.valueText.text);
		Assert.False(h.buyButton.gameObject.activeSelf);
		h.OnBuyPressed();
		Assert.Equal((3, 5000), (P.godzillaStats.hpLevel, P.coinCount));
	}

	[Fact]
	public void DailyRewardAvailableAfterADayElseCountsDown()
	{
		Map();
		var d = Make<DailyRewardController>();
		d._uiMapScreen = m;
		var r = m.dayliRewardButton;
		EngineHost.Frame();
		Assert.True(m.dailyExclamation.gameObject.activeSelf);
		Assert.False(r.lockImage.activeSelf);

		m.dailyExclamation.Hide();
		// 30 hours since the last claim means the reward is ready; 10 hours leaves 14 hours, 50400
		// seconds, allowing a few seconds of drift.
		P.dailyReward.lastRewardClaimedTime = DateTime.Now.AddHours(-30).ToString("O");
		d.CheckRewards();
		Assert.True(m.dailyExclamation.gameObject.activeSelf);
		Assert.Equal(0, r.secondsLeft);
		P.dailyReward.lastRewardClaimedTime = DateTime.Now.AddHours(-10).ToString("O");
		d.CheckRewards();
		Assert.InRange(r.secondsLeft, 50390, 50410);

		// 3725 seconds is 1 hour, 2 minutes and 5 seconds.
		r.secondsLeft = 3725;
		EngineHost.Frame();
		Assert.True(r.lockImage.activeSelf);
		Assert.Equal("01:02\n05", r.cooldownText.text);
	}

	[Fact]
	public void DailyCalendarCollectsAndWrapsTheWeek()
	{
		Map();
		Make<DailyRewardController>()._uiMapScreen = m;
		// One day collected: day 0 is checked, day 1 is current and day 2 waits in colorNext.
		P.dailyReward.daysRewarded = 1;
		var c = O();
		var ws = Enumerable.Range(0, 7).Select(i =>
		{
			var w = Make<UIDailyRewardWidget>(null, c.transform);
			w.day = i;
			w.frame_ac = O();
			w.frame_in = O();
			w.checkMark = O();
			w.dayText = Tx();
			w.valueText = Tx();
			w.colorNext = Color.red;
			return w;
		}).ToArray();
		UIDailyReward Window()
		{
			var u = Make<UIDailyReward>();
			u._uiMapScreen = m;
			u.rewardsContainer = c;
			EngineHost.Frame();
			return u;
		}
		var u = Window();
		Assert.True(ws[0].checkMark.activeSelf && ws[1].frame_ac.activeSelf && ws[2].frame_in.activeSelf);
		Assert.False(ws[0].valueText.gameObject.activeSelf || ws[1].checkMark.activeSelf || ws[1].frame_in.activeSelf);
		Assert.Equal("Day 2 200", ws[1].dayText.text + " " + ws[1].valueText.text);
		Assert.Equal(Color.red, ws[2].dayText.color);

		DateTime t = DateTime.Now;
		// Collecting day 2 pays 200, saves 2 days and starts a 24-hour cooldown of 86400 seconds.
		u.OnCollectPressed();
		Assert.InRange(DateTime.Parse(P.dailyReward.lastRewardClaimedTime), t, DateTime.Now);
		Assert.Equal(200, P.coinCount);
		Assert.Equal("Added +200 rads", m.windowInfo.infoText.text);
		Assert.Contains("\"daysRewarded\":2", Saved);
		Assert.Equal(86400, m.dayliRewardButton.secondsLeft);
		Assert.False(u.IsActive() || m.dailyExclamation.gameObject.activeSelf);

		// After 7 days the week wraps: collecting pays 50 and sets daysRewarded back to 1.
		P.dailyReward.daysRewarded = 7;
		Window().OnCollectPressed();
		Assert.True(ws[0].frame_ac.activeSelf);
		Assert.Equal((250, 1), (P.coinCount, P.dailyReward.daysRewarded));
	}

	[Fact]
	public void CheatModeOnTheEighthPress()
	{
		Map();
		EngineHost.Frame();
		var c = Make<CheatModeEnabler>();
		c.cheatButton = m.cheatButton;
		// Seven presses leave cheat mode off; the eighth turns it on and shows the cheat button.
		for (int i = 0; i < 7; i++)
			c.OnCheatButton();
		Assert.False(PritaLor.GameManager.gm.cheatMode || m.cheatButton.activeSelf);
		c.OnCheatButton();
		Assert.True(PritaLor.GameManager.gm.cheatMode && m.cheatButton.activeSelf);
	}
}
