/*
 * Relays two parameterless calls: one fires the triggerProjectile UnityEvent, the other asks
 * AIAudio for a footstep.
 */
using UnityEngine;
using UnityEngine.Events;
public class AIEvents : MonoBehaviour
{
	public AIAudio aiAudio;

	public UnityEvent triggerProjectile;

	private void TriggerProjectile()
	{
		triggerProjectile.Invoke();
	}

	private void PlayFootstep()
	{
		aiAudio.PlayFootstep();
	}
}
