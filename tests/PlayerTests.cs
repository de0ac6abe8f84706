/*
 * Checks that damage added to a Damageable built in the scene comes off its hit points exactly
 * once, with autoTakeDamage both on and off.
 */
using UnityEngine;
using Xunit;

/// Damage taken, on objects built in the test.
public class PlayerTests : GameTest
{
    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void AnOwnerThatTakesTheDamageLosesEachHitOnce(bool autoTakeDamage)
    {
        Damageable target = null;
        EngineHost.Build(() =>
        {
            new GameObject("save").AddComponent<SaveLoad>();
            target = new GameObject("enemy").AddComponent<Damageable>();
            target.maxHitPoints = target.hitPoints = 100f;
            target.autoTakeDamage = autoTakeDamage;
        });
        // Advances one frame after building, before any damage is added.
        EngineHost.Step(Program.FrameTime);

        target.AddDamage(30f, DamageType.FIRE);
        Assert.Equal(30f, target.TakeAllDamage());
        Assert.Equal(70f, target.hitPoints);
        // A second take returns 0, so 30 damage against 100 hit points leaves 70 and is never
        // counted twice.
        Assert.Equal(0f, target.TakeAllDamage());
    }
}
