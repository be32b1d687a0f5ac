// Stand-in for 2D Toolkit's tk2dCamera: holds the native resolution; the Camera beside it does the rest.
using UnityEngine;

public class tk2dCamera : MonoBehaviour
{
	public int nativeResolutionWidth = 960;
	public int nativeResolutionHeight = 640;
}
