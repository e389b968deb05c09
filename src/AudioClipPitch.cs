/*
 * Replays a clip's samples at a variable pitch through a streamed clip. Initialize copies the
 * source samples, creates a looping one-channel clip whose reads call OnAudioRead, and plays it.
 * Each callback fills the buffer by stepping a fractional position by pitch and wrapping at the
 * end of the data.
 */
using UnityEngine;

public class AudioClipPitch : MonoBehaviour {
    private float pitch_intern;
    private float position;
    private float[] audioData;
	
	private int audioReadCalls;
    
    public float pitch {
        get {
            return pitch_intern;
        }
        set {
            pitch_intern = value;
			if(source) {
				source.clip = null;
				source.clip = clip;
				source.Play();
			}
        }
    }

    private AudioClip clip;
	private AudioSource source;
	
	public void Initialize(AudioClip sourceClip) {
		clip = AudioClip.Create(sourceClip.name, 1024, 1, sourceClip.frequency, false, true, OnAudioRead);
		audioData = new float[sourceClip.samples];
		sourceClip.GetData(audioData, 0);
		pitch = 1.0f;
		position = 0.0f;
		
		source = gameObject.AddComponent<AudioSource>();
		source.clip = clip;
		source.loop = true;
		source.Play();
	}
	
	private int readLength;
	
	private void OnAudioRead(float[] data) {
		audioReadCalls++;
		readLength = data.Length;
		for (int i = 0; i < data.Length; i++) {
			// For example, at pitch 1.5 and position 2.5 this blends samples 2 and 4 halfway, then
			// position becomes 4.0.
			data[i] = Mathf.Lerp(audioData[(int)position], audioData[(int)(position + pitch) % audioData.Length], position - (int)position);
			position += pitch;
			position = (int)position % audioData.Length + (position - (int)position);
		}
	}
}
