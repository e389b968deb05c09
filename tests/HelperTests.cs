/*
 * Tests single helper components, each on a fresh object. The object starts inactive, the test
 * sets the component's public fields, and only then activates the object so the component sees
 * those values from its first callback. EngineHost.Step advances one frame and EngineHost.Run
 * advances a span of seconds. The assertions then read positions, rotations, particle counts and
 * texts.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The scene helpers, each on an object of its own with its public fields set.</summary>
public class HelperTests
{
	/// <summary>An inactive object, so fields are set before its Awake.</summary>
	private static GameObject Inactive(string name)
	{
		GameObject g = new GameObject(name);
		g.SetActive(false);
		return g;
	}

	[Fact]
	public void SpawnObjectsMakesSixtyCopiesOfItsObject()
	{
		Play.Start();
		GameObject template = EngineHost.Prefab("Spark");
		SpawnObjects spawner = Inactive("Spawner").AddComponent<SpawnObjects>();
		spawner.obj = template;
		spawner.ymin = 0;
		spawner.ymax = 2;
		spawner.gameObject.SetActive(true);
		// One frame lets the spawner run before the copies are counted by name.
		EngineHost.Step();
		GameObject[] copies = EngineHost.SceneObjects.Where(g => g.name == "Spark").ToArray();
		Assert.Equal(60, copies.Length);
		Assert.Equal(-9, copies[7].transform.position.x);
		Assert.InRange(copies[7].transform.position.y, 28, 30);
	}

	[Fact]
	public void RandomTransformRandomisesWithinItsRangesAndLoopedMovementStartsThere()
	{
		Play.Start();
		GameObject g = Inactive("Random");
		LoopedMovement looped = g.AddComponent<LoopedMovement>();
		looped.ySpeed = 1;
		looped.minY = -100;
		looped.maxY = 100;
		RandomTransform random = g.AddComponent<RandomTransform>();
		random.initPos = random.initRot = random.initScale = true;
		random.minPosX = 10; random.maxPosX = 20; random.minPosY = -5; random.maxPosY = 5;
		random.minRotZ = 30; random.maxRotZ = 60;
		random.minScaleX = random.minScaleY = random.minScaleZ = 2; random.maxScaleX = random.maxScaleY = random.maxScaleZ = 3;
		g.SetActive(true);
		Vector3 start = g.transform.position;
		Assert.InRange(start.x, 10, 20);
		Assert.InRange(g.transform.eulerAngles.z, 30, 60);
		Assert.InRange(g.transform.localScale.y, 2, 3);
		// After one second at ySpeed 1, only y has moved, by 1, from the randomised start. So the
		// looped movement begins from where RandomTransform put the object.
		EngineHost.Run(1);
		Assert.Equal(start.x, g.transform.position.x, 3);
		Assert.Equal(start.y + 1, g.transform.position.y, 3);
	}

	[Fact]
	public void LoopedMovementMovesAndSpinsAtItsSpeedsAndWrapsAtItsBounds()
	{
		Play.Start();
		GameObject g = Inactive("Looped");
		g.transform.position = new Vector3(4, 0, 7);
		LoopedMovement looped = g.AddComponent<LoopedMovement>();
		looped.xSpeed = 6;
		looped.zSpeed = 3;
		looped.rotzSpeed = 90;
		looped.minX = -5;
		looped.maxX = 5;
		g.SetActive(true);
		EngineHost.Run(0.1f);
		// x moves by 6 × 0.1 = 0.6, from 4 to 4.6, and the z angle turns by 90 × 0.1 = 9 degrees.
		// z is expected to stay at 7 despite zSpeed 3.
		Assert.Equal(4.6f, g.transform.position.x, 3);
		Assert.Equal(7, g.transform.position.z);
		Assert.Equal(9, g.transform.eulerAngles.z, 3);
		// Reaching maxX 5 takes about 0.067 more seconds. Past it the object wraps to minX and
		// lands on -5 within three decimals.
		Assert.True(Play.Until(() => g.transform.position.x < 0, 0.1f));
		Assert.Equal(-5, g.transform.position.x, 3);
	}

	[Fact]
	public void ParticleBurstEmitsThreeBurstsOfTen()
	{
		Play.Start();
		GameObject g = Inactive("Burst");
		ParticleEmitter emitter = g.AddComponent<ParticleEmitter>();
		g.AddComponent<ParticleBurst>();
		g.SetActive(true);
		EngineHost.Step();
		Assert.Equal(30, emitter.particleCount);
		// Besides the 30 particles, the object is expected to end up at (3, 0, 0).
		Assert.Equal(Vector3.right * 3, g.transform.position);
	}

	[Fact]
	public void DestroyTimeoutDestroysOrReturnsToThePoolAndAReusedParticleReplays()
	{
		Play.Start();
		GameObject g = Inactive("Timeout");
		g.AddComponent<DestroyTimeout>().seconds = 0.5f;
		g.SetActive(true);
		EngineHost.Run(0.4f);
		// Assert.True(g) relies on Unity's Object truth test, which fails once the object is
		// destroyed. At 0.4 seconds the 0.5-second timeout has not yet fired.
		Assert.True(g);
		EngineHost.Run(0.2f);
		Assert.False(g);

		GameObject glass = ObjectPool.Instantiate(ObjectPool.ObjType.glassExplosion);
		ParticleSystem particles = glass.GetComponent<ParticleSystem>();
		particles.Emit(12);
		// After 1.1 seconds the pooled explosion is deactivated rather than destroyed, and it
		// keeps its 12 particles until it is reused.
		EngineHost.Run(1.1f);
		Assert.True(glass && !glass.activeInHierarchy);
		Assert.Equal(12, particles.particleCount);
		// Drawing 32 more from the pool must hand back this same object. Reuse clears its
		// particles and plays them again.
		Assert.Contains(glass, Enumerable.Range(0, 32).Select(i => ObjectPool.Instantiate(ObjectPool.ObjType.glassExplosion)).ToArray());
		Assert.Equal(0, particles.particleCount);
		Assert.True(particles.isPlaying);
	}

	[Fact]
	public void ValueShowShowsTheDpiOrSwitchesItselfOff()
	{
		Play.Start();
		GameObject shown = Inactive("Dpi");
		GUIText text = shown.AddComponent<GUIText>();
		ValueShow withText = shown.AddComponent<ValueShow>();
		GameObject bare = Inactive("NoText");
		ValueShow without = bare.AddComponent<ValueShow>();
		shown.SetActive(true);
		bare.SetActive(true);
		EngineHost.Step();
		// The stub screen's dpi is 96, so the text becomes that number; the component without a
		// GUIText switches itself off.
		Assert.Equal(Screen.dpi.ToString(), text.text);
		Assert.True(withText.enabled);
		Assert.False(without.enabled);
	}

	[Fact]
	public void ALiteBuildAlternatesTheBarTitle()
	{
		Play.Start();
		Ads ads = Inactive("LiteAds").AddComponent<Ads>();
		ads.mainText = Scene.title.GetComponent<BeamText>();
		ads.Lite = true;
		ads.gameObject.SetActive(true);
		// The title stays TITLE until just before 4 seconds and reads LITE by 4.1. At 6.6 it shows
		// some third text, and by 10.6 it reads LITE again.
		EngineHost.Run(3.9f);
		Assert.Equal(new[] { "TITLE" }, Play.Shown("title"));
		EngineHost.Run(0.2f);
		Assert.Equal(new[] { "LITE" }, Play.Shown("title"));
		EngineHost.Run(2.5f);
		string other = Play.Shown("title").Single();
		Assert.NotEqual("LITE", other);
		Assert.NotEqual("TITLE", other);
		EngineHost.Run(4);
		Assert.Equal(new[] { "LITE" }, Play.Shown("title"));
	}
}
