/*
 * Acts as one cell of a multi-cell block: it shows the cell's look, tracks the lasers crossing it,
 * and forwards collisions and clicks to its parent BlockElement. Lasers come in through
 * RegisterLaser and UnregisterLaser, keyed by their Source(). Once more than one distinct source
 * crosses the cube, UpdateBurningStatus tells the parent it is burning. Update draws a twinkle and
 * a flash that fades after Flash is called. Instances are pooled: Recycle clears all per-use
 * state, and ConfigureType and ConfigureConnection set up the look and the collider for each new
 * use.
 */
using UnityEngine;
using System.Collections.Generic;

public class CubeElement : MonoBehaviour {

    public BlockType blockType { get; private set; }
    public BlockElement parentBlock { get; private set; }

    /// <summary>
    /// True while this cube has counted itself as burning on parentBlock. Toggling it only when it
    /// changes keeps the AddBurning and RemoveBurning calls paired.
    /// </summary>
    private bool burn_status;

    public GameObject explosion;
    public GameObject laser;
    public GameObject star_prefab;
    public GameObject crossExplosion_prefab;

    /// <summary>
    /// Clears the lasers, sources, change records, parent, grid index and overlays before handing
    /// the object back to the pool, so a reused cube starts out neither burning nor lit.
    /// SetBurnStatus(0) hides the glow sprite.
    /// </summary>
    public void Recycle() {
        highlight.SetVisibility (false);
        transform.parent = null;
        lasers.Clear ();
        sources.Clear ();
        laser_records.Clear ();
        looped_lasers.Clear ();
        parentBlock = null;
        burn_status = false;
        x_index = y_index = 0;
        SetBurnStatus (0);
        spr_overlayglow.gameObject.SetActive (false);
        spr_overlay.gameObject.SetActive (false);
        flashAngle = 0;
        ObjectPool.Reclaim (gameObject);
    }

    /// <summary>
    /// Cell position inside the parent block's grid, set by SetIndex. GetCubeAt adds its offsets to
    /// these.
    /// </summary>
    private int x_index;
    private int y_index;

    /// <summary>
    /// lasers holds the lasers now crossing the cube, and sources holds their distinct Source()
    /// values. laser_records keeps the latest change index per laser, so UnregisterLaser can skip
    /// removals older than the last registration.
    /// </summary>
    private List<Laser> lasers;
    private List<Laser> sources;
    private List<Laser> looped_lasers;
    private Dictionary<Laser, int> laser_records;

    private Highlight highlight;

    /// <summary>
    /// Caches child sprites by name. A missing child makes Find return null, and the GetComponent
    /// call on it then throws.
    /// </summary>
    private void Awake() {
        burn_status = false;
        lasers = new List<Laser> ();
        sources = new List<Laser> ();
        looped_lasers = new List<Laser> ();
        laser_records = new Dictionary<Laser, int> ();
        spr_prerender = transform.Find ("PrerenderSpriteLook").GetComponent<PackedSprite>();
        spr_centerglow = transform.Find ("CenterGlow").GetComponent<PackedSprite>();
        spr_glow = transform.Find ("Glow").GetComponent<PackedSprite>();
        spr_overlay = transform.Find ("OverLay").GetComponent<PackedSprite>();
        spr_overlayglow = transform.Find ("OverLayGlow").GetComponent<PackedSprite>();
        spr_overlayglow.gameObject.SetActive (false);
        spr_overlay.gameObject.SetActive (false);
        highlight = transform.Find ("Highlight").GetComponent<Highlight> ();
    }

    /// <summary>
    /// Radians, counting down from PI to 0. Sin(flashAngle) gives the flash brightness: it rises to
    /// 1 at PI/2 and falls back to 0. At 5*PI per second, a whole flash lasts 0.2 s.
    /// </summary>
    private float flashAngle;

    private PackedSprite spr_prerender;
    private PackedSprite spr_centerglow;
    private PackedSprite spr_glow;
    private PackedSprite spr_overlay;
    private PackedSprite spr_overlayglow;

