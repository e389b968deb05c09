using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Functionality for a spawned block. It contains the cubes that make the block, and controls the block's behaviour.
/// </summary>
public class BlockElement : MonoBehaviour {

	/// <summary>
	/// The temporary hover text prefab.
	/// </summary>
	public GameObject temporaryHoverText_prefab;
	/// <summary>
	/// The hiss prefab.
	/// </summary>
	public GameObject hiss_prefab;

	/// <summary>
	/// How many flames this block is currently within.
	/// </summary>
	private int burning = 0;
	/// <summary>
	/// The last burn progress value.
	/// </summary>
	private float last_burnProgress = 0;

	/// <summary>
	/// The type of this block.
	/// </summary>
	private BlockType blockType;

	/// <summary>
	/// The shape of the block.
	/// </summary>
	private BlockType[,] blockShape;
	/// <summary>
	/// A 2D map of the cubes within the block.
	/// </summary>
	private CubeElement[,] cubeMap;

	/// <summary>
	/// Which blocks to notify after coming to rest.
	/// </summary>
	private List<BlockElement> notifylist;
	/// <summary>
	/// Which blocks notified this block.
	/// </summary>
	private List<BlockElement> notifierslist;
	/// <summary>
	/// List of all the cube objects within the block.
	/// </summary>
	private List<CubeElement> cubelist;
	/// <summary>
	/// What floor the block is currently touching.
	/// </summary>
	private Floor touchingFloor;

	/// <summary>
	/// The two possibilities of the hit sound.
	/// </summary>
	private AudioSource hit0, hit1;
	/// <summary>
	/// The two audio clips that make the up the two possibilities of the hit sound.
	/// </summary>
	public AudioClip hit0_audio, hit1_audio;
	
	/// <summary>
	/// Whether the block is currently focused, i.e. highlighted.
	/// </summary>
	private bool focused = false;
	/// <summary>
	/// Whether everything related to the focus needs to be hidden in the next update cycle.
	/// </summary>
	private bool focused_hide = false;

	/// <summary>
	/// Whether this block is protected from being destroyed.
	/// </summary>
	private bool destroyProtected = false;

	/// <summary>
	/// Whether this block has been broken and destroyed.
	/// </summary>
	public bool broken { get; private set; }
	/// <summary>
	/// The internal indicator of whether this block is moving.
	/// </summary>
	private bool moving_var = false;
	/// <summary>
	/// How fast the block is currently moving.
	/// </summary>
	private float speed = 0;

	/// <summary>
	/// Indicates whether this block is moving.
	/// </summary>
	private bool moving {
		get {
			return moving_var;
		}
		set {
			// Registration happens only on a real change, so repeated sets of the same value never
			// register or unregister twice with the game manager.
			if(value != moving_var) {
				if(value)
					GameManager.RegisterFallingBlock(this);
				else 
					GameManager.UnregisterFallingBlock(this);
			}
			moving_var = value;
		}
	}

	/// <summary>
	/// Returns the amount of cubes in this block.
	/// </summary>
	/// <value>The cubecount.</value>
	public int cubecount { get { return cubelist.Count; } }

	/// <summary>
	/// Gets or sets a value indicating this block is resistant against burning.
	/// </summary>
	/// <value><c>true</c> if continuously resistant against burning; otherwise, <c>false</c>.</value>
	public bool burnResistant { get; private set;}

	#region Initialization
	/// <summary>
	/// Initialize the block's structure.
	/// </summary>
	void Awake() {
		notifylist = new List<BlockElement>();
		notifierslist = new List<BlockElement>();
		cubelist = new List<CubeElement>();
		focused = false;

		hit0 = this.gameObject.AddComponent<AudioSource>();
		hit0.clip = hit0_audio;
		hit0.dopplerLevel = 0;
		hit0.maxDistance = hit0.minDistance = 500f;
		hit0.playOnAwake = false;

		hit1 = this.gameObject.AddComponent<AudioSource>();
		hit1.clip = hit1_audio;
		hit1.dopplerLevel = 0;
		hit1.maxDistance = hit1.minDistance = 500f;
		hit1.playOnAwake = false;
	}

