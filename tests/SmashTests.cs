/*
 * Checks melee smashing. Walking into a building sets the attack parameters, and the hit destroys
 * the building, scores it and scatters radiation pickups. Destroyed buildings drop rage or
 * fire-breath bonuses by the level's probabilities.
 */
using UnityEngine;
using Xunit;

public class SmashTests : GameTest
{
    [Fact]
    public void WalkingIntoABuildingAttacksAndTheHitBringsItDown()
    {
        var s = new LevelScene();
        BuildingController b = LevelScene.Building(new Vector3(0, 1, 2));
        EngineHost.Frame();
        s.animator.Play("WalkLoop");
        // Moving within reach while walking starts an attack, and an ordinary building gets attack
        // type 3 or 4.
        s.player.transform.position = new Vector3(0, 0, 0.6f);
        EngineHost.Frame();
        Assert.True(s.animator.GetBool("IsAttacking"));
        Assert.InRange(s.animator.GetInteger("AttackType"), 3, 4);
        s.animator.Play("Attack3");
        EngineHost.Run(0.5f);
        Assert.False(b.IsAlive());
        Assert.Equal(1, LevelManager.Instance.stats[(int)LevelTaskType.Buildings]);
        Assert.Equal("Score: 30", s.hud.scoreText.text);
        // A destroyed building disables its collider and pushes its pieces upward.
        Assert.False(b.GetComponent<Collider>().enabled);
        Assert.All(b.GetComponentsInChildren<Rigidbody>(), r => Assert.True(r.force.y > 0));
        var rad = Object.FindObjectsOfType<RadiationBonusCollector>();
        Assert.InRange(rad.Length, 2, 4);
        // Moving the player away keeps it from collecting the dropped radiation.
        s.player.transform.position = new Vector3(0, 0, -9);
        Vector3[] Spots() => System.Array.ConvertAll(rad, x => x.transform.position);
        EngineHost.Run(1.5f);
        Vector3[] spots = Spots();
        // Positions that stay unchanged over 0.2 s show the pickups have settled: within 2.5 of
        // the point 1.5 above the building's base, and at height 1.5.
        EngineHost.Run(0.2f);
        Assert.Equal(spots, Spots());
        Assert.All(spots, p => Assert.InRange((p - new Vector3(0, 1.5f, 2)).magnitude, 0.01f, 2.5f));
        Assert.All(spots, p => Assert.Equal(1.5f, p.y, 3));
    }

    [Fact]
    public void TallBuildingsGetAttack1Or2AndLeavingTheLastStops()
    {
        var s = new LevelScene();
        // A building with 3 hit points gets attack type 1 or 2, and one hit leaves it with 2.
        BuildingController t = LevelScene.Building(new Vector3(0, 0, 1.4f), 3);
        EngineHost.Frame();
        Assert.True(s.animator.GetBool("IsAttacking"));
        Assert.InRange(s.animator.GetInteger("AttackType"), 1, 2);
        s.animator.Play("Attack1");
        EngineHost.Run(0.3f);
        Assert.Equal(2, t.hitPoints);
        // Adding an ordinary building within reach switches the attack type to 3 or 4.
        LevelScene.Building(new Vector3(1.4f, 0, 0));
        EngineHost.Frame();
        Assert.InRange(s.animator.GetInteger("AttackType"), 3, 4);
        foreach (float z in new[] { 0, -0.3f })
        {
            // At z 0 the player still reaches a building; at -0.3 it reaches none and stops
            // attacking.
            s.player.transform.position = new Vector3(-0.3f, 0, z);
            EngineHost.Frame();
            Assert.Equal(z == 0, s.animator.GetBool("IsAttacking"));
        }
    }

    [Fact]
    public void BonusesDropByTheirProbabilities()
    {
        new LevelScene();
        LevelManager lm = LevelManager.Instance;
        BuildingController a = LevelScene.Building(new Vector3(9, 0, 0)), b = LevelScene.Building(new Vector3(-9, 0, 0));
        EngineHost.Frame();
        (lm.rageBonusSpawnProbability, lm.firebreathBonusSpawnProbability) = (1, 0);
        a.HandleUpdate(1);
        (lm.rageBonusSpawnProbability, lm.firebreathBonusSpawnProbability) = (0, 1);
        b.HandleUpdate(1);
        Assert.Single(Object.FindObjectsOfType<RageBonusCollector>());
        Assert.Single(Object.FindObjectsOfType<FirebreathBonusCollector>());
    }
}
