using UnityEngine;

/// <summary>
/// The fader beside its Animator: each call sets one of the Animator's bool parameters.
/// </summary>
public class Fading : MonoBehaviour {

	private Animator _animator;

	void Awake ()
	{
		_animator = GetComponent<Animator> ();
	}

	public void StartGame ()
	{
		_animator.SetBool ("Start", true);
	}

	public void ShowFlashback (bool show)
	{
		_animator.SetBool ("Flashback", show);
	}

	public void BlockFadeMenu (string name, bool block)
	{
		_animator.SetBool (name, block);
	}
}
