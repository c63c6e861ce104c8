/*
 * Destroys its own game object lifeTime seconds after the object starts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DecalDestroyer : MonoBehaviour
{
	public float lifeTime = 5f;

	IEnumerator Start()
	{
		yield return new WaitForSeconds(lifeTime);

		Destroy(gameObject);
	}
}
