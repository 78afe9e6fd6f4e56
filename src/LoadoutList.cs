/*
 * Serializable GameObject array that GameLogic assigns as one run's loadout.
 */
using UnityEngine;
using TORVONO;

[System.Serializable]
public class LoadoutList
{
	public GameObject[] Loadout;
}
