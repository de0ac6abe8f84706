// Stand-in for UnityEngine.ParticleSystem (the older emission members the game uses): it keeps its
// particles and moves them along their velocities over game time; it draws nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        public struct Particle
        {
            public Vector3 position;
            public Vector3 velocity;
            public float startLifetime;
            public float remainingLifetime;
            public float lifetime { get { return remainingLifetime; } set { remainingLifetime = value; } }
        }

        public bool enableEmission = true;
        public float emissionRate = 10f;
        public int maxParticles = 1000;
        public float startLifetime = 5f;
        public float startSpeed = 5f;
        List<Particle> particles = new List<Particle>();
        float simulatedTo = -1f, toEmit;

        // Brings the particles up to the present: they age, move, die, and the emission rate adds new ones.
        void Simulate()
        {
            float dt = simulatedTo < 0f ? 0f : Time.time - simulatedTo;
            simulatedTo = Time.time;
            for (int i = particles.Count - 1; i >= 0; i--)
            {
                Particle p = particles[i];
                p.remainingLifetime -= dt;
                p.position += p.velocity * dt;
                if (p.remainingLifetime <= 0f) particles.RemoveAt(i); else particles[i] = p;
            }
            if (!enableEmission || dt <= 0f || !gameObject.activeInHierarchy) return;
            toEmit += emissionRate * dt;
            int n = (int)toEmit;
            toEmit -= n;
            Add(n);
        }

        // New particles start at the system's origin and leave along its forward axis.
        void Add(int count)
        {
            for (int i = 0; i < count && particles.Count < maxParticles; i++)
                particles.Add(new Particle { velocity = Vector3.forward * startSpeed, startLifetime = startLifetime, remainingLifetime = startLifetime });
        }

        public void Emit(int count) { Simulate(); Add(count); }

        public int GetParticles(Particle[] into)
        {
            Simulate();
            int n = System.Math.Min(into.Length, particles.Count);
            particles.CopyTo(0, into, 0, n);
            return n;
        }

        public void SetParticles(Particle[] from, int size)
        {
            Simulate();
            particles.Clear();
            for (int i = 0; i < size && i < maxParticles; i++) if (from[i].remainingLifetime > 0f) particles.Add(from[i]);
        }
    }
}
