/*
 * Loads Scene_Main as soon as this object wakes.
 */
using UnityEngine;

public class Scene_Loading : MonoBehaviour
{
	void Awake()
	{
		Application.LoadLevel ("Scene_Main");
	}
}
