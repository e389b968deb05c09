using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// One beam segment in the laser web. It walks cube by cube from its origin, splits into child
/// lasers at corners, and is pooled rather than destroyed, so every field must be reset in Recycle
/// before reuse.
/// </summary>
public class Laser : MonoBehaviour {
	public GameObject laserdraw_prefab;
	public GameObject travelflare_prefab;
	public GameObject hiss_prefab;

	/// <summary>
	/// Bumped on every interrupt, restart and recycle, and passed to cube register and unregister
	/// calls, so cubes can tell one run of this pooled laser from an earlier one.
	/// </summary>
	public int changeIndex { get; private set; }

	private float maxRayLength {
		get {
			// Raycasts and the open-ended draw reach four times the board height.
			return GameManager.blocksHeight*4;
		}
	}

	public Color laserColor { get; private set; }

	public float drawWidth {
		get {
			return laserdraw.drawWidth;
		}
		private set {
			laserdraw.SetWidth(value);
		}
	}
	
	// method to clean up this laser and return it to the object pool
	private void Recycle() {
		// Coroutines stop first so Travel cannot resume on a laser that is already back in the
		// pool.
		StopAllCoroutines();
		pathfinding = false;

		sourcelaser = null;
		parentlaser = null;
		// The increment goes before clearing the cubes, so any later call still tied to the old
		// index belongs to the old run.
		changeIndex++;
		childlaser.Clear();
		registeredcubes.Clear();
		origincube = currentcube = raycastcube = null;
		travel = justdestroy = interrupted = pathfind_delay = false;
		raycast_moving_hit = interrupt_collider = null;
		ObjectPool.Reclaim(gameObject);
	}
	
	private volatile bool intern_pathfinding;
	/// <summary>
	/// Setting this also adds the laser to, or removes it from, the GameManager's active list, but
	/// only when the value really changes. Assign through the property, never the backing field, or
	/// the list drifts out of sync.
	/// </summary>
	public bool pathfinding {
		get {
			return intern_pathfinding;
		}
		private set {
			if (value != intern_pathfinding) {
				if (value) {
					GameManager.AddActiveLaser(this);
				} else {
					GameManager.RemoveActiveLaser(this);
				}
			}
			intern_pathfinding = value;
		}
	}

	private volatile Laser sourcelaser, parentlaser;
	private volatile List<Laser> childlaser;
	private volatile List<CubeElement> registeredcubes;

	// paramater that tells the method where its source lies.
	private Vector3 origin, dir;

	// internal data held by the laser to describe its data and path
	private volatile CubeElement currentcube;
	private volatile CubeElement origincube, raycastcube;

	// the visual representation of this laser
	private volatile LaserDraw laserdraw;

	// flag that determines whether the method is currently traveling.
	private volatile bool travel;

	// flag that determines whether the method should go away completely when it ends
	private volatile bool justdestroy;
	
	// flag that tells the method if it has been interrupted by some other method
	private volatile bool interrupted, pathfind_delay;
	
	private volatile Collider raycast_moving_hit, interrupt_collider;

	void Awake() {
		pathfinding = false;
		currentcube = null;
		pathfind_delay = false;
		changeIndex = 0;
		childlaser = new List<Laser>();
		registeredcubes = new List<CubeElement>();

		// Each laser owns its own drawer child, which carries the trigger collider that calls back
		// into Interrupt.
		GameObject drawer_obj = (GameObject) Instantiate(laserdraw_prefab);
		drawer_obj.transform.parent = transform;
		laserdraw = drawer_obj.GetComponent<LaserDraw>();
		laserdraw.SetupTarget(this);
		
		drawWidth = .5f;
	}
	
	public Laser Source() {
		return sourcelaser;
	}
	
	// methods which other classes can use to get the diagnostics of a particular emission of laser
	public Vector3 GetStartPos() { return laserdraw.start; }
	public Vector3 GetEndPos() { return laserdraw.end; }
	public float GetLength() { return laserdraw.length; }
	/// <summary>
	/// Returns a copy, so callers cannot change the list that Interrupt walks and clears.
	/// </summary>
	public List<Laser> GetChildren() { return new List<Laser>(childlaser); }

	/// <summary>
	/// Emits a travel flare.
	/// </summary>
	public void EmitTravelFlare() {
		GameObject o = ObjectPool.Instantiate(ObjectPool.ObjType.travelFlare);
		o.GetComponent<TravelFlare>().Initialize(this, laserColor, .5f);
	}

	IEnumerator GenerateTravelFlare() {
		for (;;) {
			EmitTravelFlare();
			yield return new WaitForSeconds(.25f);
		}
	}

