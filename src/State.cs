/*
 * Base for states run by StateMachine; each hook defaults to doing nothing, so a state overrides
 * only what it uses.
 */
using UnityEngine;
public abstract class State {
    public StateMachine parent;
    public StateLabel label;
    public virtual void Update () {}
    public virtual void FixedUpdate () {}
    public virtual void OnTriggerEnter (Collider other) {}
    public virtual void ExitState () {}
    public virtual void EnterState () {}
    public virtual void Initialize () {}
}
