using UnityEngine;

/*
	Sucks particles toward a transform position.
*/
public class ParticleVacuum : MonoBehaviour
{
	/// <summary>
	///	Particle system.
	/// </summary>
	public ParticleSystem system;

	/// <summary>
	/// Position to attract particles. 
	/// </summary>
	public Transform attractor;

	/// <summary>
	/// Track all particles in the system.
	/// </summary>
	public ParticleSystem.Particle[] particles;

	/// <summary>
	/// The amount of force to apply to an attracted particle.
	/// </summary>
	public float attraction = 5.0f;

	public float killDistance = 0.2f;

	void Start()
	{
		// GetComponent<>() is expensive, so we only do it once at Start().
		if(system == null)
			system = GetComponent<ParticleSystem>();

		// It's not uncommon to increase max particle count after instantiating a system.
		// GetParticles() expects an appropriately sized array so let's resize now if
		// needed.
		if(particles == null || particles.Length < system.maxParticles )
			particles = new ParticleSystem.Particle[system.maxParticles];

		// This check comes after system has already been used above, so a missing system fails
		// before reaching it.
		if( system == null ) 
			throw new UnityException("ParticleVacuum: missing particle system. ");
	}

	void Update()
	{
		int count = system.GetParticles( particles );

		// particles are relative to the game object transform, so we need to
		// convert the attractor transform from world space to the system's local
		// space.
		Vector3 attr = transform.InverseTransformPoint(attractor.position);

		// old skool
		float tf = Time.deltaTime * attraction;

		Vector3 dir;
		for(int i = 0; i < count; i++)
		{
			// Pull grows with distance, like a spring, and adds to velocity each frame.
			dir = attr - particles[i].position;

			// manipulate velocity directly
			particles[i].velocity += dir * tf;

			// since we're already calculating distance let's just kill
			// the particle instead of waiting for a trigger event.
			if(dir.sqrMagnitude < 0.2f)
				particles[i].lifetime = -1f;
		}

		// apply changes
		system.SetParticles(particles, count);
	}
}
