using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Static class for predefined block shapes, modifications and encoding and decoding functionality.
/// </summary>
public static class BlockShapes {
	
	/// <summary>
	/// List of types that can be overwritten by block modifiers, i.e. those that are not special in nature.
	/// </summary>
	private static List<BlockType> overwriteTypes = new List<BlockType>() {BlockType.blockNormal, BlockType.blockCrossExplosion, BlockType.blockStar};

	// Predefined standard shapes
	public static BlockType[,] single 		= new BlockType[,] {
		{BlockType.blockNormal}
	};

	public static BlockType[,] sourceUp 	= new BlockType[,] {
		{BlockType.blockLaserUp}
	};
	public static BlockType[,] sourceRight 	= new BlockType[,] {
		{BlockType.blockLaserRight}
	};
	public static BlockType[,] sourceDown 	= new BlockType[,] {
		{BlockType.blockLaserDown}
	};
	public static BlockType[,] sourceLeft 	= new BlockType[,] {
		{BlockType.blockLaserLeft}
	};

	public static BlockType[,] twopiece 	= new BlockType[,] {
		{BlockType.blockNormal, BlockType.blockNormal}
	};
	public static BlockType[,] threepiece 	= new BlockType[,] {
		{BlockType.blockNormal, BlockType.blockNormal, BlockType.blockNormal}
	};
	public static BlockType[,] corner 		= new BlockType[,] {
		{BlockType.blockNormal, BlockType.blockNormal}, 
		{BlockType.blockNormal, BlockType.blockNone}
	};
	public static BlockType[,] cube 		= new BlockType[,] {
		{BlockType.blockNormal, BlockType.blockNormal}, 
		{BlockType.blockNormal, BlockType.blockNormal}
	};
	
	public static BlockType[,] z 			= new BlockType[,] {
		{BlockType.blockNormal, BlockType.blockNormal, BlockType.blockNormal}, 
		{BlockType.blockNone, BlockType.blockNormal, BlockType.blockNone}
	};
	public static BlockType[,] n 			= new BlockType[,] {
		{BlockType.blockNone, BlockType.blockNormal, BlockType.blockNormal}, 
		{BlockType.blockNormal, BlockType.blockNormal, BlockType.blockNone}
	};
	public static BlockType[,] l 			= new BlockType[,] {
		{BlockType.blockNone, BlockType.blockNone, BlockType.blockNormal}, 
		{BlockType.blockNormal, BlockType.blockNormal, BlockType.blockNormal}
	};
	public static BlockType[,] i 			= new BlockType[,] {
		{BlockType.blockNormal, BlockType.blockNormal, BlockType.blockNormal, BlockType.blockNormal}
	};
	public static BlockType[,] cross 		= new BlockType[,] {
		{BlockType.blockNone, BlockType.blockNormal, BlockType.blockNone}, 
		{BlockType.blockNormal, BlockType.blockNormal, BlockType.blockNormal}, 
		{BlockType.blockNone, BlockType.blockNormal, BlockType.blockNone}
	};
	public static BlockType[,] cube3x3 		= new BlockType[,] {
		{BlockType.blockNormal, BlockType.blockNormal, BlockType.blockNormal}, 
		{BlockType.blockNormal, BlockType.blockNormal, BlockType.blockNormal}, 
		{BlockType.blockNormal, BlockType.blockNormal, BlockType.blockNormal}
	};

	public static BlockType[,] bigI 		= new BlockType[,] {
		{BlockType.blockNormal, BlockType.blockNormal, BlockType.blockNormal}, 
		{BlockType.blockNone, BlockType.blockNormal, BlockType.blockNone}, 
		{BlockType.blockNormal, BlockType.blockNormal, BlockType.blockNormal}
	};
	public static BlockType[,] bigZ		 	= new BlockType[,] {
		{BlockType.blockNormal, BlockType.blockNormal, BlockType.blockNone}, 
		{BlockType.blockNone, BlockType.blockNormal, BlockType.blockNone}, 
		{BlockType.blockNone, BlockType.blockNormal, BlockType.blockNormal}
	};
	public static BlockType[,] C 			= new BlockType[,] {
		{BlockType.blockNormal, BlockType.blockNormal}, 
		{BlockType.blockNormal, BlockType.blockNone}, 
		{BlockType.blockNormal, BlockType.blockNormal}
	};

	/// <summary>
	/// Converts all possibly overwritable cube types to the input type.
	/// </summary>
	/// <returns>The shape, converted.</returns>
	/// <param name="orig">The shape to convert from.</param>
	/// <param name="type">The type to convert all possible to.</param>
	public static BlockType[,] ApplyType(BlockType[,] orig, BlockType type) {
		// initialize sizes and output
		int h = orig.GetLength(0), w = orig.GetLength(1);
		BlockType[,] shape = new BlockType[h, w];

		// for all cubes in target shape, if overwritable, overwrite
		for(int y = 0; y < h; y++)
			for(int x = 0; x < w; x++)
				if(overwriteTypes.Contains(orig[y,x]))
					shape[y,x] = type;
				else
					shape[y,x] = orig[y,x];

		return shape;
	}

