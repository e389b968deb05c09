/*
 * Checks the arcade level data from several sides: each text in Levels.arcade is parsed by
 * LevelInfo and compared with its raw lines, Encode is checked to give text that parses back the
 * same, and the BlockShapes helpers are run on small literal grids. Shapes are written as width,
 * height, a variations flag, then one digit string per row; the asserts show 0 as none, 1 as
 * normal, 6 as star and 7 as reinforced. Some tests set static state such as EngineHost.Platform,
 * so parallel runs are turned off for the assembly.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Level data — LevelInfo, BlockShapes, BlockModifier, Levels.</summary>
public class LevelDataTests
{
	[Fact]
	public void EveryArcadeLevelParsesWithTheValuesItsTextHolds()
	{
		// Level i of the array must report levelNumber i + 1, and each header value sits at a
		// fixed line: name at index 2, target score at 5, height at 8, with LEVEL_DATA_END as the
		// very last line.
		for (int i = 0; i < Levels.arcade.Length; i++) {
			string[] lines = Levels.arcade[i].Split('\n');
			LevelInfo level = new LevelInfo(Levels.arcade[i]);
			Assert.Equal(i + 1, level.levelNumber);
			Assert.Equal(lines[2], level.levelName);
			Assert.Equal(int.Parse(lines[5]), level.targetScore);
			Assert.Equal(int.Parse(lines[8]), level.levelHeight);
			Assert.Equal(lines.Length - 1, System.Array.IndexOf(lines, "LEVEL_DATA_END"));
			// Each BLOCK marker line yields one block shape and each LASER line one laser, and
			// every block carries exactly one weight.
			Assert.Equal(CountOf(lines, "BLOCK"), level.blocks.Count);
			Assert.Equal(level.blocks.Count, level.blockWeight.Count);
			Assert.Equal(CountOf(lines, "LASER"), level.lasers.Count);
		}

		LevelInfo first = new LevelInfo(Levels.arcade[0]);
		Assert.Equal("PLAIN & SIMPLE", first.levelName);
		Assert.Equal("", first.levelGoal);
		Assert.Equal(5000, first.targetScore);
		Assert.True(first.levelFullWidth);
		Assert.True(first.useGenerator);
		Assert.Equal(0.25f, first.negScoreMult);
		// Seven weights, so by the checks above level 1 has seven block shapes; its second one is
		// the 2x2 corner with the top-left cell empty.
		Assert.Equal(new List<int> { 24, 4, 4, 4, 4, 4, 4 }, first.blockWeight);
		Assert.False(first.blocks[0].autoVariations);
		Assert.Equal(new BlockType[,] { { BlockType.blockNone, BlockType.blockNormal }, { BlockType.blockNormal, BlockType.blockNormal } }, first.blocks[1].shape);
		Assert.Empty(first.blockModifiers);
		Assert.Equal(new List<LaserPos> { new LaserPos(5, false), new LaserPos(7, true) }, first.lasers);

		// Level 8 holds the modifiers: a 0.1 chance of stars and 0.05 of reinforced blocks, kept
		// in the order the text gives them.
		LevelInfo crossBoom = new LevelInfo(Levels.arcade[7]);
		Assert.Equal(BlockType.blockCrossExplosion, crossBoom.blocks[1].shape[1, 1]);
		Assert.Equal(new BlockModifier(0.1f, BlockType.blockStar), crossBoom.blockModifiers[0]);
		Assert.Equal(new BlockModifier(0.05f, BlockType.blockReinforced), crossBoom.blockModifiers[1]);
	}

	private static int CountOf(string[] lines, string marker)
	{
		return System.Array.FindAll(lines, l => l == marker).Length;
	}

	[Fact]
	public void EncodeWritesTextThatParsesBackToTheSameLevel()
	{
		// Encode output must be a fixed point: parsing it and encoding again gives the same
		// string.
		foreach (string text in Levels.arcade) {
			string encoded = new LevelInfo(text).Encode();
			Assert.Equal(encoded, new LevelInfo(encoded).Encode());
		}
		// The plain levels come back exactly as written.
		Assert.Equal(Levels.arcade[0], new LevelInfo(Levels.arcade[0]).Encode());
		Assert.Equal(Levels.arcade[7], new LevelInfo(Levels.arcade[7]).Encode());
	}

	[Fact]
	public void OnAndroidTallLevelsAndTheirLasersScaleToTwelveRows()
	{
		// On Android both level 1 and level 2 report 12 rows, and level 2's lasers move to rows 3
		// and 8 with the height; the finally block puts the platform back so later tests see
		// LinuxPlayer.
		EngineHost.Platform = RuntimePlatform.Android;
		try {
			LevelInfo stars = new LevelInfo(Levels.arcade[1]);
			Assert.Equal(12, stars.levelHeight);
			Assert.Equal(new List<LaserPos> { new LaserPos(3, false), new LaserPos(8, true) }, stars.lasers);
			Assert.Equal(12, new LevelInfo(Levels.arcade[0]).levelHeight);
		} finally {
			EngineHost.Platform = RuntimePlatform.LinuxPlayer;
		}
	}

	[Fact]
	public void ShapesDecodeAndEncodeWithTheirSeparator()
	{
		// Comma is the default separator: width 3, height 2, no auto variations, then the two rows
		// 110 and 017.
		BlockShapeInfo info = BlockShapes.Decode("3,2,False,110,017");
		Assert.False(info.autoVariations);
		Assert.Equal(new BlockType[,] {
			{ BlockType.blockNormal, BlockType.blockNormal, BlockType.blockNone },
			{ BlockType.blockNone, BlockType.blockNormal, BlockType.blockReinforced } }, info.shape);
		// Encode ends every field with the separator, the last one included, while Decode also
		// accepts text without it, as the 1,3 shape below shows.
		Assert.Equal("3,2,False,110,017,", BlockShapes.Encode(info, ','));
		Assert.Equal("2\n1\nTrue\n81\n", BlockShapes.Encode(BlockShapes.Decode("2\n1\nTrue\n81\n", '\n'), '\n'));
		// The three shapes are 2, 3 and 1 rows high, so the maximum is 3; an empty list gives 0.
		Assert.Equal(3, BlockShapes.MaxBlockHeight(new List<BlockShapeInfo> { info, BlockShapes.Decode("1,3,True,1,1,1"), BlockShapes.Decode("4,1,True,1111") }));
		Assert.Equal(0, BlockShapes.MaxBlockHeight(new List<BlockShapeInfo>()));
	}

	[Fact]
	public void ModifyShapeRotatesAndFlips()
	{
		BlockType[,] l = BlockShapes.l; // 0 0 1 / 1 1 1
		BlockType N = BlockType.blockNone, X = BlockType.blockNormal;
		// No flags gives an equal grid. The first flag alone turns the 2x3 grid into its 3x2
		// transpose, the second reverses the row order, the third mirrors each row, and all three
		// are checked combined.
		Assert.Equal(l, BlockShapes.ModifyShape(l, false, false, false));
		Assert.Equal(new BlockType[,] { { N, X }, { N, X }, { X, X } }, BlockShapes.ModifyShape(l, true, false, false));
		Assert.Equal(new BlockType[,] { { X, X, X }, { N, N, X } }, BlockShapes.ModifyShape(l, false, true, false));
		Assert.Equal(new BlockType[,] { { X, N, N }, { X, X, X } }, BlockShapes.ModifyShape(l, false, false, true));
		Assert.Equal(new BlockType[,] { { X, X }, { X, N }, { X, N } }, BlockShapes.ModifyShape(l, true, true, true));
		// None of the calls changed l itself.
		Assert.Equal(new BlockType[,] { { N, N, X }, { X, X, X } }, l);
	}

	[Fact]
	public void ApplyTypeOverwritesOnlyReplaceableCubes()
	{
		// Digits 1, 6 and 8 all become reinforced while the laser-up cell keeps its type.
		BlockType[,] shape = BlockShapes.Decode("4,1,False,1682").shape;
		Assert.Equal(new BlockType[,] { { BlockType.blockReinforced, BlockType.blockReinforced, BlockType.blockReinforced, BlockType.blockLaserUp } },
			BlockShapes.ApplyType(shape, BlockType.blockReinforced));

		// The count is capped at the normal cubes: two of them, so asking for five converts two and ends.
		BlockType[,] random = BlockShapes.ApplyTypeRandom(BlockShapes.Decode("3,2,False,101,760").shape, BlockType.blockStar, 5);
		// Both normals in the top row become stars and the bottom row is untouched; since every
		// normal is converted, the result does not depend on which cells the random choice picks.
		Assert.Equal(BlockShapes.Decode("3,2,False,606,760").shape, random);
		// cube has four normal cells; with no count given exactly one is converted and three stay
		// normal.
		BlockType[,] one = BlockShapes.ApplyTypeRandom(BlockShapes.cube, BlockType.blockCrossExplosion);
		Assert.Equal(1, CountType(one, BlockType.blockCrossExplosion));
		Assert.Equal(3, CountType(one, BlockType.blockNormal));
	}

	private static int CountType(BlockType[,] shape, BlockType type)
	{
		int n = 0;
		foreach (BlockType t in shape) if (t == type) n++;
		return n;
	}

	[Fact]
	public void BlockModifierParsesAndEncodesProbabilityAndType()
	{
		// The text is the probability, a bar, then the block type's number; 7 is reinforced and 8
		// cross explosion, and Encode writes the same form back.
		BlockModifier m = new BlockModifier("0.15|7");
		Assert.Equal(0.15f, m.probability);
		Assert.Equal(BlockType.blockReinforced, m.type);
		Assert.Equal("0.15|7", m.Encode());
		Assert.Equal("0.05|8", new BlockModifier(0.05f, BlockType.blockCrossExplosion).Encode());
	}
}
