using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Keeps track of generating blocks in levels.
/// </summary>
public class BlockGenerator : MonoBehaviour {

	/// <summary>
	/// Prefab for the block.
	/// </summary>
	public GameObject blockElement_prefab;
	/// <summary>
	/// Prefab for the block's cube detector.
	/// </summary>
	public GameObject cubeDetector_prefab;

	/// <summary>
	/// The width of the level grid.
	/// </summary>
	public int w;
	/// <summary>
	/// The height of the level grid.
	/// </summary>
	public int h;

	/// <summary>
	/// A map of the state of the space inside the grid.
	/// </summary>
	private int[,] stateMap;
	/// <summary>
	/// The number of occupied grid cubes in the space.
	/// </summary>
	private int occupied = 0;

	/// <summary>
	/// The width of the grid.
	/// </summary>
	private int width;
	/// <summary>
	/// The height of the grid.
	/// </summary>
	private int height;

	/// <summary>
	/// The list of currently allowable blocks.
	/// </summary>
	private List<BlockType[,]> genBlockList;

	/// <summary>
	/// List of block modifiers, defined in Unity.
	/// </summary>
	public List<BlockModifier> blockModifiers;

	/// <summary>
	/// Static method to temporarily suspend all block generation. Enabling or disabling single generators is more difficult.
	/// </summary>
	public static bool temporarySuspend = false;

	/// <summary>
	/// Initialize the block list.
	/// </summary>
	void Awake() {
		genBlockList = new List<BlockType[,]>();
	}

	/// <summary>
	/// Set up the space within the grid.
	/// </summary>
	/// <param name="width">Width.</param>
	/// <param name="height">Height.</param>
	public void Setup(int width, int height) {
		this.width = width;
		this.height = height;
		// Indexed [y, x]; detector rows are flipped below, so row 0 here is the top of the grid.
		stateMap = new int[height, width];
		occupied = 0;

		// the space within the grid is divided to smaller cubes for legibility, attach cube detector to each of these
		for(int y = 0; y < height; y++) {
			for(int x = 0; x < width; x++) {
				stateMap[y,x] = 0;

				GameObject detector = ((GameObject)Instantiate(cubeDetector_prefab));
				CubeDetector det = detector.GetComponent<CubeDetector>();
				det.transform.parent = transform;
				det.transform.localPosition = new Vector3(x, y, transform.position.z);
				det.x = x;
				// Detectors are placed bottom-up but indexed top-down, so placed row 0 of a
				// 10-high grid maps to state row 9.
				det.y = height - y - 1;
				det.gen = this;
			}
		}
	}

	/// <summary>
	/// Start the level generation coroutine.
	/// </summary>
	public void StartGeneration() {
		StartCoroutine(AttemptGenerate());
	}

	/// <summary>
	/// Stop the level generation coroutine.
	/// </summary>
	public void StopGeneration() {
		StopAllCoroutines();
	}

	/// <summary>
	/// Placeholder for a burst of block generation; currently does nothing.
	/// </summary>
	public void BurstGeneration() {
	}

	/// <summary>
	/// Adds a block to the list of blocks that are allowed to be generated.
	/// </summary>
	/// <param name="shape">Shape of the block.</param>
	/// <param name="weight">Weight of the block</param>
	public void AddBlockShape(BlockType[,] shape, int weight) {
		// Each entry is added weight times, so a weight of 3 triples the shape's chance; a
		// negative weight would never end.
		while(weight-- != 0)
			genBlockList.Add(shape);
	}

	/// <summary>
	/// Adds variations of rotations and mirroring of the block shape to the list of allowable blocks.
	/// </summary>
	/// <param name="block">Block.</param>
	/// <param name="weight">Weight.</param>
	public void AddBlockVariations(BlockType[,] block, int weight) {
		for(int i = 0; i < 8; i++)
			AddBlockShape(BlockShapes.ModifyShape(block, (i & 1) == 0, (i & 2) == 0, (i & 4) == 0), weight);
	}

	/// <summary>
	/// Creates the laser source on the input height.
	/// </summary>
	/// <returns>The laser source.</returns>
	/// <param name="height">Height.</param>
	/// <param name="left">If set to <c>true</c> left.</param>
	public BlockElement CreateLaserSource(int height, bool left) {
		// Laser sources are placed just outside the play area on the chosen side and never fall.
		return InstantiateBlock(left ? BlockShapes.sourceRight : BlockShapes.sourceLeft, new Vector2(GameManager.MaxLevelWidth(GameManager.blocksHeight, true)*(0.7f + Ads.CameraRatio)*(left ? -1 : 1), height), false, 0f);
	}

	/// <summary>
	/// The core coroutine for the block generation. Generates a randomly selected shape with an x coordinate that is not already occupied by other blocks up to its width.
	/// </summary>
	IEnumerator AttemptGenerate() {
		while(true) {
			if(!temporarySuspend) {
				BlockType[,] block = GetRandomBlock();
				// x runs from 0 to width - 4, leaving room for the at least 4 columns checked
				// below.
				int x = Random.Range(0, width - 3);
				// At least 4 columns must be free even for narrower blocks, so spawns keep some
				// spacing.
				if(WidthFree(x, Mathf.Max(4, (int)BlockShapes.BlockSize(block).x)))
					InstantiateBlock(block, x, 0, true, 20f);
			}
			// Two fixed steps per try, giving detectors time to report the cells a new block
			// covers.
			yield return new WaitForFixedUpdate();
			yield return new WaitForFixedUpdate();
		}
	}

