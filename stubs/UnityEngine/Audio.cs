// Stand-in for the engine's audio: clips with a length and sources that play them. Nothing is
// heard; a playing source's time advances with the frames and it stops at the clip's end,
// or starts over when it loops.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get; private set; }

		public AudioClip(string name, float length)
		{
			this.name = name;
			this.length = length;
		}
	}

	public class AudioSource : Behaviour
	{
		static readonly List<AudioSource> playing = new List<AudioSource>();

		public AudioClip clip;
		public float volume = 1f;
		public float time;
		public float spatialBlend = 1f;
		public bool loop;

		public bool isPlaying { get { return playing.Contains(this); } }

		public void Play()
		{
			time = 0f;
			if (clip != null && !isPlaying) playing.Add(this);
		}

		public void Stop()
		{
			playing.Remove(this);
			time = 0f;
		}

		public void PlayOneShot(AudioClip oneShot)
		{
		}

		internal static void Advance(float deltaTime)
		{
			foreach (AudioSource source in playing.ToArray())
			{
				if (source.destroyed || source.clip == null)
				{
					playing.Remove(source);
					continue;
				}
				source.time += deltaTime;
				if (source.time < source.clip.length) continue;
				if (source.loop) source.time -= source.clip.length;
				else source.Stop();
			}
		}
	}
}
