/*
 * Shifts every live particle of the attached particle system by an offset, copying the particles
 * out, moving each position and writing them back.
 */
using UnityEngine;

public class ParticleMover : MonoBehaviour {
	private ParticleSystem ps;

	// Use this for initialization
	void Start () {
		ps = GetComponent<ParticleSystem> ();
	}

	/// <summary>
	/// Needs Start to have run first, since that is where ps is set.
	/// </summary>
	public void MoveParticles( Vector3 direction ) 
	{
		
		ParticleSystem.Particle[] l_particles = new ParticleSystem.Particle[ ps.particleCount ];
		// GetParticles returns the number copied, which bounds both the loop and the write-back.
		int l_numberOfAliveParticles = ps.GetParticles( l_particles );
		
		for ( int l_particleIndex = 0; l_particleIndex < l_numberOfAliveParticles; ++l_particleIndex )
		{
			l_particles[ l_particleIndex ] .position = l_particles[ l_particleIndex ].position + direction;
		}
		
		ps.SetParticles( l_particles, l_numberOfAliveParticles );
	}
}
