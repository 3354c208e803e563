/*
 * Tracks which entry of CharList is the current character: Start picks the first active one, and
 * CurrentCharacter returns it, falling back to index 0 when none is active.
 */
using UnityEngine;
using System.Collections.Generic;

public class AvatarController : MonoBehaviour
{

    public List<GameObject> CharList = new List<GameObject>();
    int currIndex = 0;

    public GameObject CurrentCharacter
    {
        get
        {
            return CharList[currIndex];
        }
    }

    void Start()
    {

        for (int i = 0; i < CharList.Count; i++)
        {
            if (CharList[i].activeSelf)
            {
                currIndex = i;
                break;
            }
        }
    }
}
