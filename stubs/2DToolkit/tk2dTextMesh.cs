// Stand-in for 2D Toolkit's tk2dTextMesh: a component holding its text.
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour
{
	public string text = "";
}
