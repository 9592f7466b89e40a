/*
 * Keeps only a static car id, shared by every script.
 */
using UnityEngine;
using System.Collections;

public class garage : MonoBehaviour {
	public static int carid;
}
