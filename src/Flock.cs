using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Moves its actors as a flock around its own transform (which the owner's VoxelMovement carries):
/// each actor is drawn to the centre, pushed away from close neighbours and jittered, with its
/// speed capped, and faces the way it flies.
/// </summary>
public class Flock : MonoBehaviour {

	[Header("Actors")]
	public List<Transform> actors;

	[Header("Flocking")]
	public float radius = 2f;
	public float cohesion = 6f;
	public float separation = 8f;
	public float separationDistance = 0.75f;
	public float jitter = 4f;
	public float maxSpeed = 12f;
	public float damping = 2f;

	private List<Vector3> velocities = new List<Vector3>();

	void Update () {
		float dt = Time.deltaTime;
		float sepSq = separationDistance * separationDistance;
		for (int i = 0; i < actors.Count; i++) {
			Transform a = actors[i];
			if (a == null) continue;
			Vector3 pos = a.position;
			Vector3 toCentre = transform.position - pos;
			// Pulled harder the further it strays beyond the flock radius.
			Vector3 accel = toCentre.normalized * cohesion * Mathf.Max(toCentre.magnitude / radius, 0.25f);
			for (int j = 0; j < actors.Count; j++) {
				if (j == i || actors[j] == null) continue;
				Vector3 away = pos - actors[j].position;
				float dSq = away.sqrMagnitude;
				if (dSq < sepSq && dSq > 0.0001f) accel += away.normalized * separation * (1f - dSq / sepSq);
			}
			accel += Random.insideUnitSphere * jitter;

			Vector3 v = velocities[i] + accel * dt;
			v -= v * Mathf.Min(damping * dt, 1f);
			v = Vector3.ClampMagnitude(v, maxSpeed);
			velocities[i] = v;
			a.position = pos + v * dt;
			if (v.sqrMagnitude > 0.01f) a.rotation = Quaternion.LookRotation(v);
		}
	}

	void Awake () {
		for (int i = 0; i < actors.Count; i++) velocities.Add(Vector3.zero);
	}

	public void AddActor (Transform actor) {
		if (actors.Contains(actor)) return;
		actors.Add(actor);
		velocities.Add(Vector3.zero);
	}

	/// <summary>
	/// An actor that never joined (e.g. a wasp killed before it landed) is ignored.
	/// </summary>
	public void RemoveActor (Transform actor) {
		int i = actors.IndexOf(actor);
		if (i < 0) return;
		actors.RemoveAt(i);
		velocities.RemoveAt(i);
	}

	/// <summary>
	/// Scatters the actors around the centre within radiusFactor times the flock radius, at rest;
	/// used after the flock is moved at once.
	/// </summary>
	public void InitializeActorPositions (float radiusFactor) {
		for (int i = 0; i < actors.Count; i++) {
			if (actors[i] == null) continue;
			actors[i].position = transform.position + Random.insideUnitSphere * radius * radiusFactor;
			velocities[i] = Vector3.zero;
		}
	}

	public void DeleteAllActors () {
		for (int i = 0; i < actors.Count; i++) {
			if (actors[i] != null) Destroy(actors[i].gameObject);
		}
		actors.Clear();
		velocities.Clear();
	}
}
