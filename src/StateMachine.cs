/*
 * Holds states by label for one MonoBehaviour, forwards Update and FixedUpdate to the current
 * state, and switches states by calling ExitState then EnterState.
 */
using UnityEngine;
using System.Collections.Generic;

public class StateMachine {

    public MonoBehaviour monoBehavior;

    Dictionary<StateLabel, State> states;
    State currentState;

    public StateMachine (MonoBehaviour obj) {
        monoBehavior = obj;
        states = new Dictionary<StateLabel, State>();
    }

    public void AddState (State state) {
        states[state.label] = state;
        state.parent = this;
        state.Initialize();
        
        // The first state added is entered right away, after its Initialize, so Update is valid
        // only once a state exists.
        if (currentState == null) {
            currentState = state;
            currentState.EnterState();
        }
    }

    public void Update () {
        currentState.Update();
    }

    public void FixedUpdate () {
        currentState.FixedUpdate();
    }

    public void TransitionTo(StateLabel label) {
        // An unknown label throws from the dictionary; a transition to the current state does
        // nothing.
        if (currentState == states[label]) {
            return;
        }
        currentState.ExitState();
        currentState = states[label];
        currentState.EnterState();
    }

}
