/*
 * Each physics step stores this object's rigidbody speed in a static field that other scripts can
 * read.
 */
using UnityEngine;
using System.Collections;

public class Drivetrain : MonoBehaviour {
	public static float wheelTireVelo;

	void FixedUpdate(){
		wheelTireVelo=rigidbody.velocity.magnitude;
	}
}
