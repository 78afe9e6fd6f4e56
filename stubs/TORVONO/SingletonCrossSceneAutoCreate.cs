// Stand-in for the TORVONO plug-in's SingletonCrossSceneAutoCreate<T>: a component singleton that
// is made on first use (a new GameObject with T on it) and kept across scene loads.
using UnityEngine;

namespace TORVONO
{
	public class SingletonCrossSceneAutoCreate<T> : MonoBehaviour where T : MonoBehaviour
	{
		private static T _instance;

		public static T Instance
		{
			get
			{
				// A destroyed instance compares equal to null, so it is made again.
				if (_instance == null)
				{
					_instance = FindObjectOfType<T>();
				}
				if (_instance == null)
				{
					GameObject go = new GameObject(typeof(T).Name);
					DontDestroyOnLoad(go);
					_instance = go.AddComponent<T>();
				}
				return _instance;
			}
		}
	}
}
