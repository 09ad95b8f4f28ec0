/*
 * Every 0.02 s, reads the system's live particles into an array sized at Start, lerps each toward
 * targetPos, and writes back as many as were read. The lerp rate grows by 1.5 per second until it
 * reaches 3.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MoveParticlesToPoint : MonoBehaviour {
	public float speed;
	public Vector3 targetPos;
	public ParticleSystem.Particle[] particles;
	public ParticleSystem parSys;
	int count;
	void Start () {
		parSys = GetComponent<ParticleSystem> ();
		particles = new ParticleSystem.Particle[parSys.particleCount];
		count = parSys.particleCount;
		InvokeRepeating ("DoUpdate", 0.02f, 0.02f);
	}
	void DoUpdate () {
		if (speed < 3) {
			speed += Time.deltaTime*1.5f;
		}
		count = parSys.GetParticles (particles);
		for (int i = 0; i < particles.Length; i++){
			particles[i].position = Vector3.Lerp (particles[i].position, targetPos, speed*Time.deltaTime);
		}
		parSys.SetParticles (particles, count);
	}
}
