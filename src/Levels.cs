using UnityEngine;
/// <summary>
/// Level definitions stored as newline-separated text, one string per level, each ending in
/// LEVEL_DATA_END; LevelInfo reads and writes this form.
/// </summary>
public static class Levels
{
	/// <summary>
	/// Each BLOCK gives width, height, whether rotated and mirrored variations are added, then one
	/// row string per height line (for example "3\n2\nTrue\n011\n110" is a 3-by-2 shape). The WEIGHT
	/// entries after the blocks follow the same order as the blocks, so adding or removing a block
	/// means adding or removing its weight too. Block modifiers, "probability|type" such as "0.1|6",
	/// come before MODEND, and each LASER entry has a height followed by whether it stands on the
	/// left. Row digits are BlockType values, so 7 and 8 give reinforced and cross-explosion cubes.
	/// </summary>
	public static string[]     arcade = new string[] {

"0\n1\nPLAIN & SIMPLE\n\n0\n5000\n0\n0\n12\nTrue\n0.25\nTrue\nBLOCK\n1\n1\nFalse\n1\nENDBLOCK\nBLOCK\n2\n2\nTrue\n01\n11\nENDBLOCK\nBLOCK\n2\n3\nTrue\n01\n01\n11\nENDBLOCK\nBLOCK\n2\n2\nTrue\n11\n11\nENDBLOCK\nBLOCK\n3\n2\nTrue\n011\n110\nENDBLOCK\nBLOCK\n4\n1\nTrue\n1111\nENDBLOCK\nBLOCK\n3\n2\nTrue\n010\n111\nENDBLOCK\nWEIGHT\n24\nWEIGHT\n4\nWEIGHT\n4\nWEIGHT\n4\nWEIGHT\n4\nWEIGHT\n4\nWEIGHT\n4\nMODEND\nLASER\n5\nFalse\nLASER\n7\nTrue\nLEVEL_DATA_END",


"0\n2\nSTARS\n\n0\n10000\n0\n0\n15\nTrue\n0.35\nTrue\nBLOCK\n1\n1\nFalse\n1\nENDBLOCK\nBLOCK\n2\n2\nTrue\n01\n11\nENDBLOCK\nBLOCK\n2\n3\nTrue\n01\n01\n11\nENDBLOCK\nBLOCK\n2\n2\nTrue\n11\n11\nENDBLOCK\nBLOCK\n3\n2\nTrue\n011\n110\nENDBLOCK\nBLOCK\n4\n1\nTrue\n1111\nENDBLOCK\nBLOCK\n3\n2\nTrue\n010\n111\nENDBLOCK\nBLOCK\n3\n3\nFalse\n010\n111\n010\nENDBLOCK\nBLOCK\n3\n3\nFalse\n111\n111\n111\nENDBLOCK\nBLOCK\n3\n3\nTrue\n100\n110\n011\nENDBLOCK\nBLOCK\n3\n3\nTrue\n111\n001\n111\nENDBLOCK\nWEIGHT\n24\nWEIGHT\n4\nWEIGHT\n4\nWEIGHT\n4\nWEIGHT\n4\nWEIGHT\n4\nWEIGHT\n4\nWEIGHT\n3\nWEIGHT\n2\nWEIGHT\n2\nWEIGHT\n2\n0.1|6\nMODEND\nLASER\n4\nFalse\nLASER\n11\nTrue\nLEVEL_DATA_END",


"0\n3\nBIG ONES\n\n0\n7500\n0\n0\n15\nTrue\n0.6\nTrue\nBLOCK\n3\n3\nTrue\n010\n111\n010\nENDBLOCK\nBLOCK\n3\n3\nTrue\n111\n111\n111\nENDBLOCK\nBLOCK\n3\n3\nTrue\n111\n001\n111\nENDBLOCK\nBLOCK\n3\n3\nTrue\n110\n010\n011\nENDBLOCK\nBLOCK\n3\n3\nTrue\n111\n010\n111\nENDBLOCK\nBLOCK\n3\n3\nTrue\n111\n101\n111\nENDBLOCK\nBLOCK\n3\n3\nTrue\n110\n111\n110\nENDBLOCK\nBLOCK\n3\n3\nTrue\n100\n110\n111\nENDBLOCK\nBLOCK\n3\n3\nTrue\n110\n011\n110\nENDBLOCK\nBLOCK\n1\n5\nTrue\n1\n1\n1\n1\n1\nENDBLOCK\nBLOCK\n3\n4\nTrue\n100\n100\n100\n111\nENDBLOCK\nWEIGHT\n4\nWEIGHT\n1\nWEIGHT\n4\nWEIGHT\n4\nWEIGHT\n4\nWEIGHT\n1\nWEIGHT\n2\nWEIGHT\n2\nWEIGHT\n2\nWEIGHT\n3\nWEIGHT\n3\n0.1|6\nMODEND\nLASER\n11\nFalse\nLASER\n7\nTrue\nLEVEL_DATA_END",


"0\n4\nSTRAIGHT LINE\n\n0\n7500\n0\n0\n15\nTrue\n1.0\nTrue\nBLOCK\n1\n1\nTrue\n1\nENDBLOCK\nBLOCK\n1\n2\nTrue\n1\n1\nENDBLOCK\nBLOCK\n1\n3\nTrue\n1\n1\n1\nENDBLOCK\nBLOCK\n1\n4\nTrue\n1\n1\n1\n1\nENDBLOCK\nBLOCK\n1\n5\nTrue\n1\n1\n1\n1\n1\nENDBLOCK\nWEIGHT\n1\nWEIGHT\n1\nWEIGHT\n1\nWEIGHT\n1\nWEIGHT\n1\n0.05|6\n0.1|7\nMODEND\nLASER\n5\nFalse\nLASER\n10\nTrue\nLEVEL_DATA_END",

"0\n5\nCORNERS\n\n0\n5000\n0\n0\n15\nTrue\n0.5\nTrue\nBLOCK\n2\n2\nTrue\n01\n11\nENDBLOCK\nWEIGHT\n1\n0.07|6\nMODEND\nLASER\n5\nFalse\nLASER\n10\nTrue\nLEVEL_DATA_END",


"0\n6\nCAN'T TOUCH ME\n\n0\n10000\n0\n0\n15\nTrue\n0.35\nTrue\nBLOCK\n1\n1\nFalse\n1\nENDBLOCK\nBLOCK\n2\n2\nTrue\n01\n11\nENDBLOCK\nBLOCK\n2\n3\nTrue\n01\n01\n11\nENDBLOCK\nBLOCK\n2\n2\nTrue\n11\n11\nENDBLOCK\nBLOCK\n3\n2\nTrue\n011\n110\nENDBLOCK\nBLOCK\n4\n1\nTrue\n1111\nENDBLOCK\nBLOCK\n3\n2\nTrue\n010\n111\nENDBLOCK\nBLOCK\n3\n3\nFalse\n010\n111\n010\nENDBLOCK\nBLOCK\n3\n3\nFalse\n111\n111\n111\nENDBLOCK\nBLOCK\n3\n3\nTrue\n100\n110\n011\nENDBLOCK\nBLOCK\n3\n3\nTrue\n111\n001\n111\nENDBLOCK\nWEIGHT\n24\nWEIGHT\n4\nWEIGHT\n4\nWEIGHT\n4\nWEIGHT\n4\nWEIGHT\n4\nWEIGHT\n4\nWEIGHT\n3\nWEIGHT\n2\nWEIGHT\n2\nWEIGHT\n2\n0.1|6\n0.1|7\nMODEND\nLASER\n4\nTrue\nLASER\n11\nFalse\nLEVEL_DATA_END",

"0\n7\nPYRAMID\n\n0\n10000\n0\n0\n15\nTrue\n0.35\nTrue\nBLOCK\n5\n3\nTrue\n00100\n01110\n11111\nENDBLOCK\nWEIGHT\n1\n0.1|6\n0.15|7\nMODEND\nLASER\n3\nTrue\nLASER\n10\nFalse\nLEVEL_DATA_END",

"0\n8\nCROSS-BOOM!\n\n0\n10000\n0\n0\n15\nTrue\n0.35\nTrue\nBLOCK\n3\n3\nTrue\n010\n111\n010\nENDBLOCK\nBLOCK\n3\n3\nTrue\n010\n181\n010\nENDBLOCK\nWEIGHT\n5\nWEIGHT\n1\n0.1|6\n0.05|7\nMODEND\nLASER\n4\nTrue\nLASER\n11\nFalse\nLEVEL_DATA_END",

"0\n9\nPERPENDICULAR\n\n0\n5000\n0\n0\n12\nTrue\n0.5\nTrue\nBLOCK\n3\n2\nTrue\n010\n111\nENDBLOCK\nWEIGHT\n1\n0.2|8\n0.8|7\nMODEND\nLASER\n6\nFalse\nLASER\n6\nTrue\nLEVEL_DATA_END",

"0\n10\nCLOGGED\n\n0\n7500\n0\n0\n15\nTrue\n0.0\nTrue\nBLOCK\n2\n2\nTrue\n77\n77\nENDBLOCK\nBLOCK\n1\n1\nTrue\n8\nENDBLOCK\nBLOCK\n2\n3\nTrue\n10\n10\n11\nENDBLOCK\nBLOCK\n3\n3\nTrue\n010\n111\n010\nENDBLOCK\nBLOCK\n4\n1\nTrue\n1111\nENDBLOCK\nBLOCK\n2\n3\nTrue\n10\n11\n10\nENDBLOCK\nBLOCK\n2\n3\nTrue\n10\n11\n01\nENDBLOCK\nWEIGHT\n3\nWEIGHT\n2\nWEIGHT\n2\nWEIGHT\n2\nWEIGHT\n2\nWEIGHT\n2\nWEIGHT\n2\n0.2|6\nMODEND\nLASER\n6\nFalse\nLASER\n9\nTrue\nLEVEL_DATA_END"};
}
