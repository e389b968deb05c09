/*
 * Small value types for level data: a laser's height and side, a block type with its probability,
 * and a block shape grid with an auto-variations flag.
 */
using System;

public struct LaserPos {
	public int height;
	public bool left;
	
	public LaserPos(int height, bool left) {
		this.height = height;
		this.left = left;
	}
}

public struct BlockModifier {
	public float probability;
	public BlockType type;
	
	public BlockModifier(float probability, BlockType type) {
		this.probability = probability;
		this.type = type;
	}
	
	/// <summary>
	/// Parses what Encode writes, the probability, a '|', then the type's integer, in invariant
	/// culture so the decimal point reads the same everywhere; for example, "0.25|3".
	/// </summary>
	public BlockModifier(string encoded) {
		string[] parts = encoded.Split('|');
		probability = float.Parse(parts[0], System.Globalization.CultureInfo.InvariantCulture);
		type = (BlockType)int.Parse(parts[1]);
	}
	
	public string Encode() {
		return probability.ToString(System.Globalization.CultureInfo.InvariantCulture) + "|" + ((int)type).ToString();
	}
}

public struct BlockShapeInfo {
	public BlockType[,] shape;
	public bool autoVariations;
	
	public BlockShapeInfo(BlockType[,] shape, bool autoVariations) {
		this.shape = shape;
		this.autoVariations = autoVariations;
	}
}
