/*
 * Its Start coroutine waits one frame and does nothing else.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RankingManager : MonoBehaviour
{
    public GameObject rankPrefabs;

    IEnumerator Start()
    {
        yield return 0;
    }
}
