/*
 * Works out a progress bar rectangle centred on the screen.
 */
using UnityEngine;

public class GameLoader : MonoBehaviour
{


    public void OnGUI()
    {
        Vector2 progressBarSize = new Vector2(497,158);

        // On an 800 by 600 screen the corner lands at (151.5, 221).
        Rect progressBarRect = new Rect((Screen.width / 2) - (progressBarSize.x / 2),
                                        (Screen.height / 2) - (progressBarSize.y / 2),
                                        progressBarSize.x,
                                        progressBarSize.y
                                      );

    }



}
