// Stand-in for Unity's legacy Animation and AnimationState: named states with speed and length that play, queue, cross-fade and stop in game time (nothing moves).
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
	public sealed class AnimationState
	{
		internal bool playing;
		internal double elapsed;   // seconds of clip time played

		internal AnimationState(string name, float length)
		{
			this.name = name;
			this.length = length;
		}

		public string name { get; private set; }
		public float length { get; private set; }
		public float speed { get; set; } = 1f;
	}

	/// <summary>
	/// Legacy animation. A state plays for length / |speed| seconds of game time (speed 0: until
	/// stopped); the frame loop advances it.
	/// </summary>
	public class Animation : Behaviour
	{
		/// <summary>Host addition: the states, each "name" or "name:length" (length in seconds, default 1).</summary>
		public string[] clips;

		Dictionary<string, AnimationState> states;
		List<AnimationState> order;
		readonly List<AnimationState> queue = new List<AnimationState>();

		void build()
		{
			if (states != null) return;
			states = new Dictionary<string, AnimationState>();
			order = new List<AnimationState>();
			foreach (string clip in clips ?? new string[0])
			{
				string n = clip;
				float length = 1f;
				int colon = clip.LastIndexOf(':');
				if (colon >= 0)
				{
					n = clip.Substring(0, colon);
					length = float.Parse(clip.Substring(colon + 1), NumberStyles.Float, CultureInfo.InvariantCulture);
				}
				if (states.ContainsKey(n)) continue;
				AnimationState s = new AnimationState(n, length);
				states[n] = s;
				order.Add(s);
			}
		}

		/// <summary>The state with that name, or null.</summary>
		public AnimationState this[string name]
		{
			get
			{
				build();
				AnimationState s;
				return name != null && states.TryGetValue(name, out s) ? s : null;
			}
		}

		public bool isPlaying
		{
			get
			{
				build();
				foreach (AnimationState s in order)
					if (s.playing) return true;
				return false;
			}
		}

		public bool IsPlaying(string name)
		{
			AnimationState s = this[name];
			return s != null && s.playing;
		}

		/// <summary>Plays the first clip.</summary>
		public bool Play()
		{
			build();
			return order.Count > 0 && Play(order[0].name);
		}

		/// <summary>Stops the others (and the queue) and plays this state from its start.</summary>
		public bool Play(string name)
		{
			AnimationState s = this[name];
			if (s == null) return false;
			Stop();
			begin(s);
			return true;
		}

		/// <summary>Plays the state after the current one ends (now, if none plays).</summary>
		public AnimationState PlayQueued(string name)
		{
			AnimationState s = this[name];
			if (s == null) return null;
			if (isPlaying) queue.Add(s);
			else begin(s);
			return s;
		}

		public void CrossFade(string name) { Play(name); }

		public void Stop()
		{
			build();
			foreach (AnimationState s in order)
				s.playing = false;
			queue.Clear();
		}

		static void begin(AnimationState s)
		{
			s.playing = true;
			s.elapsed = 0;
		}

		internal void Tick(float deltaTime)
		{
			if (states == null) return;
			foreach (AnimationState s in order)
			{
				if (!s.playing || s.speed == 0f) continue;
				s.elapsed += deltaTime * Math.Abs(s.speed);
				if (s.elapsed >= s.length - 1e-6) s.playing = false;
			}
			if (queue.Count > 0 && !isPlaying)
			{
				AnimationState next = queue[0];
				queue.RemoveAt(0);
				begin(next);
			}
		}
	}
}
