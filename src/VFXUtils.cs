/*
 * Restarts a particle effect by toggling its object off and on, then playing.
 */
using UnityEngine;

public class VFXUtils
{
	public static void PlayFVX(GameObject vfx)
	{
		vfx.SetActive(false);
		vfx.SetActive(true);
		vfx.GetComponent<ParticleSystem>().Play();
	}
}
