// Stand-ins for NGUI's UIButtonScale (scales its target on hover/press) and UISpriteAnimation (cycles a sprite's
// frames): plain components here, as there is no pointer hover and nothing is drawn.
using UnityEngine;

public class UIButtonScale : MonoBehaviour { }

public class UISpriteAnimation : MonoBehaviour { }
