/*
 * Keeps the attached game object alive when a new scene loads.
 */
using UnityEngine;

public class NoUnload : MonoBehaviour
{
	void Awake()
	{
	    DontDestroyOnLoad(transform.gameObject);	
	}
}