	/// <summary>
	/// Saves its arguments so Reactivate can replay the same emission after an interrupt.
	/// </summary>
	public void StartEmission(CubeElement origincube, Vector3 dir, Color laserColor, Laser source = null) {
		/// <summary>
		/// Starts an emission of laser
		/// The method needs to be setup in the following way;
		///     Know what cube to start emitting from
		///     Know what direction to go
		/// with this information, the method will start traveling in that direction from its cube until
		/// it hits something or decides to stop by itself.
		/// </summary>

#region init
		this.laserColor = laserColor;
		laserdraw.SetColor(laserColor);

		save_origincube = origincube;
		save_dir = dir;
		save_source = source;

		origin = origincube.transform.position;
		pathfinding = true;
		this.origincube = currentcube = origincube;
		this.dir = dir;

		// Every child points to the root emitter, so HasSource can spot a beam that has come back
		// to its own source.
		if (source) {
			sourcelaser = source.Source();
		} else {
			sourcelaser = this;
		}

		parentlaser = source;
		origincube.RegisterLaser(this, changeIndex);
		registeredcubes.Add(origincube);
#endregion
		// flag up and kick start the process. booyah. yeah. yeah. yeah.
		travel = true;
		// Only one Travel coroutine may run per laser, because two would share the same cursor
		// fields.
		StopAllCoroutines();
		StartCoroutine(Travel());

		// if we are the source block then we play the travel flare animation
		if (source == null) StartCoroutine(GenerateTravelFlare());
	}
	
	/// <summary>
	/// A hit on the origin cube destroys this laser. A hit on another cube of the same block is
	/// handed up to the parent, so the whole branch from that block is rebuilt. A hit anywhere else
	/// retracts and re-emits this laser.
	/// </summary>
	public void InterruptCube(CubeElement interrupting_cube, bool destroyed = false) {
		changeIndex++;
		if (origincube == interrupting_cube) {
			Interrupt(true);
		} else if (interrupting_cube.parentBlock == origincube.parentBlock) {
			if (parentlaser && parentlaser.gameObject.active) {
				parentlaser.InterruptCube(interrupting_cube, false);
			} else {
				Interrupt(true);
			}
		} else {
			Interrupt(false);
		}
	}
	
	public void Reactivate() {
		// A laser marked for destruction must not come back to life.
		if (justdestroy) return;
		// Makes the restarted Travel wait 0.1 s before its first step.
		pathfind_delay = true;

		foreach (var cube in registeredcubes) {
			cube.UnregisterLaser(this, changeIndex);
		}

		pathfinding = false;
		currentcube = null;
		
		registeredcubes.Clear();
		childlaser.Clear();
		
		StartEmission(save_origincube, save_dir, laserColor, save_source);
	}

	CubeElement save_origincube;
	Vector3 save_dir;
	Laser save_source;
	
	/// <summary>
	/// This method is designed to be called on a laser to ask it to destroy and clean up its mess.
	/// </summary>
	public void Interrupt(bool justdestroy, Collider hit_c = null) {
		changeIndex++;
		// Once a laser is marked for destruction, later interrupts cannot downgrade it to a
		// restart. The changeIndex bump above still happens.
		if (this.justdestroy) return;
		
		// store info about this interrupt collider so we know what to do when we actually stop.
		interrupt_collider = hit_c;
		
		// make sure to interrupt all of our children from traveling and destroying/recycling themselves right away.
		foreach (var laser in childlaser) {
			// Children are always destroyed; they are made again when this laser re-emits and
			// splits.
			laser.Interrupt(true);
		}

		// now, we've removed ourselves from the coroutine so we ought to clear the list of
		// our children too.
		childlaser.Clear();
		
		// get the parentLaser outta there
		parentlaser = null;
		
		// this makes our current internal raycast stop and then clear itself.
		this.justdestroy = justdestroy;
		// Travel notices this only at its next loop check, so cleanup happens after a delay inside
		// the coroutine.
		travel = false;
	}

