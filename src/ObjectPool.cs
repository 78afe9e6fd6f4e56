using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A singleton pool of prefab instances, keyed by prefab name. Pooled and spawned objects all
/// survive scene loads.
/// </summary>
public class ObjectPool : MonoBehaviour
{
	/// Object Pool members
	public GameObject[] objectPrefabs;
	public List<GameObject>[] pooledObjects;
	public int[] amountToBuffer;
	public int defaultBufferAmount = 3;
	public GameObject[] DoNotParent;
	
	protected GameObject containerObject;

	/// Singleton accessor
	private static ObjectPool _instance = null;
	protected ObjectPool() { }
	public static ObjectPool GetInstance() {
		return _instance;
	}
	protected void Awake() {
		// Only the first instance survives. Later duplicates destroy their whole GameObject.
		if(_instance != null && _instance != this)
		{
			Destroy(gameObject);
			return;
		}
		
		_instance = this;
	}
	
	/// Object Pool members and accessors
	
	// Use this for initialization
	void Start ()
	{  
		containerObject = new GameObject("ObjectPool");
		DontDestroyOnLoad(containerObject);

	    //Loop through the object prefabs and make a new list for each one.
	    //We do this because the pool can only support prefabs set to it in the editor,
	    //so we can assume the lists of pooled objects are in the same order as object prefabs in the array
	    pooledObjects = new List<GameObject>[objectPrefabs.Length];
		
		int i = 0;	
        foreach(GameObject objectPrefab in objectPrefabs)
        {
            pooledObjects[i] = new List<GameObject>();

            int bufferAmount;
			
            // amountToBuffer is matched to objectPrefabs by index. Prefabs beyond its length use
            // defaultBufferAmount.
            if(i < amountToBuffer.Length)
                bufferAmount = amountToBuffer[i];
            else 
                bufferAmount = defaultBufferAmount;  

            for(int n = 0; n < bufferAmount; n++)
            {
                GameObject newObj = Instantiate(objectPrefab);
				
                // Names are reset to the prefab name so that the name-based lookups in
                // Get/PoolObject match; without this the "(Clone)" suffix would break them.
                newObj.name  = objectPrefab.name;

				DontDestroyOnLoad(newObj);
				
				PoolObject(newObj);
            }
			
			i++;
        }
	}
	
	//Gets an object whose prefab has the name provided
	public GameObject GetObjectForType(string objectType, bool onlyPooled)
	{
		//See if we support this object type
	    for(int i = 0; i < objectPrefabs.Length; i++)
		{
	        GameObject prefab = objectPrefabs[i];
			if(prefab.name == objectType)
			{			
				//If we have one, return it
		        if(pooledObjects[i].Count > 0)
				{
					GameObject pooledObject = pooledObjects[i][0];
					pooledObjects[i].RemoveAt(0);
					// Objects listed in DoNotParent are handed out as-is. They are neither
					// unparented nor reactivated, and stay in whatever state they were pooled in.
					if (ShouldParent(pooledObject))
					{
						pooledObject.transform.parent = null;
						pooledObject.SetActive(true);
					}
			        return pooledObject;
		        }//If not, and we're allowed to return one outside of the pool, do so
		        else if(!onlyPooled)
		        {
			        //It's not in the pool, so let's make it and return that.
			        GameObject newObj = Instantiate(prefab);
			        newObj.name  = prefab.name;
					DontDestroyOnLoad(newObj);
			        return newObj;
				}
				else
				{
					//If we don't, break out of the loop and return null
					break;
				}
            }
	    }
		
		//...otherwise we couldn't find it!
		return null;
	}
	
	public int GetNumObjectsForType(string objectType)
	{
		//See if we support this object type
	    for(int i = 0; i < objectPrefabs.Length; i++)
		{
	        GameObject prefab = objectPrefabs[i];
			if(prefab.name == objectType)
			{			
				// This reports the configured buffer size, not the number currently pooled.
				// Unknown names give 0.
				return i < amountToBuffer.Length ? amountToBuffer[i] : defaultBufferAmount;
			}
		}
		return 0;
	}
	
	//Call this to pool an object when you're done with it.
	public void PoolObject(GameObject obj)
	{	
		if(obj == null)
		{
			return;
		}
		
		for(int i = 0; i < objectPrefabs.Length; i++)
		{
		    // Objects whose name matches no prefab are silently not pooled and stay wherever they
		    // are.
		    if(objectPrefabs[i].name == obj.name)
			{				
				//Add it to the list of pooled objects, and disable it so it won't show up in the game
				if (ShouldParent(obj))
				{
					obj.transform.parent = containerObject.transform;
					obj.SetActive(false);
				}
				pooledObjects[i].Add(obj);
				return;
		    }
		}   
	}
	
	public void DebugPrintPoolSizes()
	{
		Debug.Log("=== Object Pool Count ===");
		for (int i = 0; i < pooledObjects.Length; ++i)
		{
			Debug.Log(objectPrefabs[i].name + ": " + pooledObjects[i].Count);
		}
		Debug.Log("=========================");
	}
	
	public bool IsPooled(string name)
	{
		for(int i = 0; i < objectPrefabs.Length; i++)
		{
		    if(objectPrefabs[i].name == name)
			{				
				return true;
			}
		}
		return false;
	}
	
	private bool ShouldParent(GameObject obj)
	{
		bool shouldParent = true;
		for (int i = 0; i < DoNotParent.Length; ++i)
		{
			if (DoNotParent[i].name == obj.name)
			{
				shouldParent = false;
				break;
			}
		}
		return shouldParent;
	}
	
	public void ReparentObject(GameObject obj)
	{
		obj.transform.parent = containerObject.transform;
	}
}
