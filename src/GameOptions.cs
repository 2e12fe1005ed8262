/*
 * Holds the sound and scare toggles as a singleton. Each switch flips its flag and shows or hides
 * an Image found under child 3 of this object. The sound switch also stops or replays the main
 * menu theme.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameOptions : MonoBehaviour {

	bool _soundOn=true ;
	bool _scareOn=true;
	public static GameOptions Instance;
	Coroutine _flashGhost;
	Coroutine _moveghost;
	// Use this for initialization
	void Start () 
	{
		// Assigned in Start, so scripts reading Instance earlier find it null.
		Instance = this;
	}
	public void SwitchSound()
	{
		_soundOn = !_soundOn;

		if(!_soundOn)
		{
			SoundManager.Instance.StopSoundOf (SoundData.MainMenuTheme);
			transform.GetChild (3).GetChild (0).GetChild (0).GetComponent<Image> ().enabled = false;
		}
		else
		{
			SoundManager.Instance.PlaySoundFor (SoundData.MainMenuTheme);
			transform.GetChild (3).GetChild (0).GetChild (0).GetComponent<Image> ().enabled = true;
		}
	}
	public void SwitchScare()
	{
		_scareOn = !_scareOn;
		transform.GetChild (3).GetChild(1).GetChild (0).GetComponent<Image> ().enabled = _scareOn;
	}
	public bool ScareOn()
	{
		return _scareOn;
	}
	public bool SoundOn()
	{
		return _soundOn;
	}
	public void CancelOption()
	{
		LinkManager.Instance.ShowOption ();
	}
}
