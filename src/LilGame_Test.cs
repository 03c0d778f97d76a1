/*
 * Draws three 100×50 debug buttons along the bottom edge of the screen. Each one calls GameStart
 * on its referenced mini-game. Start and Update are empty.
 */
using UnityEngine;

public class LilGame_Test : MonoBehaviour {
    public LilGame_ScreamDuck ScreamDuck;
    public LilGame_HealingChick HealingChick;
    public LilGame_PropertyRoller PropertyRoller;

	void Start () {
	
	}

	void Update () {
	
	}

    void OnGUI(){
        if (GUI.Button(new Rect(0, Screen.height-50, 100, 50), "Duck")){
             ScreamDuck.GameStart();
        }

        if (GUI.Button(new Rect(100, Screen.height-50, 100, 50), "Chick")){
            HealingChick.GameStart();
        }

        if (GUI.Button(new Rect(200, Screen.height - 50, 100, 50), "Roller")){
            PropertyRoller.GameStart();
        }
    }
}
