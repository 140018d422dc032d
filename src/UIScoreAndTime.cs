/*
 * Writes the score text and sets the time slider to the fraction of the round that remains.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIScoreAndTime : MonoBehaviour 
{
    public Text ScoreTXT;
    public Slider Time;

    public void UpdateTime(float val)
    {
        Time.value = val;
    }

    public void UpdateScore(int val)
    {
        ScoreTXT.text = val.ToString();
    }
}
