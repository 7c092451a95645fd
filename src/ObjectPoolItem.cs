/*
 * Pooled object that sends itself back to its ObjectPool, either at once or after timeToLive
 * seconds through a coroutine; returning resets position, parent and isActive and disables it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ObjectPoolItem : MonoBehaviour {
    public bool isActive;
    public float timeToLive;
	public int type;
    public ObjectPool thePool;
    public GameObject owner;

    public void getAway (bool rightNow = false) {
		if (rightNow || timeToLive == 0) {
			goToPoolRightNow ();
		} else {
			// During the delay isActive stays true, so giveMe cannot hand the item out again.
			StartCoroutine (goToPool (timeToLive));
		}
	}
    	
	IEnumerator goToPool(float time)
	{
		yield return new WaitForSeconds(time);
        goToPoolRightNow ();
	}

  	void goToPoolRightNow () {
		gameObject.transform.position = thePool.transform.position;
        isActive = false;
		transform.parent = thePool.transform;
		gameObject.SetActive(false);

	}

}
