/*
 * Holds one level's settings and converts them to and from newline-separated text. The string
 * constructor reads the fields in the same fixed order that Encode writes them. Marker-delimited
 * sections follow: BLOCK…ENDBLOCK shapes, WEIGHT values, modifier lines up to MODEND, then LASER
 * entries. Init runs first in both constructors so the lists exist before parsing adds to them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class LevelInfo
{
    private const int LEVEL_FORMAT_VERSION = 0;
    public int levelNumber;
    public string levelName;
    public string levelGoal;
    public int minScore;
    public int targetScore;
    public int looseScore;
    public int levelTimeLimit;
    public int levelHeight;
    public bool levelFullWidth;
    public float negScoreMult;
    public List<BlockShapeInfo> blocks;
    public List<BlockModifier> blockModifiers;
    public bool useGenerator;
    public List<int> blockWeight;
    public List<LaserPos> lasers;
    private float heightMod;

    public LevelInfo()
    {
        Init();
    }

    public LevelInfo(string encoded)
    {
        Init();
        const char newline = '\n';
        int i = 0;
        string[] split = encoded.Split(newline);
        int formatVersion = Int32.Parse(split[i++]);
        levelNumber = Int32.Parse(split[i++]);
        levelName = split[i++];
        levelGoal = split[i++];
        minScore = Int32.Parse(split[i++]);
        targetScore = Int32.Parse(split[i++]);
        looseScore = Int32.Parse(split[i++]);
        levelTimeLimit = Int32.Parse(split[i++]);
        levelHeight = Int32.Parse(split[i++]);

        // On Android the height is capped at 12 rows. For example, levelHeight 20 gives heightMod
        // 12/20 = 0.6, so the height becomes 12 and a laser at 10 moves to 6. The float cast keeps
        // the division from truncating to 0.
        if (Application.platform == RuntimePlatform.Android)
            heightMod = (float) Mathf.Min(levelHeight, 12)/levelHeight;
        else
            heightMod = 1;

        levelHeight = (int) (heightMod*levelHeight);

        // Matches bool.ToString output written by Encode. Any other text reads as false.
        levelFullWidth = split[i++] == "True";
        // Invariant culture keeps the decimal separator the same as Encode's, whatever the device
        // locale.
        negScoreMult = Single.Parse(split[i++], CultureInfo.InvariantCulture);
        useGenerator = split[i++] == "True";

        // Lines between BLOCK and ENDBLOCK are rejoined with newlines for BlockShapes.Decode.
        // These loops index split directly, so text that ends before a marker throws
        // IndexOutOfRangeException.
        while (split[i] == "BLOCK")
        {
            string blockString = string.Empty;
            i++;
            while (split[i] != "ENDBLOCK")
            {
                blockString += split[i] + newline;
                i++;
            }
            blocks.Add(BlockShapes.Decode(blockString, newline));
            i++;
        }

        while (split[i] == "WEIGHT")
        {
            i++;
            blockWeight.Add(Int32.Parse(split[i]));
            i++;
        }

        // Every line before MODEND is taken as one modifier. Encode always writes MODEND, even
        // when there are no modifiers.
        while (split[i] != "MODEND")
        {
            blockModifiers.Add(new BlockModifier(split[i]));
            i++;
        }
        i++;

        // Stops at the first line that is not LASER, which in Encode's output is LEVEL_DATA_END.
        while (split[i] == "LASER")
        {
            i++;
            int height = (int) (Int32.Parse(split[i])*heightMod);
            i++;
            lasers.Add(new LaserPos(height, split[i] == "True"));
            i++;
        }
    }

    private void Init()
    {
        blocks = new List<BlockShapeInfo>();
        blockWeight = new List<int>();
        lasers = new List<LaserPos>();
        blockModifiers = new List<BlockModifier>();
    }

    /// <summary>
    /// Encode writes the current levelHeight, so on Android a decode-then-encode stores the capped
    /// height rather than the original.
    /// </summary>
    public string Encode()
    {
        string ret = string.Empty;
        const char newline = '\n';
        ret += LEVEL_FORMAT_VERSION;
        ret += newline;
        ret += levelNumber;
        ret += newline;
        ret += levelName;
        ret += newline;
        ret += levelGoal;
        ret += newline;
        ret += minScore;
        ret += newline;
        ret += targetScore;
        ret += newline;
        ret += looseScore;
        ret += newline;
        ret += levelTimeLimit;
        ret += newline;
        ret += levelHeight;
        ret += newline;
        ret += levelFullWidth;
        ret += newline;
        ret += negScoreMult.ToString(CultureInfo.InvariantCulture);
        ret += newline;
        ret += useGenerator;
        ret += newline;
        foreach (BlockShapeInfo info in blocks)
        {
            ret += "BLOCK" + newline;
            ret += BlockShapes.Encode(info, newline);
            ret += "ENDBLOCK" + newline;
        }
        foreach (int weight in blockWeight)
        {
            ret += "WEIGHT" + newline;
            ret += weight.ToString() + newline;
        }
        foreach (BlockModifier mod in blockModifiers)
        {
            ret += mod.Encode() + newline;
        }
        ret += "MODEND" + newline;
        foreach (LaserPos pos in lasers)
        {
            ret += "LASER" + newline;
            ret += pos.height.ToString() + newline;
            ret += pos.left.ToString() + newline;
        }
        ret += "LEVEL_DATA_END";
        return ret;
    }
}
