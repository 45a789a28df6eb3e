// Stand-in for NGUI's UIAnchor: a component type only; it moves nothing.
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
}
