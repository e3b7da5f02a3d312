// Stand-in for Unity 4's audio and legacy animation: sources and animation states keep their state in time on the
// frame clock (a clip plays for its length unless it loops; a blank clip lasts 1 s, a blank animation clip 1 s). No sound is made.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		internal float clipLength = 1f;
		// the clip's mono samples at 44.1 kHz; a blank clip has none (silence)
		internal float[] samples = new float[0];

		internal AudioClip() { }

		public float length { get { return clipLength; } }
	}

	public enum FFTWindow { }

	public class AudioListener : Behaviour
	{
		public static bool pause;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public bool mute;
		public bool playOnAwake = true;
		public float volume = 1f;
		public float dopplerLevel = 1f;

		private bool playing;
		private float delay;
		private double position; // the play position, kept without float drift so a loop ends on its frame as Unity's sample clock does

		public bool isPlaying { get { return playing && delay <= 0f; } }
		public float time { get { return (float)position; } set { position = value; } }

		public void Play() { PlayDelayed(0f); }
		public void PlayDelayed(float seconds) { playing = clip != null; delay = seconds; position = 0f; }
		public void Stop() { playing = false; position = 0f; }

		internal override void awake() { if (playOnAwake && enabled) Play(); }

		internal override void step(float dt)
		{
			if (!playing || AudioListener.pause) return;
			if (delay > 0f) { delay -= dt; return; }
			position += dt;
			if (position >= clip.length)
			{
				if (loop) position -= clip.length;
				else { playing = false; position = 0f; }
			}
		}

		// the magnitudes of the clip's spectrum around the play position (silence gives zeros)
		public void GetSpectrumData(float[] samplesOut, int channel, FFTWindow window)
		{
			Array.Clear(samplesOut, 0, samplesOut.Length);
			if (!isPlaying || clip.samples.Length == 0) return;
			int n = samplesOut.Length * 2, start = (int)(position * 44100f);
			for (int k = 0; k < samplesOut.Length; k++)
			{
				double re = 0, im = 0;
				for (int i = 0; i < n; i++)
				{
					double s = clip.samples[(start + i) % clip.samples.Length], a = 2 * Math.PI * k * i / n;
					re += s * Math.Cos(a);
					im -= s * Math.Sin(a);
				}
				samplesOut[k] = (float)(Math.Sqrt(re * re + im * im) / n);
			}
		}
	}

	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public sealed class AnimationState
	{
		internal bool playing;

		internal string name;
		public float length = 1f;
		public float speed = 1f;
		public float time;
		public WrapMode wrapMode = WrapMode.Default;
	}

	public class Animation : Behaviour, IEnumerable
	{
		private List<AnimationState> states = new List<AnimationState>();

		public WrapMode wrapMode = WrapMode.Default;

		// the clips the scene gives it, by name (1 s each)
		internal string[] clips
		{
			get { return states.ConvertAll(s => s.name).ToArray(); }
			set { states = new List<AnimationState>(); foreach (string n in value) { AnimationState s = new AnimationState(); s.name = n; states.Add(s); } }
		}

		internal void cloned() { clips = clips; }

		public AnimationState this[string name] { get { return states.Find(s => s.name == name); } }
		public IEnumerator GetEnumerator() { return states.ToArray().GetEnumerator(); }

		public bool isPlaying { get { return states.Exists(s => s.playing); } }

		public bool Play(string animation)
		{
			AnimationState s = this[animation];
			if (s == null)
			{
				Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
				return false;
			}
			foreach (AnimationState o in states)
				if (o != s) { o.playing = false; o.time = 0f; }
			if (!s.playing) s.time = s.speed < 0 ? s.length : 0f;
			s.playing = true;
			return true;
		}
		public void CrossFade(string animation) { Play(animation); }
		public void CrossFade(string animation, float fadeLength) { Play(animation); }

		public void Stop() { foreach (AnimationState s in states) { s.playing = false; s.time = 0f; } }
		public void Rewind() { foreach (AnimationState s in states) s.time = 0f; }

		internal override void step(float dt)
		{
			if (!enabled) return;
			foreach (AnimationState s in states)
			{
				if (!s.playing) continue;
				s.time += dt * s.speed;
				WrapMode mode = s.wrapMode == WrapMode.Default ? wrapMode : s.wrapMode;
				if ((mode == WrapMode.Default || mode == WrapMode.Once) && (s.time >= s.length || s.time < 0f))
				{
					s.playing = false;
					s.time = 0f;
				}
			}
		}
	}
}
