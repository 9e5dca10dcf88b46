/*
 * Exercises rage, fire breath, the rewarded-video offer, pickups and props in a level scene.
 * Results are read from the persistent counters, the HUD labels, the player's emission colour and
 * the buildings' health. The constructor runs one frame so the scene has started before each test.
 */
using AppodealAds.Unity.Api;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PowerTests : GameTest
{
    readonly LevelScene s;
    PersistentDataManager pd => PersistentDataManager.Instance;
    public PowerTests() { s = new LevelScene(); EngineHost.Frame(); }

    static string Count(Button b) => b.GetComponentInChildren<Text>().text;
    /// <summary>
    /// Emission colour of the player's skinned mesh; rage and fire breath raise its red channel.
    /// </summary>
    Color Glow => s.player.GetComponentInChildren<SkinnedMeshRenderer>().material.GetColor("_EmissionColor");
    string Score => s.hud.scoreText.text;
    FireBreath F => s.playerCollider.fireBreath;
    /// <summary>
    /// Flame collider centre turned into world axes; used as a world point, it matches the flame
    /// only while the player stands at the origin.
    /// </summary>
    Vector3 Flame => F.transform.rotation * F.GetComponent<BoxCollider>().center;

    [Fact]
    public void RageSmashesOnContactAndLightsTheBody()
    {
        pd.rageCount = 2;
        Assert.Equal(0, Glow.r);
        s.hud.OnRageButtonClick();
        // One click starts 6 s of rage and spends a charge, and the button label shows the
        // remaining count.
        Assert.Equal(6, s.playerCollider.rageTime);
        Assert.Equal(1, pd.rageCount);
        Assert.Equal("1", Count(s.hud.rageButton));
        // A building with 5 hit points that touches the raging player falls within one frame and
        // scores 30.
        BuildingController b = LevelScene.Building(new Vector3(0, 0, 1.4f), 5);
        EngineHost.Frame();
        Assert.False(b.IsAlive());
        Assert.Equal("Score: 30", Score);
        EngineHost.Run(0.5f);
        Assert.True(Glow.r > 1);
    }

    [Fact]
    public void RageStacksSmashesEarlierContactsElseOpensShop()
    {
        BuildingController b = LevelScene.Building(new Vector3(0, 0, 1.4f), 5);
        pd.rageCount = 2;
        EngineHost.Frame();
        // Two clicks stack, 6 plus 5 giving 11 s, and with no charges left the label reads "+".
        s.hud.OnRageButtonClick();
        s.hud.OnRageButtonClick();
        Assert.Equal(11, s.playerCollider.rageTime);
        Assert.Equal("+", Count(s.hud.rageButton));
        // The building was already touching before rage began and still falls on the next frame.
        EngineHost.Frame();
        Assert.False(b.IsAlive());
        // A click with no charges opens the shop on its first tab.
        s.hud.OnRageButtonClick();
        Assert.True(s.shop.IsActive() && s.shop.tabSelector.tabs[0].isOn);
    }

    [Fact]
    public void FireBreathLocksButtonsSmashesAndEndsWithItsState()
    {
        s.player.GetComponent<FirebreathEmission>().firebreathColor = Color.red;
        BuildingController b = LevelScene.Building(Flame, 5);
        pd.firebreathCount = 1;
        s.hud.OnFireBreathButtonClick();
        Assert.True(s.animator.GetCurrentAnimatorStateInfo(0).IsName("FireBreath"));
        // Both power buttons stay disabled while fire is being breathed.
        Assert.False(s.hud.fireBreathButton.interactable || s.hud.rageButton.interactable);
        EngineHost.Run(1);
        Assert.False(b.IsAlive());
        // After 1 s of breathing, 3.5 s of fire-breath time remain.
        Assert.Equal(3.5f, s.playerCollider.firebreathTime, 1);
        Assert.True(Glow.r > 0.9f && Glow.g == 0);
        // Leaving the FireBreath state re-enables the buttons, hides the flame and restores speed
        // 1.
        s.animator.Play("WalkLoop");
        Assert.True(s.hud.fireBreathButton.interactable && s.hud.rageButton.interactable && !F.gameObject.activeSelf);
        Assert.Equal(1f, s.player.GetComponent<PlayerCharacterControl>().m_Speed);
    }

    [Fact]
    public void WithoutFireBreathAVideoGivesOneElseNoVideoShows()
    {
        // With no charges the button offers a video; watching it grants one charge and closes both
        // windows.
        pd.firebreathCount = 0;
        s.hud.OnFireBreathButtonClick();
        Assert.True(s.hud.windowWatchAD.IsActive());
        s.hud.windowWatchAD.OnWatchClick();
        EngineHost.Frame();
        Assert.Equal(1, pd.firebreathCount);
        Assert.Equal("1", Count(s.hud.fireBreathButton));
        Assert.False(s.hud.windowWatchAD.IsActive() || s.hud.windowNoVideo.IsActive());
        // After Appodeal.Reset no video is loaded, so the no-video window opens and the game
        // pauses.
        Appodeal.Reset();
        s.hud.windowWatchAD.OnWatchClick();
        Assert.True(s.hud.windowNoVideo.IsActive());
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void PickupsAddRageFireBreathAndRadiation()
    {
        pd.rageCount = pd.firebreathCount = 0;
        void Take(GameObject prefab)
        {
            GameObject g = Object.Instantiate(prefab);
            g.transform.position = s.player.transform.position;
            EngineHost.Frame();
            Assert.True(g == null);
        }
        Take(s.playerCollider.rageBonusPrefab);
        Assert.Equal(1, pd.rageCount);
        Assert.Equal("1", Count(s.hud.rageButton));
        Assert.Equal("+1 RAGE!", s.hud.windowCollect.infoText.text);
        Take(s.playerCollider.fireBreathBonusPrefab);
        Assert.Equal(1, pd.firebreathCount);
        Assert.Equal("1", Count(s.hud.fireBreathButton));
        Assert.Equal("+1 FIREBREATH!", s.hud.windowCollect.infoText.text);
        Take(s.playerCollider.radiationBonusPrefab);
        Assert.Equal(1, LevelDataClass.radCollected);
        Assert.Equal(1, LevelManager.Instance.stats[(int)LevelTaskType.Radiation]);
        // The radiation task counter reads collected over target.
        Assert.Equal("1/0", s.tasks.counters[0].raizedCounter.text);
    }

    [Fact]
    public void PropsScoreOnContactAndFireBreathKnocksThem()
    {
        Rigidbody Prop(Vector3 p)
        {
            // Props are tagged "Utility" and are worth 5 points each.
            var g = new GameObject("Car", typeof(BoxCollider)) { tag = "Utility" };
            g.transform.position = p;
            g.AddComponent<UtilityController>().scoreValue = 5;
            return g.GetComponent<Rigidbody>();
        }
        Rigidbody near = Prop(new Vector3(0, 0, 0.8f)), far = Prop(Flame);
        s.hud.OnFireBreathButtonClick();
        EngineHost.Frame();
        Assert.Equal("Score: 5", Score);
        // The near prop scores on contact and is not pushed; only the prop inside the flame is
        // knocked upward.
        Assert.True(far.force.y > 0 && near.force == Vector3.zero);
    }
}