    private void Update() {
        // twinkling
        float twinkle = Mathf.Sin ((transform.position.x + transform.position.y) / 5 + Time.realtimeSinceStartup * 3);
        // Only the top of the sine wave shows, rescaled to 0..1. For example, a sine of 0.95 gives
        // (0.95-0.9)*10 = 0.5. Because the phase includes x+y, the glint sweeps diagonally across
        // the cubes.
        if (twinkle > 0.9f) {
            twinkle = (twinkle - 0.9f) * 10;
        } else {
            twinkle = 0;
        }

        // Whichever is brighter wins, the twinkle or the flash.
        twinkle = Mathf.Max (twinkle, Mathf.Sin (flashAngle));

        if (twinkle == 0) {
            spr_centerglow.gameObject.active = false;
        } else {
            spr_centerglow.gameObject.active = true;
            // The glow is white with no laser source and reddish once at least one source crosses
            // the cube.
            if (sources.Count == 0) {
                spr_centerglow.SetColor (new Color (1, 1, 1, twinkle));
            } else {
                spr_centerglow.SetColor (new Color (1, 0.5f, 0.5f, twinkle));
            }
        }

        flashAngle -= Time.deltaTime * Mathf.PI * 5;
        if (flashAngle < 0)
            flashAngle = 0;

        // The cross-explosion overlay jitters up to 0.05 and rescales between 2.4 and 2.6 every
        // frame. ConfigureType puts both back to their defaults.
        if (blockType == BlockType.blockCrossExplosion) {
            spr_overlayglow.transform.localPosition = new Vector3(
                Random.Range(-0.05f, 0.05f),
                Random.Range(-0.05f, 0.05f),
                spr_overlayglow.transform.localPosition.z);

            spr_overlayglow.transform.localScale = Vector3.one * Random.Range(2.4f, 2.6f);
        }
    }

    public void SetHighlight(bool visibility){
        highlight.SetColor (Color.white);
        highlight.SetVisibility (visibility);
    }

    /// <summary>
    /// stat runs from 0 (black) to 1, fading toward a random shade between red and orange. The
    /// random rotation and scale on each call make repeated calls flicker. With stat 0 the glow is
    /// hidden. A negative stat leaves its active state as it was.
    /// </summary>
    public void SetBurnStatus( float stat ){
        spr_glow.Color = Color.Lerp (Color.black, Color.Lerp (Color.red, new Color (1, 0.2f, 0.0f), Random.Range (0f, 1f)), stat);
        spr_glow.transform.eulerAngles = new Vector3 (0, 0, Random.Range (0, 360));
        if (stat == 0) {
            spr_glow.gameObject.active = false;
        }
        if (stat > 0) {
            spr_glow.gameObject.active = true;
        }
        spr_glow.transform.localScale = Vector3.one * Random.Range(0.8f,1.2f);
    }

    public void SetColor(Color c) {
        spr_prerender.Color = c;
    }

    /// <summary>
    /// Burning means more than one distinct laser source. The state is left untouched when the cube
    /// has no parent, when the parent is burnResistant, or when the cube sits above
    /// GameManager.blocksHeight.
    /// </summary>
    public void UpdateBurningStatus() {
        if (!parentBlock)
            return;
        if (parentBlock.burnResistant)
            return;
        if (transform.position.y > GameManager.blocksHeight)
            return;

        if (burn_status != (sources.Count > 1)) {
            burn_status = !burn_status;
            if (burn_status) {
                parentBlock.AddBurning ();
            } else {
                parentBlock.RemoveBurning ();
            }
        }
    }

    
    /// <summary>
    /// Contacts between cubes of the same block are ignored.
    /// </summary>
    private void OnTriggerEnter(Collider c) {
        if (c.tag == "Cube") {
            CubeElement ce = c.GetComponent<CubeElement>();
            if( ce.parentBlock == parentBlock ) {
                return;
            }
            if (!ce.IsMoving ()) {
                // Only the upper cube of the pair reacts. It stops its own block and links the two
                // blocks both ways, the lower through AddNotify and the upper through AddNotifier.
                // If the cube below is still moving, the upper block only resets its speed.
                if( c.transform.position.y < transform.position.y ) {
                    ce.NotifyMe(parentBlock);
                    parentBlock.StopMoving();
                    parentBlock.AddNotifier(ce.parentBlock);
                }
            }else{
                if (ce.IsMoving ()) {
                    if (c.transform.position.y < transform.position.y)
                        parentBlock.ResetSpeed ();
                }
            }
        }else if(c.tag == "CubeFloor"){
            // Landing on the floor registers the block with that Floor, so RemoveFloor can later
            // reach it through FloorNotify.
            c.GetComponent<Floor>().NotifyMe(parentBlock);
            parentBlock.SetFloor(c.GetComponent<Floor>());
            parentBlock.StopMoving();
        }
    }

