/// <summary>
/// Shared serializable enumerations for game modes, background styles, block kinds with explicit
/// values 0 to 8, and the four grid directions.
/// </summary>
[System.Serializable]
public enum GameMode {Tutorial, Arcade, TimeAttack, CleanUp, Puzzle, Zen}
[System.Serializable]
public enum BackgroundMode {Vivid, Dark, None}
[System.Serializable]
public enum BlockType {blockNone=0, blockNormal=1, blockLaserUp=2, blockLaserRight=3, blockLaserDown=4, blockLaserLeft=5, blockStar=6, blockReinforced=7, blockCrossExplosion=8}
[System.Serializable]
public enum Direction {up, right, down, left}
