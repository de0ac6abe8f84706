/*
 * Player movement states for a state machine. Each state caches the FPSMovement behind
 * parent.monoBehavior in Initialize, which must run before any other call, and forwards its
 * per-frame and physics work to it. Entry and exit hooks set up the body for the state, such as
 * drag, friction and jump flags. PlayerDead either spends a NIGHTMARE to revive the player into
 * Falling or runs the death sequence.
 */
using UnityEngine;
using System;

public class PlayerGrounded : State
{
    private FPSMovement p;

    public PlayerGrounded()
    {
        label = StateLabel.Grounded;
    }

    public override void Initialize()
    {
        p = (FPSMovement)parent.monoBehavior;
    }

	public override void EnterState()
	{
	}
	
	public override void ExitState()
	{
		// Zeroing drag and friction on exit means the next state starts undamped unless its
		// EnterState sets them, as PlayerDead does.
		p.body.drag = 0;
		p.collisionGenerator.friction = 0;
	}
	
    public override void Update()
    {
        p.UpdateGrounded();
    }

    public override void FixedUpdate()
    {
        // Grounded and falling share this physics order: levitation first, then horizontal
        // velocity, then gravity.
        p.ApplyLevitation();
        p.Update2dVelocity();
        p.AddGravity();
    }
}

public class PlayerFalling : State
{
    private FPSMovement p;

    public PlayerFalling()
    {
        label = StateLabel.Falling;
    }

    public override void Initialize()
    {
        p = (FPSMovement)parent.monoBehavior;
    }

	public override void EnterState()
	{
        p.body.drag = 0;
        p.collisionGenerator.friction = 0;
        // Cleared on entry so that only jump presses made during this fall count; Update sets it.
        p.pressedJumpWhileFalling = false;
	}

    public override void ExitState()
    {
        p.holdingJump = false;
        p.levitating = false;
        // Fall damage is applied on any exit from falling, whichever state comes next.
        p.ApplyFallDamage();
    }

    public override void Update()
    {
        if (p.input.jumpPress)
            p.pressedJumpWhileFalling = true;

        p.UpdateFalling();
    }

    public override void FixedUpdate()
    {
        p.ApplyLevitation();
        p.Update2dVelocity();
        p.AddGravity();
    }
}

public class PlayerSwimming : State
{
	private FPSMovement p;

	public PlayerSwimming()
	{
		label = StateLabel.Swimming;
	}

	public override void Initialize()
	{
		p = (FPSMovement)parent.monoBehavior;
	}

	public override void EnterState()
	{
		// the vertical velocity we enter the water with is kept as the dive velocity
		p.diveVelocity = p.body.velocity.y;

		p.secondsPerDrownDamage = 2.0f;

		// reset jump buttons
		p.holdingJump = false;
		p.levitating = false;
	}
	
	public override void ExitState()
	{
		// Leaving water clears the underwater time and the drowning flag that PlayerDead reads to
		// pick its death sound.
		p.timeUnderwater = 0;
		p.drowning = false;
	}
	
	public override void Update()
	{
		p.UpdateSwimming();
	}
	
	public override void FixedUpdate()
	{
		p.Update2dVelocity();
		p.FixedUpdateSwimming();
	}
}

public class PlayerFlying : State
{
	private FPSMovement p;
	
	public PlayerFlying()
	{
		label = StateLabel.Flying;
	}

    public override void Initialize()
    {
        p = (FPSMovement)parent.monoBehavior;
    }

	public override void EnterState()
	{
		p.flying = true;
	}
	
	public override void ExitState()
	{
		p.flying = false;
	}
	
	public override void Update()
	{
		p.UpdateFlying();
	}
	
	public override void FixedUpdate()
	{
		p.Update2dVelocity();
		p.FixedUpdateFlying();
	}
}

public class PlayerDead : State
{
	private FPSMovement p;
    private float timeInState = 0;

    public PlayerDead()
    {
        label = StateLabel.Die;
    }
		
	public override void Initialize()
	{
		p = (FPSMovement)parent.monoBehavior;
	}
	
	public override void EnterState()
	{
		p.levitating = false;

        // With at least one NIGHTMARE the death is undone: one is spent, hit points go to 100, and
        // the machine moves straight on to Falling before the player is sent to the ship.
        if (p.player.inventory.GetResourceAmount(Collectables.NIGHTMARE) > 0)
        {
            p.player.inventory.ConsumeResourceIfEnough(Collectables.NIGHTMARE, 1);
            p.player.damageable.hitPoints = 100;
            p.playerAudio.PlayNightmareClip(); 
            p.player.passiveEffects.TraumatizePlayer();

            p.pushVelocity = Vector3.zero;
            parent.TransitionTo(StateLabel.Falling);
            ArgonMain.instance.SetCraftingState(false);
            ArgonMain.instance.TeleportToShip();
            HUDNotifications.instance.AddMessage("I awoke from death, as if from a Nightmare.", true);

            // Checked after spending, so with exactly one NIGHTMARE the revive message is followed
            // by a delayed warning that none remain.
            if (p.player.inventory.GetResourceAmount(Collectables.NIGHTMARE) <= 0)
            {
                HUDNotifications.instance.AddMessageDelayed("I have no more Nightmares!", false, 4);
            }

            return;
        }
        else
        {
		// Without a NIGHTMARE, AI stops targeting the player, the capsule shrinks to 0.5 high, and
		// drag and friction damp the body.
		p.aiTarget.targetActive = false;
		
		// lower the player to the ground
		p.capsule.height = 0.5f;
		p.body.drag = 2;
		p.collisionGenerator.friction = 0.5f;

		// A random recoil kick of 75 to 95 on Y and -100 to 100 on X jolts the mouse look.
		p.smoothMouseLook.recoilY = UnityEngine.Random.Range(75f, 95f);
		p.smoothMouseLook.recoilX = UnityEngine.Random.Range(-100f, 100f);

        if (p.drowning)
        {
            p.playerAudio.PlayDieDrownSound(); 
        }
        else
        {
            p.playerAudio.PlayDieSound();
        }

        SteamAchievements.instance.AddToStat(SteamStatID.NUM_DEATHS, 1);

		ArgonMain.instance.levelFailed = true;
		ArgonMain.instance.SetCraftingState(false);
        }
	}

    public override void FixedUpdate()
    {
        p.AddGravity();
    }
}