    public void NotifyMe(BlockElement obj) {
        parentBlock.AddNotify(obj);
    }

    /// <summary>
    /// When the block moves, every laser crossing this cube is cut.
    /// </summary>
    public void NotifyMove() {
        InterruptLasers ();
    }

    public bool IsMoving() {
        return parentBlock.IsMoving();
    }

    public void OnMouseDown() {
        PlayerDestroy();
    }

    /// <summary>
    /// The block type is passed along so the parent can react to the kind of cell that was clicked.
    /// </summary>
    public void PlayerDestroy() {
        if (parentBlock) {
            parentBlock.Clicked (blockType);
        }
    }

    public void OnMouseOver() {
        if (parentBlock)
            parentBlock.Focused ();
    }

    public void SetParentBlock(BlockElement parent) {
        parentBlock = parent;
    }

    /// <summary>
    /// Walks a copy, so the loop stays valid if InterruptCube changes this cube's list. destroyed
    /// tells each laser whether the cube is going away or only moving.
    /// </summary>
    private void InterruptLasers(bool destroyed=false) {
        List<Laser> lasers_tmp = new List<Laser> (lasers);
        foreach (Laser l in lasers_tmp) {
            l.InterruptCube (this, destroyed);
        }
        lasers.Clear ();
    }

    /// <summary>
    /// The glass effect always plays. force skips the star and cross-explosion spawns. A star
    /// bursts only when not burned. A cross explosion gets a scoreModifier of 1.5 when burned and
    /// -0.5 otherwise.
    /// </summary>
    public void Explode(bool burned=false, bool force=false) {
        InterruptLasers (true);

        GameObject g_expl = ObjectPool.Instantiate (ObjectPool.ObjType.glassExplosion);
        g_expl.transform.position = transform.position;

        if (!force) {
            if (blockType == BlockType.blockStar) {
                Star st = ((GameObject)Instantiate (star_prefab)).GetComponent<Star> ();
                st.Initialize (transform.position);
                if (!burned) {
                    st.StartCoroutine (st.Burst ());
                }
            }

            if (blockType == BlockType.blockCrossExplosion) {
                var crossExplosion = (Instantiate(crossExplosion_prefab) as GameObject).GetComponent<CrossExplosion>();
                crossExplosion.transform.position = transform.position;
                crossExplosion.scoreModifier = burned ? 1.5f : -0.5f;
            }
        }
    }

    /// <summary>
    /// Cuts the lasers as a destroyed cube, with no effects and no spawns.
    /// </summary>
    public void SilentDestroy() {
        InterruptLasers (true);
    }

    /// <summary>
    /// Looks up a neighbour by grid offset. The casts cut toward zero, so from index (2,3), an
    /// offset of (1,0) asks for (3,3) and an offset of (0.9,0) asks for (2,3).
    /// </summary>
    public CubeElement GetCubeAt( Vector2 relativepos ) {
        if (!parentBlock) {
            return null;
        }

        return parentBlock.GetElement (x_index + (int)relativepos.x, y_index + (int)relativepos.y);
    }

    public void SetIndex( int x_index, int y_index ) {
        this.x_index = x_index;
        this.y_index = y_index;
    }

    /// <summary>
    /// Starts a new pooled laser at this cube in dir, carrying the color and source of the incoming
    /// laser.
    /// </summary>
    public Laser Refract( CubeElement to, Vector2 dir , Laser source ) {
        GameObject l = ObjectPool.Instantiate (ObjectPool.ObjType.laser);
        Laser l_laser = l.GetComponent<Laser>();
        l_laser.StartEmission (this, dir, source.laserColor, source);
        return l_laser;
    }

    /// <summary>
    /// changeIndex is stored so that a later UnregisterLaser with an older index cannot undo this
    /// registration.
    /// </summary>
    public void RegisterLaser(Laser l, int changeIndex) {
        // Removing before adding overwrites the change index of a laser registered again; a plain
        // Add would throw on a duplicate key, and the laser is listed once.
        laser_records.Remove (l);
        laser_records.Add (l, changeIndex);
        if (!lasers.Contains (l)) {
            lasers.Add (l);
        }
        if (!sources.Contains (l.Source ())) {
            sources.Add (l.Source ());
        }
        if (sources.Count > 1) {
            UpdateBurningStatus();
        }
    }

