/*
 * Draws an immediate-mode panel showing elapsed whole seconds and buttons that set Unity's global
 * time scale.
 */
using UnityEngine;
using UnityEngine.Networking;


public class EditSeqUtility : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
    }

    void OnGUI()
    {
        // Time.time is scaled time, so this counter slows, speeds up or stops with the chosen
        // rate.
        GUILayout.Label(Mathf.Floor(Time.time).ToString());

        if (GUILayout.Button("> 1x"))
        {
            Time.timeScale = 1f;
        }

        if (GUILayout.Button(">> 2x"))
        {
            Time.timeScale = 2f;
        }

        if (GUILayout.Button(">>> 3x"))
        {
            Time.timeScale = 3f;
        }

        if (GUILayout.Button(">>> 10x"))
        {
            Time.timeScale = 10f;
        }
        
        if (GUILayout.Button("|| pause"))
        {
            Time.timeScale = 0f;
        }
    }
}
