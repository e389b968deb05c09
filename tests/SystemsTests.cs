/*
 * Tests the game's supporting systems with the scene running: Progress records kept through
 * PlayerPrefs and read back after a restart on the same prefs file, AudioManager's pitch and
 * volume rules, the resampling loop of AudioClipPitch, and reuse and growth in ObjectPool. Played
 * sounds and looping sources are read back through EngineHost.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Progress, audio and the object pool, through the example's scene.</summary>
public class SystemsTests
{
	[Fact]
	public void ProgressKeepsRecordsLastLevelAndTutorialFlagInPlayerPrefs()
	{
		string prefs = Path.Combine(Path.GetTempPath(), "progress-" + System.Guid.NewGuid() + ".txt");
		try {
			Play.Start(prefs);
			// A record is saved only when strictly higher: an equal or lower score returns false
			// and 500 stays.
			Assert.True(Progress.SetTimeAttackHighscore(3, 500));
			Assert.False(Progress.SetTimeAttackHighscore(3, 500));
			Assert.False(Progress.SetTimeAttackHighscore(3, 499));
			Assert.True(Progress.SetArcadeHighscore(800));
			Assert.False(Progress.SetArcadeHighscore(800));
			Progress.SetArcadeLastLevel(4);
			Progress.PlayedTutorial = true;

			Play.Start(prefs);
			Assert.Equal(500, Progress.GetTimeAttackHighscore(3));
			// A level without a record reads 0.
			Assert.Equal(0, Progress.GetTimeAttackHighscore(4));
			Assert.Equal(800, Progress.GetArcadeHighscore());
			Assert.Equal(4, Progress.GetArcadeLastLevel());
			Assert.True(Progress.PlayedTutorial);
			// Clearing the tutorial flag deletes its key instead of storing false.
			Progress.PlayedTutorial = false;
			Assert.False(PlayerPrefs.HasKey("PLAYED_TUTORIAL_0"));
		} finally {
			File.Delete(prefs);
		}
	}

	/// <summary>
	/// Pitch of the one looping source playing the clip, or 0 when none plays; Single throws if two
	/// loops use the same clip.
	/// </summary>
	private static float LoopPitch(string clip)
	{
		return EngineHost.Loops().Where(s => s.clip == clip).Select(s => s.pitch).DefaultIfEmpty(0).Single();
	}

	[Fact]
	public void AudioCuesPlayWithTheirPitchRules()
	{
		Play.Start();
		EngineHost.TakeSounds();
		// Thirty random clicks should spread across the 0.8 to 1.4 range, reaching below 0.9 and
		// above 1.3.
		for (int i = 0; i < 30; i++) AudioManager.PlayMenuClick();
		List<PlayedSound> clicks = EngineHost.TakeSounds();
		Assert.All(clicks, s => Assert.InRange(s.pitch, 0.8f, 1.4f));
		Assert.True(clicks.Min(s => s.pitch) < 0.9f && clicks.Max(s => s.pitch) > 1.3f);
		AudioManager.PlayScoreCount(5);
		Assert.Equal(1.2f, EngineHost.TakeSounds().Single().pitch, 4);

		// Ticking is silent at 5% progress and runs at pitch 1 from just above that to 60%, then
		// rises by 2.2 per unit: 0.8 gives 1 + 0.2 × 2.2 = 1.44 and 1.0 gives 1.88.
		float[] progress = { 0.05f, 0.06f, 0.6f, 0.8f, 1f }, pitch = { 0, 1, 1, 1.44f, 1.88f };
		for (int i = 0; i < progress.Length; i++) {
			AudioManager.SetTicking(progress[i]);
			Assert.Equal(pitch[i], LoopPitch("ticking"), 4);
		}
		AudioManager.SetLaserHum(1, 2, 15);
		Assert.Equal(1.95f, LoopPitch("laserHum"), 4);
		// A hum level of 0 brings the hum loop's pitch to 0.
		AudioManager.SetLaserHum(0, 2, 15);
		Assert.Equal(0, LoopPitch("laserHum"));
	}

	[Fact]
	public void EffectsVolumeIsTheListenersAndMusicIsLeftOutOfIt()
	{
		Play.Start();
		AudioManager audio = Play.Game.GetComponent<AudioManager>();
		// Effects volume is clamped to at most 1 on the listener and saved under SETTING_volSFX; a
		// negative music volume gives 0, and the music source ignores the listener, so effects
		// volume does not scale music.
		audio.volumeSFX = 1.5f;
		Assert.Equal(1, AudioListener.volume);
		audio.volumeSFX = 0.25f;
		audio.volumeMUS = -0.5f;
		Assert.Equal(0.25f, AudioListener.volume);
		Assert.Equal(0, audio.sourceMUS.volume);
		Assert.True(audio.sourceMUS.ignoreListenerVolume);
		Assert.Equal(0.25f, PlayerPrefs.GetFloat("SETTING_volSFX"));
	}

	[Fact]
	public void AudioClipPitchLoopsTheClipResampledAtItsPitch()
	{
		Play.Start();
		// The clip is the ramp 0 to 99, so each sample's value equals its index and the read
		// position shows directly in the output.
		AudioClip ramp = AudioClip.Create("ramp", 100, 1, 1024, false, false);
		ramp.SetData(Enumerable.Range(0, 100).Select(i => (float)i).ToArray(), 0);
		AudioClipPitch player = new GameObject("Pitch").AddComponent<AudioClipPitch>();
		player.Initialize(ramp);
		AudioSource output = player.GetComponent<AudioSource>();
		Assert.True(output.isPlaying && output.loop);
		float[] data = new float[1024];

		EngineHost.Run(1.05f);
		output.clip.GetData(data, 0);
		// At pitch 1 the output repeats the ramp, wrapping to 0 at index 100.
		Assert.Equal(new float[] { 0, 1, 2, 99, 0, 1 }, new[] { data[0], data[1], data[2], data[99], data[100], data[101] });
		player.pitch = 2;
		EngineHost.Run(1.05f);
		output.clip.GetData(data, 0);
		// At pitch 2 each output sample advances two input samples: this buffer begins at 24, so
		// index 37 reads 24 + 74 = 98 and index 38 wraps to 0.
		Assert.Equal(new float[] { 24, 26, 28, 98, 0, 2 }, new[] { data[0], data[1], data[2], data[37], data[38], data[39] });
		player.pitch = 0.5f;
		EngineHost.Run(1.05f);
		output.clip.GetData(data, 0);
		// At pitch 0.5 the output advances half a sample at a time, giving 72.5 between 72 and 73.
		Assert.Equal(new float[] { 72, 72.5f, 73 }, data.Take(3));
		Assert.Contains("ramp", Play.Screen);
	}

	[Fact]
	public void ThePoolHandsOutItsObjectsGrowsByItsStepAndTakesEachBackOnce()
	{
		Play.Start();
		StringWriter log = new StringWriter();
		EngineHost.Log = log;
		// Thirty-two takes succeed without a log line, so the pool starts with room for at least
		// 32 sparkExplosion objects.
		GameObject[] taken = Enumerable.Range(0, 32).Select(i => ObjectPool.Instantiate(ObjectPool.ObjType.sparkExplosion)).ToArray();
		Assert.Equal(32, taken.Distinct().Count());
		Assert.All(taken, g => Assert.True(g.activeInHierarchy && g.GetComponent<PoolObject>().type == ObjectPool.ObjType.sparkExplosion));
		Assert.Equal("", log.ToString());

		// Reclaiming twice must put it back only once: the next take returns it, and the take
		// after that grows the pool instead of handing it out again.
		ObjectPool.Reclaim(taken[5]);
		ObjectPool.Reclaim(taken[5]);
		Assert.False(taken[5].activeInHierarchy);
		Assert.Same(taken[5], ObjectPool.Instantiate(ObjectPool.ObjType.sparkExplosion));
		Assert.Equal("", log.ToString());
		GameObject grown = ObjectPool.Instantiate(ObjectPool.ObjType.sparkExplosion);
		Assert.DoesNotContain(grown, taken);
		// Growth from 32 to 64 is logged once with the new capacity.
		Assert.Equal("Expanding Object pool for sparkExplosion New capacity: 64", log.ToString().Trim());
	}
}
