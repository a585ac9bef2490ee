/*
 * Spawns an optional particle effect here on a Breaked message and destroys it after
 * TimeOfParticle seconds.
 */
using UnityEngine;

public class ParticleBreak : MonoBehaviour
{
	public GameObject ParticleObj;
	public float TimeOfParticle = 10;


	void Start()
	{

	}

	public void Breaked()
	{
		if (ParticleObj != null)
		{
			Destroy(Instantiate(ParticleObj, transform.position, Quaternion.identity), TimeOfParticle);
		}
	}
}
