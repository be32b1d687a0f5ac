/*
 * Pulses the object's scale between its size at enable time and stressScale times that size, and
 * restores the size on disable.
 */
using UnityEngine;

/// <summary>
/// 注目させるための伸縮（有効な間だけ拡縮を繰り返す）
/// </summary>
public class ObjectStress : MonoBehaviour
{
	[SerializeField, Header("拡大率")]
	private float stressScale = 1.1f;
	[SerializeField, Header("1往復の時間")]
	private float stressTime = 1.0f;

	private Vector3 baseScale;
	private float time;

	private void OnEnable()
	{
		baseScale = transform.localScale;
		time = 0.0f;
	}

	private void Update()
	{
		time += Time.deltaTime;
		// |sin(t·π/T)| peaks at t = T/2 and returns to zero at t = T. With the defaults, the scale
		// reaches 1.1× at 0.5 s and is back to 1× at 1 s.
		transform.localScale = baseScale * Mathf.Lerp(1.0f, stressScale, Mathf.Abs(Mathf.Sin(time * Mathf.PI / stressTime)));
	}

	private void OnDisable()
	{
		transform.localScale = baseScale;
	}
}