	/// <summary>
	/// Converts the specified number of possibly overwritable cube types randomly to the input type.
	/// </summary>
	/// <returns>The shape.</returns>
	/// <param name="orig">The shape to convert from.</param>
	/// <param name="type">The type to convert all possible to.</param>
	/// <param name="count">How many cubes to convert.</param>
	public static BlockType[,] ApplyTypeRandom(BlockType[,] orig, BlockType type, int count = 1) {
		// initialize sizes and outputs
		int h = orig.GetLength(0), w = orig.GetLength(1);
		int overwritable = 0; // keep count of overwritable cube types
		BlockType[,] shape = new BlockType[h, w];

		// initialize output
		for(int y = 0; y < h; y++)
			for(int x = 0; x < w; x++) {
				shape[y,x] = orig[y,x];
				// Only normal cubes count here, not all the types ApplyType treats as replaceable.
				if(orig[y,x] == BlockType.blockNormal)
					overwritable++;
			}

		// Capped at the number of normal cubes so the random search below always ends.
		count = Mathf.Min(count, overwritable);
		while(count > 0) {
			int x = UnityEngine.Random.Range(0, w);
			int y = UnityEngine.Random.Range(0, h);

			// if cube at [x,y] overwritable, i.e. normal type, turn it into the input type
			if(shape[y,x] == BlockType.blockNormal) {
				shape[y,x] = type;
				--count;
			}
		}

		return shape;
	}
	
	/// <summary>
	/// Rotate and mirror the input shape. Selection is arbitrary.
	/// </summary>
	/// <returns>The shape, modified.</returns>
	/// <param name="orig">The shape to modify from.</param>
	/// <param name="rotate">Whether to rotate the input.</param>
	/// <param name="horFlip">Whether to mirror the input horizontally.</param>
	/// <param name="verFlip">Whether to mirror the input vertically.</param>
	public static BlockType[,] ModifyShape(BlockType[,] orig, bool rotate, bool horFlip, bool verFlip) {
		// make rotation and size change
		BlockType[,] shape;
		// Rotation here is a transpose; with the two flips it still reaches all 8 orientations.
		if(rotate) {
			shape = new BlockType[orig.GetLength(1), orig.GetLength(0)];
			for(int y = 0; y < orig.GetLength(0); y++)
				for(int x = 0; x < orig.GetLength(1); x++)
					shape[x,y] = orig[y,x];
		}
		else {
			shape = new BlockType[orig.GetLength(0), orig.GetLength(1)];
			for(int y = 0; y < orig.GetLength(0); y++)
				for(int x = 0; x < orig.GetLength(1); x++)
					shape[y,x] = orig[y,x];
		}
		
		// flip horizontally if needed
		if(horFlip)
			for(int y = 0; y < shape.GetLength(0)/2; y++)
				for(int x = 0; x < shape.GetLength(1); x++) {
					BlockType t = shape[y,x];
					shape[y,x] = shape[shape.GetLength(0)-y-1,x];
					shape[shape.GetLength(0)-y-1,x] = t;
				}
		// flip vertically if needed
		if(verFlip)
			for(int y = 0; y < shape.GetLength(0); y++)
				for(int x = 0; x < shape.GetLength(1)/2; x++) {
					BlockType t = shape[y,x];
					shape[y,x] = shape[y,shape.GetLength(1)-x-1];
					shape[y,shape.GetLength(1)-x-1] = t;
				}
		return shape;
	}

	/// <summary>
	/// Block size from the block shape.
	/// </summary>
	/// <returns>The size.</returns>
	/// <param name="block">Block.</param>
	public static Vector2 BlockSize(BlockType[,] block) {
		return new Vector2(block.GetLength(1), block.GetLength(0));
	}

	/// <summary>
	/// Maximum block height from a list of block shape info.
	/// </summary>
	/// <returns>The block height.</returns>
	/// <param name="blocks">Blocks.</param>
	public static int MaxBlockHeight(List<BlockShapeInfo> blocks) {
		int max = 0;
		foreach(BlockShapeInfo b in blocks) {
			int h = (int)BlockSize(b.shape).y;
			if(h > max)
				max = h;
		}
		return max;
	}

	/// <summary>
	/// Encode the input block shape info into a string, separated by the input char.
	/// </summary>
	/// <returns>The encoded string.</returns>
	/// <param name="block">Block.</param>
	/// <param name="separator">Separator.</param>
	public static string Encode(BlockShapeInfo block, char separator) {
		string str = string.Empty;

		Vector2 size = BlockSize(block.shape);
		str += (int)size.x;
		str += separator;
		str += (int)size.y;
		str += separator;
		str += block.autoVariations;
		str += separator;
		for(int y = 0; y < size.y; y++) {
			for(int x = 0; x < size.x; x++)
				str += (int)block.shape[y,x];
			str += separator;
		}

		return str;
	}

	/// <summary>
	/// Decode the specified encoded string and separator char to a block shape info.
	/// </summary>
	/// <param name="encoded">Encoded string.</param>
	/// <param name="separator">Separator char.</param>
	public static BlockShapeInfo Decode(string encoded, char separator = ',') {
		string[] decoded = encoded.Split(separator);
		Vector2 size = new Vector2(int.Parse(decoded[0]), int.Parse(decoded[1]));
		// Matches bool's text form "True" as written by Encode.
		bool autoVariations = decoded[2] == "True";

		BlockType[,] shape = new BlockType[(int)size.y, (int)size.x];
		for(int y = 0; y < size.y; y++)
			for(int x = 0; x < size.x; x++)
				shape[y,x] = (BlockType)int.Parse(decoded[3+y][x].ToString());

		return new BlockShapeInfo(shape, autoVariations);
	}
}
