using UnityEngine;

public class OneShotParticle : MonoBehaviour
{
    public float m_DecayTime = 0.3f;
    public float m_DurationOveride;
    public bool m_PauseIgnore;

    private void Start() {
        // We assume that the default duration is merely the amount of time until the 
        // first particle is emitted.  Instead, we're going to determine how long
        // it will take the particle system to finish emitting all the particles
        // and then have it go away
        float flDuration = m_DurationOveride;

        // A zero or negative override means "work it out": take the longest duration among the
        // non-looping child systems.
        if ( flDuration <= 0 ) {
            ParticleSystem[] aoParticleSystems = GetComponentsInChildren<ParticleSystem>( true );

            foreach ( ParticleSystem oPS in aoParticleSystems ) {
                if ( oPS.loop == false ) {
                    flDuration = Mathf.Max( flDuration, oPS.duration );
                }
            }
        }

        // If every child loops, the duration stays zero and the object is still destroyed after
        // the decay time alone.
        if ( flDuration >= 0 ) {
            ZDestroy.Destroy( gameObject, flDuration + m_DecayTime, m_PauseIgnore );
        }
    }
}
