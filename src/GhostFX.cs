using UnityEngine;
using System.Collections;

/// <summary>
/// The ghost of a lost game, hidden until Activate. It stays active so that the Ghost tag can find it.
/// </summary>
public class GhostFX : MonoBehaviour {

	public int GhostIndex;
	[HideInInspector]
	public bool PlayerWin;
	private const float ScareTime = 1.5f;

	public IEnumerator Activate ()
	{
		var sprite = GetComponent<SpriteRenderer> ();
		sprite.enabled = true;
		if (GameOptions.Instance.SoundOn ())
			SoundManager.Instance.PlaySoundFor ((GhostIndex == 0) ? SoundData.Ghost1 : SoundData.Ghost2);

		// Grows while it comes toward the camera.
		var startPosition = transform.position;
		var camera = Camera.main.transform.position;
		float startTime = Time.time;
		while (Time.time - startTime < ScareTime)
		{
			float t = (Time.time - startTime) / ScareTime;
			transform.position = Vector3.Lerp (startPosition, new Vector3 (camera.x, camera.y, camera.z + 1), t);
			transform.localScale = Vector3.one * (1 + 4 * t);
			yield return null;
		}
		sprite.enabled = false;
	}
}
