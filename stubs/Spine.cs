// Stand-in for the Spine animation runtime (Spine, SkeletonAnimation): every animation is a blank placeholder one
// second long; a looping one fires Complete each time round, a one-shot fires End when it ends.
using UnityEngine;

namespace Spine
{
	public delegate void StartEndDelegate(AnimationState state, int trackIndex);

	public delegate void CompleteDelegate(AnimationState state, int trackIndex, int loopCount);

	public delegate void EventDelegate(AnimationState state, int trackIndex, Event e);

	public class Event
	{
		readonly string _name;

		public Event(string name)
		{
			_name = name;
		}

		public override string ToString()
		{
			return _name;
		}
	}

	public class AnimationState
	{
		public event StartEndDelegate Start;
		public event StartEndDelegate End;
		public event CompleteDelegate Complete;
		/// <summary>
		/// This event is never raised here, whereas Spine raises it for events keyed in the
		/// animation.
		/// </summary>
		public event EventDelegate Event;

		internal void OnStart() { Start?.Invoke(this, 0); }
		internal void OnEnd() { End?.Invoke(this, 0); }
		internal void OnComplete(int loopCount) { Complete?.Invoke(this, 0, loopCount); }
	}

	public class Skeleton
	{
		public float r = 1;
		public float g = 1;
		public float b = 1;
		public float a = 1;

		public string Skin { get; private set; }

		public void SetSkin(string skinName)
		{
			Skin = skinName;
		}
	}
}

public class SkeletonAnimation : MonoBehaviour
{
	/// <summary>
	/// Every animation lasts one second here, whatever length its data gives it in Spine.
	/// </summary>
	const float Length = 1;
	public Spine.AnimationState state;
	public Spine.Skeleton skeleton;
	bool _playing;
	bool _loop;
	bool _paused;
	float _time;
	int _loops;
	float _timeScale = 1;
	float _speed = 1;

	public string AnimationName { get; private set; }

	void Awake()
	{
		state = new Spine.AnimationState();
		skeleton = new Spine.Skeleton();
	}

	public void Reset()
	{
		state = new Spine.AnimationState();
	}

	public void SetAnimation(string animationName, bool loop)
	{
		if (_playing)
			state.OnEnd();
		AnimationName = animationName;
		_loop = loop;
		_time = 0;
		_loops = 0;
		_playing = true;
		state.OnStart();
	}

	public void pauseAnim() { _paused = true; }
	public void resumeAnim() { _paused = false; }
	public void setTimeScale(float timeScale) { _timeScale = timeScale; }
	public void setAnimSpeed(float speed) { _speed = speed; }

	void Update()
	{
		if (!_playing || _paused)
			return;
		_time += Time.deltaTime * _timeScale * _speed;
		if (!_loop && _time >= Length)
		{
			_playing = false;
			state.OnEnd();
		}
		for (; _loop && _time >= (_loops + 1) * Length; _loops++)
			state.OnComplete(_loops + 1);
	}
}
