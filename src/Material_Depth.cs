/*
 * Adds DEPTH to the render queue of each material on this object's Renderer at Awake; RENDER_QUEUE
 * ends holding the last material's queue.
 */
using UnityEngine;

public class Material_Depth : MonoBehaviour {
	[SerializeField]int DEPTH;
	[SerializeField]int RENDER_QUEUE;

	void Awake(){
		for( int i = 0 , max = this.gameObject.GetComponent<Renderer>().materials.Length ;i< max ; i++){
			this.gameObject.GetComponent<Renderer>().materials[i].renderQueue += DEPTH;
			RENDER_QUEUE = this.gameObject.GetComponent<Renderer>().materials[i].renderQueue;
		}
	}

}
