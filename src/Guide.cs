using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// The guide's text in the game scene.
/// </summary>
public class Guide : MonoBehaviour {

	public static Guide Instance;
	private Text _text;

	void Awake ()
	{
		Instance = this;
		_text = GetComponent<Text> ();
	}

	public void PermaChangeTo (string text, int size)
	{
		_text.text = text;
		_text.fontSize = size;
	}

	/// <summary>
	/// After delay seconds shows the text for duration seconds, then puts back what was there.
	/// </summary>
	public IEnumerator ChangeTo (string text, int size, float duration, float delay)
	{
		yield return new WaitForSeconds (delay);
		var oldText = _text.text;
		var oldSize = _text.fontSize;
		PermaChangeTo (text, size);
		yield return new WaitForSeconds (duration);
		PermaChangeTo (oldText, oldSize);
	}
}