	/// <summary>
	/// Recycle this object to the object pool.
	/// </summary>
	private void Recycle() {
		burning = 0;
		last_burnProgress = 0;
		blockShape = null;
		cubeMap = null;
		touchingFloor = null;

		notifylist.Clear();
		notifierslist.Clear();
		cubelist.Clear();

		// Goes through the property so a block still falling is unregistered before it returns to
		// the pool.
		moving = false;
		focused = false;

		burnResistant = false;
		destroyProtected = false;

		// Must come last: every field is reset before the object can be handed out again.
		ObjectPool.Reclaim(gameObject);
	}
	#endregion

	#region Update functionality

	/// <summary>
	/// The update action for this object.
	/// </summary>
	void Update() {
		bool updateFlames = false; // whether we need to update flames on the daughter cubes

		// fall away if it's moving and out of the level grid
		if(IsMoving() && transform.position.y < -5f)
			SilentDestroy();

		// if the central block is within a flame, make all the daughters flame up to match it
		if(burning > 0) {
			// While inside a flame the block follows the shared game-wide burn value rather than
			// keeping its own timer.
			last_burnProgress = GameManager.burnProgress;
			updateFlames = true;
		}
		// if the central block is out of flames, make all the daughters fade their flames
		else if(last_burnProgress > 0) {
			// Fades at 2 per second, so a full burn value of 1 clears in half a second.
			last_burnProgress = Mathf.Max(0, last_burnProgress - Time.deltaTime*2f);
			updateFlames = true;
		}

		if(updateFlames)
			foreach(CubeElement c in cubelist)
				c.SetBurnStatus(last_burnProgress);

		// if the current block is focused, i.e. highlighted by mouse cursor, remove the highlight on the next cycle unless focused again
		if(focused) {
			// Focused() must be called again every frame to keep the highlight; otherwise it is
			// dropped one frame later.
			focused_hide = true;
			focused = false;
		}
		// otherwise, if it needs to remove focus, do so
		else if(focused_hide) {
			foreach(CubeElement c in cubelist)
				c.SetHighlight(false);
			focused = false;
			focused_hide = false;
		}

		// sometimes, flash the whole block
		int updatesPerFlash = 500; // average number of updates per flash
		// Roughly one flash every 500 frames, so the rate changes with frame rate.
		if(UnityEngine.Random.Range(0, updatesPerFlash) == 0)
			foreach(CubeElement c in cubelist)
				c.Flash();
	}
	#endregion

	#region Physics
	/// <summary>
	/// Physics software update cycle.
	/// </summary>
	void FixedUpdate() {
		if(moving) {
			// At 20 units per second squared, a block starting at rest reaches the 30 cap after
			// 1.5 seconds.
			if(speed < 30f) // accelerate uniformly but limit the maximum speed
				speed += Time.deltaTime * 20f;
			else
				speed = 30f;
			transform.Translate(Vector3.down * Time.deltaTime * speed);
		}
	}

	/// <summary>
	/// Commands the block to stop moving.
	/// </summary>
	public void StopMoving() {
		if(moving) {
			// play sound but only if it's not on the floor
			if(transform.position.y < GameManager.blocksHeight) {
				// Louder the faster it landed: full speed 30 gives volume 0.5 after halving.
				hit0.volume = speed / 30f;
				hit1.volume = speed / 30f;
				hit0.volume *= 0.5f;
				hit1.volume *= 0.5f;
				if(Random.Range(0, 2) == 0)
					hit0.Play();
				else
					hit1.Play();
			}
			moving = false;
			// Rounds up to a whole unit so resting blocks line up with the grid cells.
			transform.position = new Vector3(transform.position.x, Mathf.Ceil(transform.position.y), transform.position.z);
		}
	}
	#endregion

	#region Click event
	/// <summary>
	/// Called when the block gets focused by the mouse cursor.
	/// </summary>
	public void Focused() {
		focused = true;
		foreach(CubeElement c in cubelist)
			c.SetHighlight(true);
	}

