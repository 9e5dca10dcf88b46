/*
 * Drives the in-level HUD through frames: the countdown and its hurry state, the switch to the
 * army phase and its win, how many enemies a mode and time of day bring, the task counters and
 * stars, day and night lighting, and the cheat-only FPS counter. Crash reports hits to
 * LevelManager as gameplay would, and EnemyTests' helpers seed the save and add spawn points.
 * Reset at the top of a loop clears the scene objects while RenderSettings carry over, which the
 * last asserts of the lighting test rely on.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static UnityEngine.EngineHost;

public class LevelHudTests : GameTest
{
    /// <summary>
    /// Sends n crashes of one task type through LevelManager, the same call the game makes.
    /// </summary>
    static void Crash(LevelTaskType t, int n = 1)
    {
        for (int i = 0; i < n; i++) LevelManager.Instance.OnCrashed(t);
    }

    [Fact]
    public void TimerHurriesThenArmyArrivesAndItsDefeatWins()
    {
        // EnemyTests.Save receives save-state JSON before the scene is built, so the scene starts
        // with that state.
        EnemyTests.Save(saveDir, EnemyTests.TimerUp);
        var s = new LevelScene();
        LevelManager.Instance.levels[0].levelTime = 15;
        s.timer.hurryColor = Color.red;
        EnemyTests.Point(s, new Vector3(50, 0, 0));
        EnemyTests.Point(s, new Vector3(60, 0, 0));
        Frame(0.25f);
        var t = s.timer.GetComponent<Text>();
        Assert.Equal("00:25", t.text);
        // After 3.5 more seconds the clock has not yet hurried; one more second shows 00:21 in
        // red, plays Timer_Blink and ticks once.
        Run(3.5f, 0.25f);
        Assert.NotEqual(Color.red, t.color);
        Run(1, 0.25f);
        Assert.Equal("00:21", t.text);
        Assert.Equal(Color.red, t.color);
        Assert.True(s.timer.GetComponentInParent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Timer_Blink"));
        Assert.Equal(1, GameObject.Find("Sound2_ClockTick").GetComponent<AudioSource>().oneShotCount);
        // Once time runs out the timer text turns into an enemy counter over the two spawn points,
        // and the task counters hide.
        Run(21, 0.25f);
        Assert.Equal("0 / 2", t.text);
        Assert.Equal("WARNING! ARMY ARRIVES!", s.hud.windowInfo.infoText.text);
        Assert.Equal("Crash 2 enemies!", s.tasks.tasksText.text);
        Assert.All(s.tasks.counters, c => Assert.False(c.gameObject.activeSelf));
        Crash(LevelTaskType.Enemies);
        Run(1, 0.25f);
        Assert.Equal("1 / 2", t.text);
        // One of two enemies crashed is not yet a win; the second opens the win window with its
        // win frame.
        Assert.False(s.win.IsActive());
        Crash(LevelTaskType.Enemies);
        Run(1, 0.25f);
        Assert.True(s.win.IsActive() && s.win.frameWin.activeSelf);
    }

    [Fact]
    public void CalculateEnemiesByModeAndDayTime()
    {
        Managers();
        var lm = LevelManager.Instance;
        // Each of the five points is switched off for one flag: point 1 for normal, 2 for day, 3
        // for night, 4 for hard1. The counts asserted below are what CalculateEnemies leaves with
        // enemiesSubtract at 1.
        lm.enemiesSubtract = 1;
        var root = new GameObject("EnemySpawnPoints").transform;
        for (int i = 0; i < 5; i++)
        {
            var p = LevelScene.Add<EnemySpawnPoint>("P", root);
            p.activeNormal = i != 1; p.activeDay = i != 2; p.activeNight = i != 3; p.activeHM1 = i != 4;
        }
        // Sets mode and level, recalculates, and reads the global count that CalculateEnemies
        // writes.
        int Count(LevelModeEnum m, int level)
        {
            LevelDataClass.levelMode = m;
            lm.currentLevel = level;
            lm.CalculateEnemies();
            return LevelDataClass.enemiesCount;
        }
        Assert.Equal(2, Count(LevelModeEnum.normal, 0));
        Assert.Equal(2, Count(LevelModeEnum.hard1, 0));
        Assert.Equal(3, Count(LevelModeEnum.hard2, 1));
    }

    [Fact]
    public void TaskHudCountersStarsAndNextTask()
    {
        // A save where level 0 already has its third star, so the cars counter shows its star from
        // the start.
        EnemyTests.Save(saveDir, "{\"levelData\":[{\"starsEarned\":[false,false,true]}]}");
        var s = new LevelScene();
        var next = Make<UITextTaskTrigger>();
        next.levelTaskUI = s.tasks;
        Frame();
        var c = s.tasks.counters;
        // Of the four counters only buildings and cars are shown on level 0.
        Assert.Equal(new[] { false, true, true, false }, c.Select(x => x.gameObject.activeSelf));
        Assert.True(!c[1].imgStar.activeSelf && c[2].imgStar.activeSelf);
        Assert.Equal("0/10", c[1].raizedCounter.text);
        Assert.Equal("Crash 10 Buildings", s.tasks.tasksText.text);
        // Two triggers advance the task text from buildings to cars.
        next.OnTriggerOn();
        next.OnTriggerOn();
        Assert.Equal("Crash 5 Cars", s.tasks.tasksText.text);
        // Finishing both counters turns the buildings count green, lights its star, and shows the
        // message for the enemy assault.
        Crash(LevelTaskType.Buildings, 10);
        Crash(LevelTaskType.Cars, 5);
        Assert.Equal("10/10", c[1].raizedCounter.text);
        Assert.Equal(Color.green, c[1].raizedCounter.color);
        Assert.True(c[1].imgStar.activeSelf);
        Assert.Equal("Well Done!\nGet ready for enemy assault", s.hud.windowInfo.infoText.text);
    }

    [Fact]
    public void DayAndNightSetLightFogCameraAndLamps()
    {
        // Level 0 is lit as day and level 1 as night.
        foreach (int l in new[] { 0, 1 })
        {
            Reset();
            new LevelScene(l);
            var lc = Make<LevelController>();
            lc.dayLightColor = Color.yellow; lc.nightLightColor = Color.green;
            lc.nightFogColor = Color.white; lc.nightAmbientColor = Color.red;
            var b = LevelScene.Building(Vector3.zero);
            var r = b.buildingParts[0].buildingMesh.GetComponent<Renderer>();
            var m = r.sharedMaterials[0];
            // The shared material starts at emission 1; the asserts show the controller writes the
            // level's value into the renderer's own material copy, leaving the shared one at 1.
            m.SetFloat("_EmissionStrength", 1);
            Frame();
            var light = Object.FindObjectOfType<Light>();
            Assert.Equal(l == 0 ? 1 : 0.5f, light.intensity);
            Assert.Equal(l == 0 ? Color.yellow : Color.green, light.color);
            Assert.Equal(RenderSettings.fogColor, Camera.main.backgroundColor);
            Assert.Equal(l, r.materials[0].GetFloat("_EmissionStrength"));
            Assert.Equal(1, m.GetFloat("_EmissionStrength"));
            Assert.Equal(l == 1, b.lights.activeSelf);
        }
        // Fog and ambient colours stay from the night level after the loop.
        Assert.Equal(Color.white, RenderSettings.fogColor);
        Assert.Equal(Color.red, RenderSettings.ambientLight);
    }

    [Fact]
    public void FpsCounterShowsInALevelOnlyInCheatMode()
    {
        foreach (bool cheat in new[] { false, true })
        {
            Reset();
            var s = new LevelScene();
            // cheatMode is set before the first frame, which is when the counter decides whether
            // to show.
            PritaLor.GameManager.gm.cheatMode = cheat;
            Frame();
            Assert.Equal(cheat, s.hud.fpsCounter.activeSelf);
        }
    }
}
