/*
 * Raises OnEvent from Unity mouse callbacks on this object's collider, either on press or on
 * release as InvokeInstantly selects. Listeners come from the inspector or setOnTouch.
 */
using UnityEngine;
using UnityEngine.Events;

public class ButtonBehaviour : SpineAnimationBehaviour {
	
	private enum State
	{
		idle=1,
		focus
	};
	
	public enum InvokeType
	{
		TRUE=1,
		FALSE
	};
	public UnityEvent OnEvent;
	private BoxCollider2D boxCollider2D;
	private State state;

	public InvokeType InvokeInstantly=InvokeType.TRUE;
	private bool isTouchable=true;
	/// <summary>
	/// Adds rather than replaces, so repeated calls stack listeners and each fires per touch.
	/// </summary>
	public void setOnTouch(UnityAction onrls ){
		
		this.OnEvent.AddListener(onrls);
	}
	
	private void switchState( State newstate)
	{
		if (state != newstate) // wil switch state
		{
			
			if(newstate==State.idle)
			{
				setAnim("idle", false);
			}
			
			else if(newstate==State.focus)
			{
				
				setAnim("focus", false);
			}
			resetAnimation();
		
			state=newstate;
			
		}
	}


	void OnMouseDown()
	{
		if(isTouchable && this.InvokeInstantly == InvokeType.TRUE)
			OnEvent.Invoke ();
	}
	/// <summary>
	/// OnMouseUp runs even when the pointer left the collider before release.
	/// </summary>
	void OnMouseUp()
	{
		if(isTouchable && this.InvokeInstantly == InvokeType.FALSE)
			OnEvent.Invoke ();
	}
	void Start () {
		state = State.idle;
		boxCollider2D = GetComponent<BoxCollider2D> ();

	}
}
