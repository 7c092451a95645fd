/*
 * Keeps inactive copies of prefabs grouped by type and lends them to owners. InitPool creates
 * count instances per entry and must run before giveMe, which marks an idle item of the requested
 * type active and records its owner; removeByOwner returns all active items of one owner at once.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

/// <summary>
/// Several entries may share one type, and giveMe draws from all of them together.
/// </summary>
[Serializable]
public class PoolItemClass
{
    public GameObject prefab;
    public int type;
    public float timeToLive;
    public int count = 1;
    public List<ObjectPoolItem> items = new List<ObjectPoolItem>();

    public PoolItemClass() {

    }
}
public class ObjectPool : MonoBehaviour {
    
	public PoolItemClass[] items;
    public bool initialized;
    // Use this for initialization
    public void InitPool () {
        
 		foreach (PoolItemClass item in items) 
        {
			for(int i = 0; i < item.count; i++)
            {
                newPoolItem(item);
            }
        }
        initialized = true;
	}

    void newPoolItem(PoolItemClass item)
    {
		// Each instance waits under the pool at its origin, disabled until handed out.
		GameObject myInstance = Instantiate(item.prefab, transform.position, Quaternion.identity);
		ObjectPoolItem poolItem = myInstance.AddComponent<ObjectPoolItem>();
        poolItem.timeToLive = item.timeToLive;
        poolItem.type = item.type;

		// The stored pool lets the item return itself.
		poolItem.thePool = gameObject.GetComponent<ObjectPool>();
		myInstance.transform.parent = transform;
		myInstance.transform.localPosition = new Vector3(0, 0, 0);
        item.items.Add(poolItem);
		myInstance.SetActive(false);
    }

    public void removeByOwner(GameObject owner)
    {
        foreach (PoolItemClass pool in items) 
        {
			foreach (ObjectPoolItem item in pool.items) 
            {
			    // Items still waiting out timeToLive are skipped, because getAway is called with
			    // true.
			    if (item.isActive && item.owner == owner) {
                    item.getAway(true);
                }
			}
		}        
    }

    /// <summary>
    /// randomNum is fed to PerlinNoise, so the same inputs pick the same item: with 4 idle items
    /// and noise 0.6, index is round(0.6*3) = 2.
    /// </summary>
    public ObjectPoolItem giveMe(int type, GameObject owner, float randomNum)
    {
        List<ObjectPoolItem> all = new List<ObjectPoolItem>();
        foreach (PoolItemClass pool in items) 
        {
            if (pool.type == type) {
                foreach (ObjectPoolItem item in pool.items) 
                {
                    if (!item.isActive) {
                        all.Add(item);
                    }
                }
            }
        }
        if (all.Count > 0)
        {
            int index = (int)Mathf.Round(Mathf.PerlinNoise(
                        randomNum,
                        all.Count * 0.5f) * (all.Count - 1));   
            ObjectPoolItem selectedItem = all[index];
            selectedItem.isActive = true;
            selectedItem.owner = owner;
            
            return selectedItem;
        }
        // No idle item of that type; the caller must handle null and activate and place any item
        // it gets.
        return null;
    }
}