    /// <summary>
    /// A removal older than the recorded registration is skipped. For example, after registering
    /// with 5, an unregister with 4 is ignored, while one with 5 or more goes ahead. The record
    /// stays after removal, so lower indexes keep being ignored.
    /// </summary>
    public void UnregisterLaser(Laser l, int changeIndex) {
        if (!laser_records.ContainsKey (l) || changeIndex < laser_records [l])
            return;
        lasers.Remove (l);
        bool sourceGone = true;
        // The source is dropped only when no remaining laser shares it.
        foreach (Laser remaining in lasers) {
            if (remaining.Source () == l.Source ()) {
                sourceGone = false;
            }
        }
        if (sourceGone) {
            sources.Remove (l.Source());
        }
        if (sources.Count < 2) {
            UpdateBurningStatus();
        }
    }

    /// <summary>
    /// Checks the lasers themselves rather than the sources list, so it matches only sources that
    /// still have a laser crossing the cube.
    /// </summary>
    public bool HasSource( Laser source ) {
        foreach (Laser registered_laser in lasers) {
            if (registered_laser.Source () == source)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Ignored while a flash is still fading.
    /// </summary>
    public void Flash() {
        if (flashAngle == 0)
            flashAngle = Mathf.PI;
    }

    /// <summary>
    /// Normal cells have no overlay, and cross-explosion cells use the glow overlay instead of the
    /// plain one. Reinforced and cross-explosion cells put the overlay at z -0.85, and other cells
    /// at z 1. animationIndex picks the overlay animation. A type not listed in the switch shows
    /// the plain overlay with the defaults.
    /// </summary>
    public void ConfigureType( BlockType type ) {
        this.blockType = type;

        bool isGlowing = false;
        bool hasOverlay = true;
        bool isReinforced = false;
        int animationIndex = 0;

        switch (type) {
        case BlockType.blockNormal:
            hasOverlay = false;
            break;
        case BlockType.blockStar:
            isReinforced = false;
            animationIndex = 0;
            break;
        case BlockType.blockReinforced:
            isReinforced = true;
            animationIndex = 1;
            break;
        case BlockType.blockCrossExplosion:
            isReinforced = true;
            animationIndex = 0;
            isGlowing = true;
            break;
        }

        spr_overlayglow.transform.localPosition = new Vector3 (0, 0, spr_overlayglow.transform.localPosition.z);
        spr_overlayglow.transform.localScale = Vector3.one;

        spr_overlay.gameObject.SetActive( hasOverlay && !isGlowing);
        spr_overlayglow.gameObject.SetActive( hasOverlay && isGlowing);

        PackedSprite spr = (isGlowing ? spr_overlayglow : spr_overlay);

        spr.transform.localPosition = new Vector3 (0, 0, isReinforced ? -0.85f : 1);
        spr.PlayAnim (0, animationIndex);
    }

    /// <summary>
    /// The eight neighbour flags form a frame index from u=1 up to ul=128. For example, u and r
    /// give 5, and the range is 0..255. The highlight only uses the four orthogonal sides.
    /// </summary>
    public void ConfigureConnection( bool u, bool ur, bool r, bool dr, bool d, bool dl, bool l, bool ul ) {
        spr_glow.gameObject.active = false;

        spr_prerender.PlayAnim (0,
                               (ul? 128:0) +
                               (l ? 64:0) +
                               (dl ? 32:0) +
                               (d ? 16:0) +
                               (dr ? 8:0) +
                               (r ? 4:0) +
                               (ur ? 2:0) +
                               (u ? 1:0));

        highlight.Configure (l,r,u,d);
        highlight.SetColor (Color.red);

        flashAngle = 0;

        BoxCollider coll = GetComponent<BoxCollider> ();

        float sizex = 0;
        float sizey = 0;
        float centerx = 0;
        float centery = 0;

        // An open side is pulled in by 0.01. Along x, a lone cube spans -0.49..0.49. With only l
        // it spans -0.51..0.49, and with both sides it spans -0.5..0.5. The y axis works the same
        // way, with u on the positive side.
        if (!l && !r) {
            sizex = 0.98f;
        } else {
            sizex = 1f;
        }

        if (l && !r) {
            centerx = -0.01f;
        }
        if (!l && r) {
            centerx = 0.01f;
        }

        if (!u && !d) {
            sizey = 0.98f;
        } else {
            sizey = 1f;
        }

        if (u && !d) {
            centery = 0.01f;
        }
        if (!u && d) {
            centery = -0.01f;
        }
        coll.size = new Vector3 (sizex, sizey, coll.size.z);
        coll.center = new Vector3 (centerx, centery, coll.center.z);
    }
}
