// Stand-in for the Unity engine: audio clips and sources. Nothing is heard; each Play is recorded for the host,
// and a streamed clip on a playing source is read through its callback as game time passes.
using System;

namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		public delegate void PCMReaderCallback(float[] data);

		private float[] data;
		internal PCMReaderCallback reader;

		public int samples { get; private set; }
		public int channels { get; private set; }
		public int frequency { get; private set; }
		public float length { get { return samples / (float)frequency; } }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream, PCMReaderCallback pcmreadercallback = null)
		{
			AudioClip clip = new AudioClip { samples = lengthSamples, channels = channels, frequency = frequency, data = new float[lengthSamples * channels] };
			clip.name = name;
			if (stream) clip.reader = pcmreadercallback;
			else if (pcmreadercallback != null) pcmreadercallback(clip.data);
			return clip;
		}

		/// <summary>For a streamed clip, the data read last.</summary>
		public bool GetData(float[] data, int offsetSamples)
		{
			Array.Copy(this.data, offsetSamples * channels, data, 0, Math.Min(data.Length, this.data.Length - offsetSamples * channels));
			return true;
		}

		public bool SetData(float[] data, int offsetSamples)
		{
			Array.Copy(data, 0, this.data, offsetSamples * channels, Math.Min(data.Length, this.data.Length - offsetSamples * channels));
			return true;
		}

		/// <summary>Reads the next clip's length from the stream.</summary>
		internal void Read()
		{
			float[] chunk = new float[data.Length];
			reader(chunk);
			data = chunk;
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1, pitch = 1;
		public bool loop, playOnAwake = true, ignoreListenerVolume, bypassEffects;
		public int priority = 128;
		public float dopplerLevel = 1, minDistance = 1, maxDistance = 500;

		[NonSerialized] private bool playing;
		[NonSerialized] private double started;
		[NonSerialized] internal double streamed;

		/// <summary>A clip that does not loop stops after its length divided by the pitch.</summary>
		public bool isPlaying {
			get { return playing && clip != null && (loop || (EngineHost.Now - started) * Math.Abs(pitch) < clip.length); }
		}

		public void Play()
		{
			if (clip == null) return;
			playing = true;
			started = EngineHost.Now;
			EngineHost.Played(this);
		}
	}

	public static class AudioListener
	{
		public static float volume = 1;
	}
}
