/*
 * Each frame copies the position and Euler rotation from whichever callbacks are set onto this
 * transform; a null callback leaves that value unchanged.
 */
using System;
using UnityEngine;

public class UpdatePositionWithFunc : MonoBehaviour
{
    public Func<Vector3> GetPosition;
    public Func<Vector3> GetRotation;

	void Update () {
        if (GetPosition != null)
        {
            transform.position = GetPosition();
        }
        if (GetRotation != null)
        {
            transform.eulerAngles = GetRotation();
        }
	}
}
