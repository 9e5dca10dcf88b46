/*
 * Tests the small UI widgets one at a time: windows that pause while open, info labels, the
 * exclamation mark, tab selectors, the content scroller, the safe-area canvas and DOTween's
 * coroutine waits. Frames are stepped with explicit time deltas.
 */
using System.Collections;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static DG.Tweening.DOTweenCYInstruction;

public class UiWidgetTests : GameTest
{
	[Fact]
	public void WindowsPauseResumeAndClick()
	{
		var click = Managers().transform.Find("Sound1_Click").GetComponent<AudioSource>();
		var w = Make<UIBaseWindow>();
		w.Hide();
		Assert.False(w.IsActive());
		var b = Make<UIComingSoonButtonWidget>();
		b.windowComingSoon = w;
		b.OnClick();
		Assert.True(w.IsActive());
		// An open window sets timeScale to 0 and hiding it restores 1; a click on it plays one
		// shot on the click source.
		Assert.Equal(0, Time.timeScale);
		w.OnClick();
		Assert.Equal(1, click.oneShotCount);
		w.Hide();
		Assert.Equal(1, Time.timeScale);
		Assert.False(w.IsActive());

		var l = Make<UIInfoLabel>();
		l.infoText = Make<Text>();
		l.Hide();
		l.ShowInfo("Hi");
		Assert.True(l.gameObject.activeSelf);
		Assert.Equal("Hi", l.infoText.text);
		var e = Make<UIExclamationWidget>();
		// The exclamation widget starts hidden.
		Assert.False(e.gameObject.activeSelf);
		e.Show();
		Assert.True(e.gameObject.activeSelf);
	}

	[Fact]
	public void TabsSelectPanelsAndDimOthers()
	{
		var s = Make<UITabSelectorWidget>();
		s.tabs = new Toggle[3];
		s.tabPanels = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			s.tabs[i] = Make<Toggle>();
			s.tabs[i].isOn = true;
			Make<Text>(null, s.tabs[i].transform);
			s.tabPanels[i] = new GameObject();
		}
		EngineHost.Frame();
		// Start keeps only the first tab on, even though all three were set on.
		Assert.Equal(new[] { true, false, false }, s.tabs.Select(t => t.isOn));
		s.tabs[0].isOn = false;
		s.ChangeTab(2);
		s.RefreshTab();
		Assert.Equal(new[] { false, false, true }, s.tabPanels.Select(p => p.activeSelf));
		// The selected tab's text is opaque and the other tabs sit at half alpha.
		Assert.Equal(new[] { .5f, .5f, 1 }, s.tabs.Select(t => t.GetComponentInChildren<Text>().color.a));

		var g = new GameObject();
		g.SetActive(false);
		var tg = g.AddComponent<Toggle>();
		var tw = g.AddComponent<UITabsWidget>();
		tw.backImg = Make<Image>();
		var tx = Make<Text>(null, g.transform);
		g.SetActive(true);
		// A tab that is off shows its back image and half-alpha text; once on, the image hides and
		// the text is opaque.
		Assert.Equal((1f, .5f), (tw.backImg.color.a, tx.color.a));
		tg.isOn = true;
		tw.RefreshTab();
		Assert.Equal((0f, 1f), (tw.backImg.color.a, tx.color.a));
	}

	[Fact]
	public void ScrollerTweensClampsAndJumpsWhilePaused()
	{
		var s = Make<ScrollRect>();
		var c = s.gameObject.AddComponent<ContentScrollerWidget>();
		void Is(float e) => Assert.Equal(e, s.horizontalNormalizedPosition, 3);
		s.horizontalNormalizedPosition = .5f;
		EngineHost.Frame(.25f);
		// Start resets the scroll position to 0.
		Is(0);
		c.OnScrollRightPressed();
		EngineHost.Frame(.25f);
		Assert.InRange(s.horizontalNormalizedPosition, .01f, .1f);
		EngineHost.Frame(.25f);
		// Each press tweens by 0.6: from 0 to 0.6, then 1.2 clamped to 1, then left to 0.4.
		Is(.6f);
		c.OnScrollRightPressed();
		EngineHost.Run(.5f, .25f);
		Is(1);
		c.OnScrollLeftPressed();
		EngineHost.Run(.5f, .25f);
		Is(.4f);
		// While time is paused, presses jump at once: 0.4 minus 0.6 clamps to 0, and two right
		// presses reach 1.
		Time.timeScale = 0;
		c.OnScrollLeftPressed();
		Is(0);
		c.OnScrollRightPressed();
		c.OnScrollRightPressed();
		Is(1);
	}

	[Fact]
	public void CanvasBoundsFollowTheWidenedSafeArea()
	{
		var old = Screen.safeArea;
		Screen.safeArea = new Rect(80, 0, 1760, 1080);
		var c = new GameObject("c", typeof(RectTransform)).AddComponent<SetCanvasBounds>();
		EngineHost.Frame();
		Screen.safeArea = old;
		var r = (RectTransform)c.transform;
		// On a 1920-wide screen these anchors sit at 60 and 1860 pixels, 20 beyond each edge of
		// the 80 to 1840 safe area.
		Assert.Equal(new Vector2(.03125f, 0), r.anchorMin);
		Assert.Equal(new Vector2(.96875f, 1), r.anchorMax);
	}

	[Fact]
	public void TweenWaitsGoOnAtTheirPoint()
	{
		float v = 0;
		var t = DOTween.To(() => v, x => v = x, 1, 1);
		var at = new float[6];
		IEnumerator Wait(int i, object y)
		{
			yield return y;
			at[i] = Time.time;
		}
		object[] ys = { new WaitForStart(t), new WaitForPosition(t, .4f), new WaitForCompletion(t), new WaitForElapsedLoops(t, 1), new WaitForKill(t), new WaitForRewind(t) };
		var host = Make<UIInfoLabel>();
		for (int i = 0; i < ys.Length; i++)
			host.StartCoroutine(Wait(i, ys[i]));
		EngineHost.Run(1.5f, .25f);
		// Times at which each wait resumed with 0.25 s frames: start at 0.5, position 0.4 at 0.75,
		// and completion, one loop, kill and rewind all at 1.25.
		Assert.Equal(new[] { .5f, .75f, 1.25f, 1.25f, 1.25f, 1.25f }, at);
		Assert.Equal(1, v);
	}
}
