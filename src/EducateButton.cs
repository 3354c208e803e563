/*
 * A component with an empty constructor and no members.
 */
using UnityEngine;
using Common;

public class EducateButton : MonoBehaviour
{
    public EducateButton()
    {

    }
}
