using UnityEngine;
using System.Collections;

/// <summary>
/// Glow of the blood board, also added to tutorial tiles to make them flash.
/// </summary>
public class BoardBloodEffect : MonoBehaviour {

	public Material DefaultSprite;
	public Material SpriteShadow;

	/// <summary>
	/// Pulses white-red-white, speed times a second, for duration seconds, then ends white on the
	/// default material.
	/// </summary>
	public IEnumerator BloodGlow (float duration, float speed)
	{
		var sprite = GetComponent<SpriteRenderer> ();
		sprite.material = SpriteShadow;
		float startTime = Time.time;
		while (Time.time - startTime < duration)
		{
			sprite.color = Color.Lerp (Color.white, Color.red, Mathf.PingPong ((Time.time - startTime) * speed, 1));
			yield return null;
		}
		sprite.material = DefaultSprite;
		sprite.color = Color.white;
	}
}
