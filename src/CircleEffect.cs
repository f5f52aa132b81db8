using UnityEngine;

/// <summary>
/// Ground marker where the player tapped a move. It stays until its pool is cleared
/// (SkillEffectManager.StopEffect) when the unit arrives, attacks or gets a new order.
/// </summary>
public class CircleEffect : MonoBehaviour
{
	/// <summary>
	/// Puts the marker at targetPos and restarts its particles, if it has any.
	/// </summary>
	public void PlayEffect(Vector3 targetPos)
	{
		transform.position = targetPos;

		ParticleSystem particle = GetComponent<ParticleSystem>();
		if (particle != null)
		{
			particle.Stop();
			particle.Play(true);
		}
	}
}
