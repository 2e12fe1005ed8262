/*
 * Drives the Spine mask face by playing a skin's disappear animation, waiting for it to end, then
 * playing a new skin's appear animation. _buffer holds the current skin so the next change knows
 * which disappear to play.
 */
using UnityEngine;
using System.Collections;

public class MaskAnimManager : MonoBehaviour
{
    private const string NormalSkin = "normal";
    private const string AngrySkin = "angry";
    private const string SurpriseSkin = "surprise";
    private const string Appear = "_appear";
    private const string Dis = "_disappear";
    /// <summary>
    /// Null until a start method runs; concatenation then yields just the suffix.
    /// </summary>
    private string _buffer;
    private SpineAnimationBehaviour _maskSpine;
	// Use this for initialization
    void Awake()
    {
        _maskSpine = GameObject.FindGameObjectWithTag("GameboardBlood").transform.GetChild(1).GetComponent<SpineAnimationBehaviour>();
    }
	void Start () 
    {
        _maskSpine.Init();
	}

    public void StartArrowMask()
    {
        _maskSpine.setAnim(NormalSkin + Appear, false);
        _buffer = NormalSkin;
    }

    public void StartBombMask()
    {
        _maskSpine.setAnim(SurpriseSkin + Appear, false);
        _buffer = SurpriseSkin;
    }
	/// <summary>
	/// 0 is normal, 1 surprise, 2 angry. Any other id leaves the mask after the disappear animation
	/// with _buffer unchanged.
	/// </summary>
	public IEnumerator ChangeAnimTo(int skinId)
	{	
		_maskSpine.setAnim (_buffer + Dis, false);
		while (!_maskSpine.IsEndOfAnimation ())
			yield return null;
		switch (skinId) 
		{
			case 0:
				_maskSpine.setAnim (NormalSkin + Appear,false);
                _buffer = NormalSkin;
				break;
			case 1:
				_maskSpine.setAnim (SurpriseSkin + Appear,false);
                _buffer = SurpriseSkin;
				break;
			case 2:
				_maskSpine.setAnim (AngrySkin + Appear,false);
            _buffer = AngrySkin;
				break;
			default:
				break;

		}
	}

    /// <summary>
    /// Plays the current skin out and back in.
    /// </summary>
    public IEnumerator ResetAnim()
    {
        _maskSpine.setAnim(_buffer + Dis,false);
		while (!_maskSpine.IsEndOfAnimation ())
			yield return null;
        _maskSpine.setAnim(_buffer + Appear,false);
    }
}
