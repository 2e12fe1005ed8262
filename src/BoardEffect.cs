using UnityEngine;
using System.Collections;

public class BoardEffect : MonoBehaviour {

	private const float LiftTime = 1.0f;

	/// <summary>
	/// Moves the board up by the camera's height, out of view.
	/// </summary>
	public IEnumerator LiftBoard ()
	{
		if (GameOptions.Instance.SoundOn ())
			SoundManager.Instance.PlaySoundFor (SoundData.LiftBoard);
		var start = transform.position;
		var end = start + new Vector3 (0, 2 * Camera.main.orthographicSize, 0);
		float startTime = Time.time;
		while (Time.time - startTime < LiftTime)
		{
			transform.position = Vector3.Lerp (start, end, (Time.time - startTime) / LiftTime);
			yield return null;
		}
		transform.position = end;
	}
}
