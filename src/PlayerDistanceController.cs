/*
 * Holds a distance value for the next level and a private cleared flag.
 */
using UnityEngine;

public class PlayerDistanceController : MonoBehaviour
{

    public float DistanceUntilNextLevel = 1000;
    private bool cleared;
	
}
