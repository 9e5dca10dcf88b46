using UnityEngine;
using Xunit;

public class SmashTests : GameTest
{
    [Fact]
    public void WalkingIntoABuildingAttacksAndTheHitBringsItDown()
    {
        var s = new LevelScene();
        BuildingController b = LevelScene.Building(new Vector3(0, 0, 2));
        EngineHost.Frame();
        s.animator.Play("WalkLoop");
        s.player.transform.position = new Vector3(0, 0, 0.6f);
        EngineHost.Frame();
        Assert.True(s.animator.GetBool("IsAttacking"));
        Assert.InRange(s.animator.GetInteger("AttackType"), 3, 4);
        s.animator.Play("Attack3");
        EngineHost.Run(0.5f);
        Assert.False(b.IsAlive());
        Assert.Equal(1, LevelManager.Instance.stats[(int)LevelTaskType.Buildings]);
        Assert.Equal("Score: 30", s.hud.scoreText.text);
        Assert.False(b.GetComponent<Collider>().enabled);
        Assert.All(b.GetComponentsInChildren<Rigidbody>(), r => Assert.True(r.force.y > 0));
        Assert.InRange(Object.FindObjectsOfType<RadiationBonusCollector>().Length, 2, 4);
    }
}
