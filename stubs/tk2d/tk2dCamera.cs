// Stand-in for the 2D Toolkit camera: a marker component beside a Camera (callers use its camera property).
using UnityEngine;

public class tk2dCamera : MonoBehaviour {
}