	/// <summary>
	/// Called when the block's state of moving gets changed.
	/// </summary>
	public void StartMoving() {
		moving = true;
		speed = 0f;
	}
	/// <summary>
	/// Determines whether this block is currently in motion.
	/// </summary>
	/// <returns><c>true</c> if this instance is moving; otherwise, <c>false</c>.</returns>
	public bool IsMoving() {
		return moving;
	}

	/// <summary>
	/// The center position of the block.
	/// </summary>
	/// <value>The center.</value>
	public Vector2 Center {
		// Position is the lower-left cube's centre; e.g. a 3-wide, 2-high shape at (4,7) has its
		// centre at (5, 7.5).
		get{return new Vector2(transform.position.x + blockShape.GetLength(1)/2f - 0.5f, transform.position.y + blockShape.GetLength(0)/2f - 0.5f);}
	}

	/// <summary>
	/// Called when the block is clicked and queues an action.
	/// </summary>
	public void Clicked(BlockType type = BlockType.blockNone) {
		GameManager.BlockClicked(); // increment session click counter

		// A passed type replaces the stored one for good, so later clicks use it too.
		if(type != BlockType.blockNone)
			blockType = type;

		// special reaction for the reinforced block
		if(blockType == BlockType.blockReinforced) {
			AudioManager.Ricochet();
			ParticleSystem hiss = ((GameObject)Object.Instantiate(hiss_prefab)).GetComponent<ParticleSystem>();
			hiss.startColor = Color.Lerp(Color.yellow, Color.white, 0.5f);
			// Sparks come from the cursor because the block's position is its corner cube.
			hiss.transform.position = Cursor.centerCursorPos; // so sparks don't fly from the edge
			return;
		}

		// can't break blocks while paused and don't do anything if the block is protected
		if(!GameManager.canDestroy || destroyProtected)
			return;

		// show how many points being destroyed is going to be worth
		int points = GameManager.BrokenBlocks(cubelist.Count);
		// Cross-explosion blocks show no score here; the explosion effect shows its own.
		if(points != 0 && blockType != BlockType.blockCrossExplosion)
			((GameObject)Object.Instantiate(temporaryHoverText_prefab)).GetComponent<TemporaryHoverText>().Show(
				Center, points.ToString(), Color.Lerp(Color.white, Color.red, 0.75f), 40f, 1f
			);

		// destroy this block
		Explode();
	}

	/// <summary>
	/// Provide a silent method for destroying a block.
	/// </summary>
	public void SilentDestroy() {
		// Unregisters with the full cube count even if this block was not burning.
		GameManager.UnregisterBurningBlock(this, cubelist.Count);
		foreach(CubeElement c in cubelist) {
			c.SilentDestroy();
			c.Recycle();
		}
		SendNotifications();
		Recycle();
	}

	/// <summary>
	/// Called when the block is within a burning flame.
	/// </summary>
	public void Burn(bool force = false) {
		if(burnResistant)
			return;
		
		Explode(true, force);
	}

	/// <summary>
	/// Destroy the block and its cubes.
	/// </summary>
	void Explode(bool burned = false, bool force = false) {
		// Set before the cubes explode so code reached from them already sees the block as broken.
		broken = true;
		GameManager.UnregisterBurningBlock(this, cubelist.Count);
		foreach(CubeElement c in cubelist) {
			c.Explode(burned, force);
			c.Recycle();
		}
		// Notifications go out before Recycle clears the lists they read from.
		SendNotifications();
		Recycle();
	}
	#endregion

	#region Notification
	/// <summary>
	/// Notifier indicates a block that has notified this block up until now.
	/// </summary>
	/// <param name="obj">Object.</param>
	public void AddNotifier(BlockElement obj) {
		notifierslist.Add(obj);
	}

	/// <summary>
	/// Used by a notifier to indicate it wants to notify this block when it comes to rest.
	/// </summary>
	/// <param name="obj">Object.</param>
	public void AddNotify(BlockElement obj) {
		notifylist.Add(obj);
	}

	/// <summary>
	/// Used by notifier to indicate it no longer wants to notify this block when it comes to rest.
	/// </summary>
	/// <param name="obj">Object.</param>
	public void RemoveNotify(BlockElement obj) {
		notifylist.Remove(obj);
	}

