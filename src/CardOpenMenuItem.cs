using UnityEngine;

/// <summary>
/// Empty component.
/// </summary>
public class CardOpenMenuItem : MonoBehaviour
{
    public CardOpenMenuItem()
    {
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
