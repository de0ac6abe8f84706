/*
 * Retreat state entered through Return: whenever movement has halted, it aims the ghast straight
 * up to GHAST_HEIGHT above the spring target. It deactivates the parent after 10 seconds, within
 * 10 units of that height, or while time of day is below 0.65.
 */
using UnityEngine;

public class GhastEnd : State
{
    public GhastAI ai;

    private float timeInState;

    private TimeOfDay timeOfDay;

    public GhastEnd()
    {
        label = StateLabel.End;
    }

    public override void Initialize()
    {
        ai = (GhastAI)parent.monoBehavior;
        timeOfDay = TimeOfDay.instance;
    }

    public override void EnterState()
    {
        timeInState = 0f;
        // The ascend trigger is skipped when the animator is not initialized.
        if(ai.animator.isInitialized)
            ai.animator.SetTrigger("ascend");
    }

    public override void Update()
    {
        timeInState += Time.deltaTime;
        if (ai.voxelMovement.halted == true)
        {
            Vector3 target = ai.springTarget.position;
            target.y = GhastAI.GHAST_HEIGHT;

            ai.voxelMovement.target = target;
        }
        float timeDay = timeOfDay.timeOfDay;
        // For example, 0.3 or 0.6 deactivates at once, while 0.7 waits for the timeout or the
        // altitude.
        bool day = timeDay < 0.65f;
        if (timeInState > 10f || ai.transform.position.y >= GhastAI.GHAST_HEIGHT - 10f || day == true)
        {
            ai.transform.parent.gameObject.SetActive(false);
        }
    }
}