	/// <summary>
	/// Set the floor object that this block is touching.
	/// </summary>
	/// <param name="obj">Object.</param>
	public void SetFloor(Floor obj) {
		touchingFloor = obj;
	}

	/// <summary>
	/// Notify the blocks in the list that this block has come to rest, and notify that the notifiers are not needed.
	/// </summary>
	void SendNotifications() {
		// notify floor if we're touching one
		if(touchingFloor != null)
			touchingFloor.RemoveNotify(this);

		// look through vector to be notified
		List<BlockElement> notifyListenerList = new List<BlockElement>(notifylist);
		foreach(BlockElement c in notifyListenerList)
			if(c!=null && c.gameObject.active) {
				c.StartCoroutine(c.Notify(this));
			}

		// look through those that have notified this
		List<BlockElement> notifyEmitterList = new List<BlockElement>(notifierslist);
		foreach(BlockElement c in notifyEmitterList)
			if(c!=null && c.gameObject.active) {
				c.RemoveNotify(this);
			}
		notifylist.Clear();
		notifierslist.Clear();
	}
	
	/// <summary>
	/// Notify this block that the floor has notified.
	/// </summary>
	public void FloorNotify() {
		SendNotifications();
		StartMoving();
	}

	/// <summary>
	/// Invoked when another block comes to rest.
	/// </summary>
	public IEnumerator Notify(BlockElement restedBlock) {
		// Removed at once, before the delay, so a second rest of the same block during the wait
		// does not notify again.
		notifylist.Remove(restedBlock);
		// The fall is delayed, giving a pause before blocks above start to drop.
		yield return new WaitForSeconds(GameManager.fallDelay);
		SendNotifications();
		foreach(CubeElement c in cubelist)
			c.NotifyMove();
		StartMoving();
	}
	#endregion

	#region Level generation
	/// <summary>
	/// Resets the fall speed of the block.
	/// </summary>
	public void ResetSpeed() {
		speed = 0;
	}

	/// <summary>
	/// Initialize the block by providing a shape for it and arbitrary motion information.
	/// </summary>
	/// <param name="blockShape">Block shape.</param>
	/// <param name="moving">If set to <c>true</c> moving.</param>
	/// <param name="speed">Speed.</param>
	/// <param name="modifier">Modifier for the block shape. Might yield a special block.</param>
	public void Initialize(BlockType[,] blockShape, bool moving = true, float speed = 0, BlockType modifier = BlockType.blockNormal) {
		// Goes through the property, so a moving start registers the block as falling right away.
		this.moving = moving;
		this.speed = speed;

		// reset stuff
		burning = 0;
		broken = false;

		blockType = modifier;
		// Cross explosion replaces just one random normal cube; other modifiers replace every
		// normal cube.
		if(modifier != BlockType.blockNormal)
			if(modifier == BlockType.blockCrossExplosion)
				blockShape = BlockShapes.ApplyTypeRandom(blockShape, modifier);
			else
				blockShape = BlockShapes.ApplyType(blockShape, modifier);
		this.blockShape = blockShape;
		// Indexed [y, x] like the shape; row 0 is placed at local y 0, the bottom of the block.
		cubeMap = new CubeElement[blockShape.GetLength(0), blockShape.GetLength(1)];

		// create objects according to the shape input
		for(int y = 0; y < blockShape.GetLength(0); y++) {
			for(int x = 0; x < blockShape.GetLength(1); x++) {
				if(blockShape[y, x] != BlockType.blockNone) {
					GameObject newCube = ObjectPool.Instantiate(ObjectPool.ObjType.cubeElement);
					newCube.transform.parent = transform;
					newCube.transform.localPosition = new Vector3(x, y, 0);

					CubeElement newCubeScript = newCube.GetComponent<CubeElement>();

					// configure the cube's neighbours according to the shape
					newCubeScript.ConfigureConnection(
						GetType(x,y+1) != BlockType.blockNone,		// up
						GetType(x+1,y+1) != BlockType.blockNone,	// up right
						GetType(x+1,y) != BlockType.blockNone,		// right
						GetType(x+1,y-1) != BlockType.blockNone,	// down right
						GetType(x,y-1) != BlockType.blockNone,		// down
						GetType(x-1,y-1) != BlockType.blockNone,	// down left
						GetType(x-1,y) != BlockType.blockNone,		// left
						GetType(x-1,y+1) != BlockType.blockNone		// left up
					);

					// set the cube type according to shape
					newCubeScript.ConfigureType(blockShape[y, x]);
					// tell the cube who's the papa
					newCubeScript.SetParentBlock(this);
					// let the cube know its location within the block
					newCubeScript.SetIndex(x, y);

					// add this cube to the list of cubes
					cubelist.Add(newCubeScript);
					cubeMap[y, x] = newCubeScript;

					newCubeScript.SetHighlight(false);

					// if the block is a laser type one, add laser properties to it
					switch(blockShape[y, x]) {
					case BlockType.blockLaserUp:
						MakeLaserSource(newCubeScript, Vector3.up);
						break;
					case BlockType.blockLaserRight:
						MakeLaserSource(newCubeScript, Vector3.right);
						break;
					case BlockType.blockLaserDown:
						MakeLaserSource(newCubeScript, Vector3.down);
						break;
					case BlockType.blockLaserLeft:
						MakeLaserSource(newCubeScript, Vector3.left);
						break;
					}
				}
			}
		}
	}

