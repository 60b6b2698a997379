/*
 * Draws Last Level and Next Level buttons that step through a fixed chain of four scenes, New
 * York, Subway, Sewer and Harbor, choosing buttons from the loaded scene's name. The first scene
 * gets only Next and the last only Last.
 */
using UnityEngine;

public class _SpecialUI : MonoBehaviour {

    void OnGUI()
    {
      
            if (Application.loadedLevelName == "1.1_Normal_NewYork")
            {
                // Buttons are 100 by 50 at the top edge, offset from screen center: on a 1280-wide
                // screen Next spans x 700 to 800 and Last spans x 480 to 580.
                if (GUI.Button(new Rect(Screen.width * 0.5f + 60, 10, 100, 50), "Next Level"))
                {
                    Application.LoadLevel("1.2_Normal_Subway");
                }
            }

            if (Application.loadedLevelName == "1.2_Normal_Subway")
            {
                if (GUI.Button(new Rect(Screen.width * 0.5f - 160, 10, 100, 50), "Last Level"))
                {
                    Application.LoadLevel("1.1_Normal_NewYork");
                }

                if (GUI.Button(new Rect(Screen.width * 0.5f + 60, 10, 100, 50), "Next Level"))
                {
                    Application.LoadLevel("1.3_Normal_Sewer");
                }
            }

            if (Application.loadedLevelName == "1.3_Normal_Sewer")
            {
                if (GUI.Button(new Rect(Screen.width * 0.5f - 160, 10, 100, 50), "Last Level"))
                {
                    Application.LoadLevel("1.2_Normal_Subway");
                }

                if (GUI.Button(new Rect(Screen.width * 0.5f + 60, 10, 100, 50), "Next Level"))
                {
                    Application.LoadLevel("1.4_Normal_Harbor");
                }
            }

            if (Application.loadedLevelName == "1.4_Normal_Harbor")
            {
                if (GUI.Button(new Rect(Screen.width * 0.5f - 160, 10, 100, 50), "Last Level"))
                {
                    Application.LoadLevel("1.3_Normal_Sewer");
                }
            }
           
        }
    }
