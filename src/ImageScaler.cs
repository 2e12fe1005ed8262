/*
 * Scales uniformly by camera aspect over 0.625; aspect 0.5 gives 0.8.
 */
using UnityEngine;

public class ImageScaler : MonoBehaviour {

	// Use this for initialization
	void Start () {

		float scale = Camera.main.aspect / 0.625f;
		transform.localScale = new Vector3 (scale, scale, scale);
	}
}
