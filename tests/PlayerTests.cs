/*
 * Drives the player in a fresh level scene through HUD buttons, touch drags, keys, upgrade levels
 * and the autopilot. It steps the engine frame by frame and checks the transform, the control
 * flags, animator states and persistent counters. Most tests run one frame first so the scene's
 * components have started before any input arrives.
 */
using UnityEngine;
using Xunit;

public class PlayerTests : GameTest
{
    readonly LevelScene s;
    /// <summary>
    /// xUnit builds a new instance for each test, so every test gets its own scene.
    /// </summary>
    public PlayerTests() => s = new LevelScene();
    Transform T => s.player.transform;
    PlayerUserControl C => s.control;
    /// <summary>
    /// Distance moved along z in exactly one frame, which the speed assertions compare against
    /// speed divided by 60.
    /// </summary>
    float Step() { float z = T.position.z; EngineHost.Frame(); return T.position.z - z; }
    /// <summary>
    /// Reads the current state of the animator's base layer (layer 0).
    /// </summary>
    static bool In(GameObject g, string state) => g.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName(state);
    /// <summary>
    /// Feeds one moving touch whose horizontal drag is dx.
    /// </summary>
    static void Touch(float dx) => Input.SetTouches(new Touch { phase = TouchPhase.Moved, deltaPosition = new Vector2(dx, 0) });

    [Fact]
    public void HudButtonsSteerAndFadeArrowsOnce()
    {
        EngineHost.Frame();
        s.animator.Play("WalkLoop");
        s.hud.OnLeftButtonDown();
        // Pressing one arrow fades both arrow buttons out.
        Assert.True(C.leftButtonPressed && In(s.hud.leftButton, "ControlButton_Hide") && In(s.hud.rightButton, "ControlButton_Hide"));
        EngineHost.Run(0.5f);
        Assert.True(T.forward.x < -0.3f && T.position.x < 0 && T.position.z > 0);
        s.hud.OnLeftButtonUp();
        // Forcing the left arrow back to Idle and then pressing right checks that the fade happens
        // only once.
        s.hud.leftButton.GetComponent<Animator>().Play("Idle");
        s.hud.OnRightButtonDown();
        Assert.True(C.rightButtonPressed && !C.leftButtonPressed && In(s.hud.leftButton, "Idle"));
        EngineHost.Run(1);
        Assert.True(T.forward.x > 0.3f);
    }

    [Fact]
    public void TouchDragBeyondThresholdOverridesButtons()
    {
        EngineHost.Frame();
        C.leftButtonPressed = true;
        // A drag of 4.7 stays under the threshold, so the held left button keeps steering; a drag
        // of 5 clears it and turns right.
        Touch(4.7f);
        EngineHost.Frame();
        Assert.True(C.leftButtonPressed && T.forward.x < 0);
        Touch(5);
        EngineHost.Run(1);
        Assert.True(!C.leftButtonPressed && T.forward.x > 0.2f);
    }

    [Fact]
    public void KeysWalkRageOncePerPressAndBreatheFire()
    {
        var pd = PersistentDataManager.Instance;
        EngineHost.Frame();
        pd.rageCount = 2;
        pd.firebreathCount = 1;
        s.animator.Play("WalkLoop");
        Input.SetKey(KeyCode.LeftShift, true);
        // Per-frame distances: 0.5/60 while Shift is held, and 10/60 once R starts rage.
        Assert.Equal(0.5f / 60, Step(), 4);
        Input.SetKey(KeyCode.LeftShift, false);
        Input.SetKey(KeyCode.R, true);
        Assert.Equal(10f / 60, Step(), 4);
        Input.SetKey(KeyCode.E, true);
        // Holding E during rage breathes no fire, so the fire-breath count stays 1 while one rage
        // charge is spent.
        EngineHost.Run(0.1f);
        Assert.Equal(1, pd.rageCount);
        Assert.Equal(1, pd.firebreathCount);
        Input.SetKey(KeyCode.R, false);
        // R fires rage once per press; releasing it for a frame and pressing again spends the
        // second charge.
        EngineHost.Frame();
        Input.SetKey(KeyCode.R, true);
        EngineHost.Frame();
        Assert.Equal(0, pd.rageCount);
        // Ending rage lets the held E start fire breath, and the player stands still while it
        // lasts.
        s.playerCollider.rageTime = 0;
        Assert.Equal(0, Step());
        Assert.True(In(s.player, "FireBreath"));
        Assert.Equal(0, pd.firebreathCount);
    }

    [Fact]
    public void MoveOnlyInWalkStatesAtUpgradedSpeedNeverBackwards()
    {
        EngineHost.Frame();
        PersistentDataManager.Instance.godzillaStats.speedLevel = 2;
        foreach (string st in new[] { "WalkLoop", "WalkStart", "UltimateRunLoop", "Attack1" })
        {
            s.animator.Play(st);
            // Names starting with 'A' are attacks and do not move; the walk and run states advance
            // 1.2/60 per frame at speed level 2.
            Assert.Equal(st[0] == 'A' ? 0 : 1.2f / 60, Step(), 4);
        }
        s.animator.Play("WalkLoop");
        // Facing straight back the player does not move but starts turning, so forward gains a
        // sideways part.
        T.rotation = Quaternion.Euler(0, 180, 0);
        Vector3 p = T.position;
        EngineHost.Frame();
        Assert.True(p == T.position && Mathf.Abs(T.forward.x) > 0.05f);
    }

    [Fact]
    public void UpgradesSetStartHealthAndFlameAngle()
    {
        EngineHost.Frame();
        var pd = PersistentDataManager.Instance;
        pd.godzillaStats.hpLevel = 2;
        pd.godzillaStats.firebreathLevel = 1;
        pd.Save();
        // The engine is reset and a new scene built, so the values come from the save: hp level 2
        // gives 160/200 and fire-breath level 1 tilts the flame 25 degrees.
        EngineHost.Reset();
        var n = new LevelScene();
        EngineHost.Frame();
        Assert.Equal("160/200", n.hud.hpText.text);
        Assert.Equal(25, n.playerCollider.fireBreath.transform.localRotation.eulerAngles.x, 2);
    }

    [Fact]
    public void AutopilotTargetsNearFirstAndSteers()
    {
        PlayerAIControl ai = s.Autopilot();
        GameObject far = LevelScene.Building(new Vector3(-6, 0, 6)).gameObject;
        BuildingController near = LevelScene.Building(new Vector3(3, 0, 1));
        new GameObject("Rock", typeof(BoxCollider)).transform.position = new Vector3(0, 0, 5);
        // No target is picked after 0.4 s; by 0.6 s the near list holds only the close building
        // and the far list holds the other building and the rock.
        EngineHost.Run(0.4f);
        Assert.Null(ai.target);
        EngineHost.Run(0.2f);
        Assert.Equal(new[] { near.gameObject }, ai.nearObjects);
        Assert.Equal(2, ai.farObjects.Count);
        Assert.Equal(near.gameObject, ai.target);
        Assert.True(C.rightButtonPressed && !C.leftButtonPressed);
        // Destroying the near building at x 3 moves the target to the far one at x -6, so steering
        // flips from right to left.
        near.HandleUpdate(1);
        EngineHost.Run(0.5f);
        Assert.Equal(far, ai.target);
        Assert.True(C.leftButtonPressed && !C.rightButtonPressed);
    }
}
