// Stand-in for the Moments GIF recorder (Moments.Recorder): captures the camera's blank picture (its background
// colour) 15 times a second, keeps the last 3 seconds and encodes them as an animated GIF with Sdcb.SimdCodecs.Gif.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Sdcb.SimdCodecs.Gif;
using UnityEngine;

namespace Moments
{
	public class Recorder : MonoBehaviour
	{
		const int FramePerSecond = 15;
		const float BufferSeconds = 3;
		const int Width = 18;
		const int Height = 32;
		readonly Queue<byte[]> _frames = new Queue<byte[]>();
		bool _recording;
		float _nextCapture;
		int _workerId;

		public Action OnPreProcessingDone;
		public Action<int, string> OnFileSaved;

		public void Record()
		{
			_recording = true;
			_nextCapture = Time.time;
		}

		public void Pause()
		{
			_recording = false;
		}

		public void Save()
		{
			_recording = false;
			OnPreProcessingDone?.Invoke();
		}

		public void ContinueToSaveGif()
		{
			var frames = _frames.Select(f => new GifAnimationFrame(f, TimeSpan.FromSeconds(1.0 / FramePerSecond))).ToList();
			var path = Path.Combine(Application.persistentDataPath, DateTime.Now.ToString("yyyyMMddHHmmssffff") + ".gif");
			File.WriteAllBytes(path, GifEncoder.EncodeAnimation(frames, Width, Height, 4, new GifEncodeOptions { LoopCount = 0 }));
			// Writes and reports the file at once on the calling thread, unlike Moments, which
			// encodes on a worker thread and calls back later.
			OnFileSaved?.Invoke(++_workerId, path);
		}

		void Update()
		{
			for (; _recording && Time.time >= _nextCapture; _nextCapture += 1f / FramePerSecond)
			{
				// Frames hold only the background colour, not the rendered picture Moments
				// captures.
				var colour = GetComponent<Camera>().backgroundColor;
				var pixel = new[] { colour.r, colour.g, colour.b, colour.a }.Select(c => (byte)(c * 255)).ToArray();
				_frames.Enqueue(Enumerable.Range(0, Width * Height).SelectMany(_ => pixel).ToArray());
				if (_frames.Count > FramePerSecond * BufferSeconds)
					_frames.Dequeue();
			}
		}
	}
}
