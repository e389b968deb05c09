/*
 * Static wrappers over PlayerPrefs for the tutorial flag, the arcade last level and high score,
 * and per-level time attack high scores.
 */
using System;
using UnityEngine;


public class Progress : MonoBehaviour
{
    public static bool PlayedTutorial
    {
        get
        {
            // Only the key's presence matters; the stored 0 is never read.
            return PlayerPrefs.HasKey("PLAYED_TUTORIAL_0");
        }
        set
        {
            if (value)
            {
                PlayerPrefs.SetInt("PLAYED_TUTORIAL_0", 0);
            }
            else
            {
                PlayerPrefs.DeleteKey("PLAYED_TUTORIAL_0");
            }
        }
    }

    public static  int GetArcadeLastLevel ()
    {
        // Returns 0 until a level has been stored.
        return PlayerPrefs.GetInt ("ALPHA_ARCADE_LASTLEVEL", 0) ;
    }

    public static void SetArcadeLastLevel (int levelNumber)
    {
        PlayerPrefs.SetInt ("ALPHA_ARCADE_LASTLEVEL", levelNumber) ;
    }

    public static int GetArcadeHighscore ()
    {
        return PlayerPrefs.GetInt ("ALPHA_ARCADE_HIGHSCORE", 0) ;
    }

    public static bool SetArcadeHighscore (int score)
    {
        // Stores only a strictly higher score and reports whether it did; an equal score returns
        // false.
        if (score <= GetArcadeHighscore ())
            return false ;

        PlayerPrefs.SetInt ("ALPHA_ARCADE_HIGHSCORE", score) ;
        return true ;
    }

    public static int GetTimeAttackHighscore (int levelNumber)
    {
        // Each level has its own key, so level 3 reads ALPHA_TIMEATTACK_SCORE_3; a missing key
        // counts as 0.
        return PlayerPrefs.GetInt ("ALPHA_TIMEATTACK_SCORE_" + levelNumber, 0) ;
    }

    public static bool SetTimeAttackHighscore (int levelNumber, int score)
    {
        if (score <= GetTimeAttackHighscore (levelNumber))
            return false ;

        PlayerPrefs.SetInt ("ALPHA_TIMEATTACK_SCORE_" + levelNumber, score) ;
        return true ;
    }

    System.Collections.IEnumerator Start()
  {
    while (true)
      {
        yield return new WaitForSeconds(10) ;
      }
  }
}
