/*
 * Counts the cars, police and chasing police of one spawner; desspawn only deactivates the car.
 */
using UnityEngine;
using System.Collections;

public class spawncar : MonoBehaviour {
	public int currentcars=0;
	public int currentpolice=0;
	public int currentpolicefollow=0;

	public void desspawn(GameObject car){
		car.SetActive(false);
	}
}