	/// <summary>
	/// Attach a laser to the input cube.
	/// </summary>
	/// <param name="cube">Cube.</param>
	/// <param name="dir">Direction.</param>
	public void MakeLaserSource(CubeElement cube, Vector3 dir) {
		// One laser cube makes the whole block burn resistant, and Recycle resets it.
		burnResistant = true;
		GameObject newLaser = ObjectPool.Instantiate(ObjectPool.ObjType.laser);
		// Left-firing lasers are red; the other directions are orange.
		newLaser.GetComponent<Laser>().StartEmission(cube, dir, dir.x < 0 ? new Color(1f, 0f, 0f) : new Color(1f, 0.35f, 0f), null);
	}

	/// <summary>
	/// Toggle the destroy-protection of this block.
	/// </summary>
	/// <param name="destroyProtected">Whether to protect the block.</param>
	public void SetDestroyProtect(bool destroyProtected) {
		this.destroyProtected = destroyProtected;
	}
	#endregion
	
	#region Level access
	/// <summary>
	/// Indexes the block shape with the provided coordinates, but if indexes are outside the block, it returns blockNone.
	/// </summary>
	/// <returns>The type.</returns>
	/// <param name="x">The x coordinate.</param>
	/// <param name="y">The y coordinate.</param>
	BlockType GetType(int x, int y) {
		if(x < 0 || x >= blockShape.GetLength(1) || y < 0 || y >= blockShape.GetLength(0))
			return BlockType.blockNone;
		return blockShape[y,x];
	}

	/// <summary>
	/// Finds the cube at the given coordinates. Returns null if outside boundaries.
	/// </summary>
	/// <returns>The element.</returns>
	/// <param name="x">The x coordinate.</param>
	/// <param name="y">The y coordinate.</param>
	public CubeElement GetElement(int x, int y) {
		if(x < 0 || x >= cubeMap.GetLength(1) || y < 0 || y >= cubeMap.GetLength(0))
			return null;
		return cubeMap[y,x];
	}
	#endregion
	#region Burning

	/// <summary>
	/// Notifies the block that it is within a flame.
	/// </summary>
	public void AddBurning() {
		if(burnResistant)
			return;

		// Registers only when the first flame arrives, so overlapping flames count once.
		if(burning++ == 0)
			GameManager.RegisterBurningBlock(this, cubelist.Count);
	}

	/// <summary>
	/// Notifies the block that one of the flames it was in has been removed.
	/// </summary>
	public void RemoveBurning() {
		if(burnResistant)
			return;

		// Unregisters only when the last overlapping flame leaves; resistant blocks never counted,
		// so they skip this.
		if(--burning == 0)
			GameManager.UnregisterBurningBlock(this, cubelist.Count);
	}
	#endregion
}
