/*
 * Places two markers on a vertical axis as fractions of the span from the axis to Top.
 */
using UnityEngine;

public class GraphAxis : MonoBehaviour
{
    public Transform Marker;
    public Transform MarkerPlus;
    public TextMesh Text;

    public Transform Top;

    public void SetMarkerPosition(float value) 
    {
        Vector3 pos = Marker.localPosition;
        // Top at y 5, axis at y 1 and value 0.5 give y 2.
        pos.y = (Top.localPosition.y - transform.localPosition.y) * value;
        Marker.localPosition = pos;
    }

    public void SetMarkerPlusPosition(float value)
    {
        Vector3 pos = MarkerPlus.localPosition;
        pos.y = (Top.localPosition.y - transform.localPosition.y) * value;
        MarkerPlus.localPosition = pos;
    }
}
