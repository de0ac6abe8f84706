using UnityEngine;
using Xunit;

/// The player's look and damage, on objects built in the test.
public class PlayerTests : GameTest
{
    [Fact]
    public void TheMouseTurnsTheViewAndInvertLookFlipsThePitch()
    {
        SmoothMouseLook look = null;
        EngineHost.Build(() =>
        {
            new GameObject("InputControl").AddComponent<InputControl>();
            new GameObject("Settings").AddComponent<ArgonSettings>();
            look = new GameObject("FPS Camera").AddComponent<SmoothMouseLook>();
        });
        ArgonSettings.instance.SetSmoothLook(false);
        EngineHost.Step(Program.FrameTime);

        // 100 pixels right and 50 up are 10 and 5 units, at 5.5 degrees a unit (sensitivity 50)
        EngineHost.MoveMouse(100f, 50f);
        EngineHost.Step(Program.FrameTime);
        Assert.Equal(55f, look.inputX, 3);
        Assert.Equal(27.5f, look.inputY, 3);
        Vector3 forward = look.transform.forward;
        Assert.True(forward.x > 0.6f && forward.y > 0.4f);

        ArgonSettings.instance.SetInvertLook(true);
        EngineHost.MoveMouse(0f, 50f);
        EngineHost.Step(Program.FrameTime);
        Assert.Equal(0f, look.inputY, 3);
        Assert.Equal(0f, look.transform.forward.y, 3);
    }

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
        EngineHost.Step(Program.FrameTime);

        target.AddDamage(30f, DamageType.FIRE);
        Assert.Equal(30f, target.TakeAllDamage());
        Assert.Equal(70f, target.hitPoints);
        Assert.Equal(0f, target.TakeAllDamage());
    }
}
