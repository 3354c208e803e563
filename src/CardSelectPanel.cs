using UnityEngine;

/// <summary>
/// Empty component.
/// </summary>
public class CardSelectPanel : MonoBehaviour
{
    public CardSelectPanel()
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