	/// <summary>
	/// This method handles the passing of laser from one block to another, using the power
	/// of recursion to make for a cool looking laser web.
	/// </summary>
	IEnumerator Travel() {
		// setup a flag now so we know stuff
		while (travel) {
			// The wait is skipped when the flag is cleared, which happens after a moving hit so
			// the next check comes sooner.
			if (pathfind_delay) {
				yield return new WaitForSeconds(.1f);
			}

			pathfind_delay = false;
			raycast_moving_hit = null;
			// if the pathfinding flag is still up, we need to keep on going!
			if (pathfinding) {
				
				// case 1: our current cube is not null.
				if (currentcube != null) {
					// sub case 1.1: we found that our current cube is unavailable, we need to halt and reset the search.
					if (currentcube.transform.position.y >= GameManager.blocksHeight) {
						pathfinding = false;
						raycastcube = currentcube;
						currentcube = null;
					} else {
						// sub case 1.2: our cube seems good. try to find another cube.
						var front = currentcube.GetCubeAt(dir);
						// The two perpendicular directions: for a direction of (1,0) they are
						// (0,-1) and (0,1).
						var side0 = currentcube.GetCubeAt(new Vector2(-dir.y,-dir.x));
						var side1 = currentcube.GetCubeAt(new Vector2(dir.y,dir.x));
						
						if (front != null) { // case 2.1: We found a good cube and we should continue to travel in that direction
							// first set our current cube, which we use as a target for our laser, to this cube.
							currentcube = front;
					
							// now, check to see if the cube is containing some kind of laser redirection device.
							if (currentcube.HasSource(sourcelaser)) {
								// The beam has reached a cube that holds its own source, so it
								// stops and plays the hiss effect.
								pathfinding = false;
								currentcube.RegisterLaser(this, changeIndex);
								registeredcubes.Add(currentcube); // keep track of our path 
								var o = (GameObject) Instantiate(hiss_prefab);
								o.transform.position = currentcube.transform.position;
							} else {
								// otherwise register our trace to the cube and keep on going.
								currentcube.RegisterLaser(this, changeIndex);
								registeredcubes.Add(currentcube); // keep track of our path 
							}
							
							// set our draw length to the new cube.
							laserdraw.Position(origin, currentcube.transform.position);
						} else if ((side0 != null) || (side1 != null)) { // case 2.2: We found no cubes and its time to stop traveling
							// in case 2.2, this is our "Split Off" case. this case handles all fragmentation
							// emissions. we handle this by calling all path-capable cubes to split a new laser life out.
							// by doing this, we maintain our calling hierarchy and create the recursive laser web.

							if (side0 != null) {
								// Both sides can split at once, giving two children.
								childlaser.Add(currentcube.Refract(side0, new Vector2(-dir.y,-dir.x), this));
							}

							if (side1 != null) {
								childlaser.Add(currentcube.Refract(side1, new Vector2(dir.y,dir.x), this));
							}

							pathfinding = false;
						} else { // case 1.3: we didn't find enough free cubes and we ought to raycast the laser to a cube.
							raycastcube = currentcube;
							currentcube = null;
						}
					}
				}

				// case 2: our current cube is null. This means we're raycasting.
				if (currentcube == null) {
					// shoot a raycast from our current endpos to a maximum distance. if we hit something,
					// ready ourselves for the next volley of laser travel
					RaycastHit hitinfo;
					// Only layer 8 is hit. This assumes every collider on that layer has a
					// CubeElement.
					if (Physics.Raycast(new Ray(raycastcube.transform.position, dir), out hitinfo, maxRayLength, 1 << 8)) {
						// assume the hit information could be a cube.
						var hitcube = hitinfo.collider.gameObject.GetComponent<CubeElement>();

						// if it is, we will set it to our current cube and move on!
						if (!hitcube.IsMoving()) {
							currentcube = hitcube;

							// did we find a laser source?!
							if (currentcube.HasSource(sourcelaser)) {
								pathfinding = false; // we don't want to emit from this block cause it's the source
								currentcube.RegisterLaser(this, changeIndex);
								registeredcubes.Add(currentcube); // keep track of our path 
								var o = (GameObject) Instantiate(hiss_prefab);
								o.transform.position = currentcube.transform.position;
							} else {
								currentcube.RegisterLaser(this, changeIndex);
								registeredcubes.Add(currentcube); // keep track of our path 
							}
							
							// set our draw length to the new cube.
							laserdraw.Position(origin, currentcube.transform.position);
						} else { // the cube we hit is still moving.
							// draw the laser to it
							laserdraw.Position(origin, hitinfo.point);

							// we generate a raycast_moving_hit to force this coroutine to run the next
							// frame so it can check for the collider
							raycast_moving_hit = hitinfo.collider;
						}
					} else {
						// we didn't hit anything, so this is our end point. reset the search routine
						pathfinding = false;
						laserdraw.Position(origin, origin + dir*maxRayLength);
					}
				}
			} else {
				// in case we are NOT pathfinding, we handle the possibility of this laser being orphaned
				// an orphaned laser has started our search but for some reason doesn't have any children
				// left (this is a very bad situation) and our origin cube has become disassociated with it.
				if (childlaser.Count == 0 && currentcube != null && !currentcube.gameObject.active) {
					if (parentlaser && parentlaser.gameObject.active) {
						parentlaser.Interrupt(false);
					} else {
						Interrupt(true);
					}
				}
			}
			
			// route laser collider
			if (raycast_moving_hit != null) {
				// we need to speed up our waiting so that if we're dealing with a bad raycast, we need to yield
				// faster and check more often.
				pathfind_delay = false;
				yield return new WaitForFixedUpdate();
			} else {
				// wait a bit before generating new travel goals.
				yield return new WaitForSeconds(.05f);
			}
		}
		
		// this is the point that the laser kills itself. as such, we need to 
		// reverse our travel response by retracting to our origin point
		# region destroy laser
		changeIndex++;
		// The trigger was the moving cube this laser was already aiming at, so it resumes travel
		// instead of being torn down.
		if (raycast_moving_hit != null && interrupt_collider == raycast_moving_hit && !justdestroy) {
			travel = true;
			parentlaser = save_source;
			StartCoroutine(Travel());
		} else {
			foreach (var cube in registeredcubes) {
				cube.UnregisterLaser(this, changeIndex);
			}
			
			foreach (var laser in childlaser) {
				laser.Interrupt(true);
			}

			// The loop above already interrupted the children, and Recycle clears the lists
			// afterwards.
			if (justdestroy) {
				pathfinding = false;
				Recycle();
			} else {
				Reactivate();
			}
		}
		
		#endregion
	}
}