	/// <summary>
	/// Instantiates a block, providing a shape, a origination position and initial movement information. Modifiers are random and derived from the defined block modifiers.
	/// </summary>
	/// <returns>The block.</returns>
	/// <param name="block">Shape of the block.</param>
	/// <param name="pos">Position to spawn the block in.</param>
	/// <param name="moving">If set to <c>true</c> the block is moving in its initial position.</param>
	/// <param name="initspeed">Initial speed, only important if moving flag is set up.</param>
    public BlockElement InstantiateBlock(BlockType[,] block, Vector2 pos, bool moving = true, float initspeed = 20f) {
		BlockElement newBlockScript = ObjectPool.Instantiate(ObjectPool.ObjType.blockElement).GetComponent<BlockElement>();
		newBlockScript.transform.position = new Vector3(pos.x, pos.y, transform.position.z);

		BlockType modifier = BlockType.blockNormal;
		// Modifier probabilities are added in list order; if they total less than 1, the rest is a
		// normal block.
		float rand = Random.Range(0f, 1f);
		float probabilitySum = 0;
		foreach(BlockModifier m in blockModifiers) {
			probabilitySum += m.probability;
			if(rand < probabilitySum) {
				modifier = m.type;
				break;
			}
		}

		newBlockScript.Initialize(block, moving, initspeed, modifier);
        return newBlockScript;
	}

	/// <summary>
	/// Instantiates a block, providing a shape, a origination position and initial movement information. Modifiers are random and derived from the defined block modifiers.
	/// </summary>
	/// <returns>The block.</returns>
	/// <param name="block">Shape of the block.</param>
	/// <param name="x">X position to spawn the block in.</param>
	/// <param name="y">Y position to spawn the block in.</param>
	/// <param name="moving">If set to <c>true</c> the block is moving in its initial position.</param>
	/// <param name="initspeed">Initial speed, only important if moving flag is set up.</param>
	public BlockElement InstantiateBlock(BlockType[,] block, int x, int y = 0, bool moving = true, float initspeed = 20f) {
		Vector2 size = BlockShapes.BlockSize(block);
        // Flips y from top-down grid rows to world height and subtracts half the block height, so
        // e.g. y 0 in a 10-high grid with a 2-high block gives an offset of 9 - 1 = 8.
        return InstantiateBlock(block, new Vector2(transform.position.x + x, transform.position.y + (height - y - 1) - (int)Mathf.Round(size.y/2)), moving, initspeed);
    }
	#region Internal gameplay functionality
	/// <summary>
	/// Determines whether the column with the specified x coordinate is free.
	/// </summary>
	/// <returns>Whether the column is free.</returns>
	/// <param name="x">The x coordinate.</param>
	bool ColumnFree(int x) {
		// Columns past the right edge count as taken, so spawns cannot overflow the grid.
		if(x >= width)
			return false;

		for(int i = 0; i < height; i++)
			if(stateMap[i, x] == 1)
				return false;
		return true;
	}

	/// <summary>
	/// Determines whether a number of columns, beginning at the input x coordinate, are free.
	/// </summary>
	/// <returns>Whether the columns are free.</returns>
	/// <param name="x">The start x coordinate to check.</param>
	/// <param name="width_check">Width to check, inclusive of the start x coordinate.</param>
	bool WidthFree(int x, int width_check) {
		for(int i = 0; i < width_check; i++)
			if(!ColumnFree(x + i))
				return false;
		return true;
	}

	/// <summary>
	/// Determines whether the specified block fits into the space that is specified by the two coordinates.
	/// </summary>
	/// <returns><c>true</c> if this block fits; otherwise, <c>false</c>.</returns>
	/// <param name="block">Block.</param>
	/// <param name="x">The x coordinate.</param>
	/// <param name="y">The y coordinate.</param>
	bool Fits(BlockType[,] block, int x, int y) {
		Vector2 size = BlockShapes.BlockSize(block);
		
		// if gone out of bounds
		if(x + size.x > stateMap.GetLength(1) || y + size.y > stateMap.GetLength(0))
			return false;
		
		// check each cube within the block
		for(int yb = 0; yb < size.y; yb++) {
			for(int xb = 0; xb < size.x; xb++) {
				// evaluate cube type first but it's not important really
				if(block[(int)size.y - yb - 1, xb] != BlockType.blockNone && stateMap[yb + y, xb + x] == 1)
					return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Gets the random block from the allowable block list.
	/// </summary>
	/// <returns>The random block.</returns>
	BlockType[,] GetRandomBlock() {
		return genBlockList[Random.Range(0, genBlockList.Count)];
	}

	#endregion
	#region Access functions for the grid cubes

	/// <summary>
	/// Occupied the grid cube provided by the input grid cube detector.
	/// </summary>
	/// <param name="c">The grid cube detector.</param>
	public void Occupied(CubeDetector c) {
		stateMap[c.y, c.x] = 1;
		occupied++;
	}

	/// <summary>
	/// Frees the grid cube provided by the input grid cube detector.
	/// </summary>
	/// <param name="c">The grid cube detector.</param>
	public void Freed(CubeDetector c) {
		stateMap[c.y, c.x] = 0;
		occupied--;
	}

	/// <summary>
	/// Remove this object the hard way.
	/// </summary>
	public void Remove() {
		StopAllCoroutines();
		Destroy(gameObject);
	}
	#endregion
}
