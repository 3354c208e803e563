using UnityEngine;

/// <summary>
/// Keeps its battle card through a shuffle.
/// </summary>
public class KeepButton : MonoBehaviour
{
}
