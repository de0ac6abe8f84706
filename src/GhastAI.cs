/*
 * Flying night enemy run by a state machine with idle, patrol, aggro and end states; EnemyManager
 * calls Deploy at nightfall and Return at daybreak. Each Update refreshes the closest target,
 * clears it while the local player has the Ethereal effect, then ticks the machine. Deploy
 * reactivates the parent GameObject that the manager keeps inactive between nights. TurnBreathOn
 * and TurnBreathOff toggle the breath target, loop fader and particles; TurnBreathOff is a
 * coroutine and hides the target only after 0.5 seconds.
 */
using UnityEngine;
using System.Collections;

public class GhastAI : MonoBehaviour
{
    /// <summary>
    /// Spawn and retreat altitude; GhastEnd deactivates the ghast near this height.
    /// </summary>
    public static float GHAST_HEIGHT = 220f;

    public Animator animator;

    public VoxelMovement voxelMovement;

    public AIVision vision;

    public Transform springTarget;

    public AIAudio aiAudio;

    public SmoothLookAt spineLookAt;

    [Header("Breath Attack")]
    public AudioLoopFader breathLoopFader;
    public GameObject breathAttackTarget;
    public ParticleSystem breathAttackParticles;

    [HideInInspector]
    public Vector3 startPosition;

    [HideInInspector]
    public PotentialTarget currentTarget;

    private StateMachine stateMachine;

    void Awake()
    {
        stateMachine = new StateMachine(this);
        stateMachine.AddState(new GhastIdle());
        stateMachine.AddState(new GhastPatrol());
        stateMachine.AddState(new GhastAggro());
        stateMachine.AddState(new GhastEnd());

        breathAttackTarget.SetActive(false);
    }

    void Update()
    {
        currentTarget = vision.GetClosestActiveTarget();

        if (LocalPlayerRegistry.instance.player.passiveEffects.Ethereal())
        {
            currentTarget = null;
        }

        stateMachine.Update();
    }

    public void Deploy(Vector3 pos)
    {
        startPosition = pos;
        transform.position = startPosition;
        // GhastEnd later uses the spring target's x and z for its ascent.
        springTarget.position = startPosition;
        transform.parent.gameObject.SetActive(true);
        stateMachine.TransitionTo(StateLabel.Idle);
    }

    public void Return()
    {
        stateMachine.TransitionTo(StateLabel.End);
    }

    public void TurnBreathOn()
    {
        breathAttackTarget.SetActive(true);
        breathLoopFader.play = true;
        breathAttackParticles.enableEmission = true;
    }

    public IEnumerator TurnBreathOff()
    {
        breathAttackParticles.enableEmission = false;
        breathLoopFader.play = false;

        yield return new WaitForSeconds(0.5f);

        breathAttackTarget.SetActive(false);
        yield break;
    }
}
