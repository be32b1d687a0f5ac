/*
 * Exposes a ParticleSystem and its main module; Update steps it by Time.unscaledDeltaTime only
 * while IsSimulateActive is set.
 */
using UnityEngine;

/// <summary>
/// パーティクルの制御。IsSimulateActive の間は自前で時間を進める（タイムスケールの影響を受けない）
/// </summary>
public class ParticleController : MonoBehaviour
{
	[SerializeField, Header("パーティクル")]
	private ParticleSystem particle;

	public ParticleSystem Particle {
		get { return particle; }
	}

	public ParticleSystem.MainModule Main {
		get { return particle.main; }
	}

	/// <summary>自前で時間を進めるか</summary>
	public bool IsSimulateActive { get; set; }

	/// <summary>
	/// 止めて消し、自前の時間進行もやめる
	/// </summary>
	public void Reset() {
		particle.Stop();
		// Clear after Stop removes particles already alive, not just further emission.
		particle.Clear();
		IsSimulateActive = false;
	}

	void Update() {
		if (IsSimulateActive) {
			particle.Simulate(Time.unscaledDeltaTime);
		}
	}
}
