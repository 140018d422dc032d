/*
 * Shows the final score on the game-over screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIGameOverScreen : MonoBehaviour 
{
    public Text ScoreTXT;

    public void UpdateScore(int val)
    {
        ScoreTXT.text = val.ToString();
    }
	

}
