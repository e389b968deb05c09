/*
 * Shows the screen's DPI in the attached GUIText each frame, and disables itself when no GUIText
 * is present.
 */
using UnityEngine;

public class ValueShow : MonoBehaviour
{
    void Start()
    {
        if (!guiText)
        {
            Debug.Log("UtilityFramesPerSecond needs a GUIText component!");
            enabled = false;
            return;
        }
    }

    void Update()
    {
        guiText.text = Screen.dpi.ToString();
    }
}
