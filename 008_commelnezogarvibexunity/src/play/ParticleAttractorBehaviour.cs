/*
 * Pulls the live particles of the attached ParticleSystem toward Target every frame, replacing
 * their own motion. Start creates a particle buffer that is reused on every frame. Update reads
 * the particles, moves each one according to AttractType and writes them back. When no particles
 * are left, Update disables the component and raises OnCompleted. Nothing happens while Target is
 * null.
 */
using System;
using com.melnezo.garvibex.core.share;
using UnityEngine;

namespace com.melnezo.garvibex.unity.play
{
    [RequireComponent(typeof(ParticleSystem))]
    public class ParticleAttractorBehaviour : MonoBehaviour
    {

        public Transform Target;
        /// <summary>
        /// Linear and Sphere move particles toward the target by a fraction of the distance. Move
        /// steps them toward it by a distance each frame. Self makes each particle follow the next
        /// one in the buffer.
        /// </summary>
        public EAttractType AttractType = EAttractType.Linear;
        /// <summary>
        /// Raised on the first frame that finds no live particle. The component then disables
        /// itself, so this fires once per enable.
        /// </summary>
        public System.Action OnCompleted;

        private ParticleSystem _particleSystem;
        private ParticleSystem.Particle[] _particles;
        private Transform _particleTransform;
        private int _numParticlesAlive;

        public enum EAttractType
        {
            Linear,
            Sphere,
            Self,
            Move
        }

        void Start()
        {
            try
            {
                _particleSystem = GetComponent<ParticleSystem>();
                _particleTransform = _particleSystem.transform;

                // The buffer is sized to the system's maximum particle count, so GetParticles
                // always has room.
                _particles = new ParticleSystem.Particle[_particleSystem.main.maxParticles];

                if (!GetComponent<Transform>())
                {
                    GetComponent<Transform>();
                }
            }
            catch (Exception exception)
            {
                ExceptionManager.ProcessException(exception);
            }
        }

        void Update()
        {
            try
            {
                if (Target == null)
                {
                    return;
                }

                Vector3 particlePosition = Target.position;

                // In local simulation space, particle positions are relative to the system, so the
                // target is shifted by the system's position. Rotation and scale are not applied.
                if (_particleSystem.main.simulationSpace != ParticleSystemSimulationSpace.World)
                    particlePosition -= _particleTransform.position;

                _numParticlesAlive = _particleSystem.GetParticles(_particles);

                // If the component is enabled before any particle exists, it completes on that
                // first frame.
                if (_numParticlesAlive <= 0)
                {
                    enabled = false;
                    if (OnCompleted != null)
                    {
                        OnCompleted();
                    }
                    return;
                }

                for (int i = 0; i < _numParticlesAlive; i++)
                {
                    ParticleSystem.Particle p = _particles[i];

                    // Zeroing the velocity leaves the position changes below as the only movement.
                    _particles[i].velocity = Vector3.zero;

                    // The weight grows as the particle ages. With startLifetime 3, a remaining
                    // lifetime of 2 gives 1 - 3/3 = 0, and 0.5 gives 0.5, which becomes 0.25 after
                    // squaring. The first second of life always gives 0, a lifetime of 1 second or
                    // less never moves, and the weight never reaches 1.
                    float t = 1f - (p.remainingLifetime + 1f) / p.startLifetime;
                    t = t < 0 ? 0 : t * t;

                    if (t < 0) t = 0;

                    if (AttractType == EAttractType.Sphere)
                    {
                        // The weight is applied again each frame from the particle's new position,
                        // so particles close in faster than the weight alone suggests.
                        _particles[i].position = Vector3.Slerp(p.position, particlePosition, t);
                    }
                    else if (AttractType == EAttractType.Move)
                    {
                        // Here t is a maximum distance per frame, not a fraction.
                        _particles[i].position = Vector3.MoveTowards(p.position, particlePosition, t);
                    }
                    else if (AttractType == EAttractType.Self && i < _numParticlesAlive - 1)
                    {
                        _particles[i].position = Vector3.Slerp(p.position, _particles[i + 1].position, t);
                    }
                    else
                    {
                        _particles[i].position = Vector3.Lerp(p.position, particlePosition, t);
                    }
                }

                _particleSystem.SetParticles(_particles, _numParticlesAlive);
            }
            catch (Exception exception)
            {
                ExceptionManager.ProcessException(exception);
            }
        }
    }
}
