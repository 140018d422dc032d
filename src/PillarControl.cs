/*
 * Clicking a pillar gives it a short scale punch and turns every piece in its linked sensor zone
 * to the next face, which can set up a match. Clicks are ignored after the game ends.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PillarControl : MonoBehaviour, IPointerClickHandler
{
    public MatchSensor colum;



    #region IPointerClickHandler implementation

    public void OnPointerClick(PointerEventData eventData)
    {
        if (GameManager.current.GameOver) { return; }

        iTween.PunchScale(gameObject, Vector3.one * 0.5f, 0.2f);
        Rotate();
    }

    #endregion

    public void Rotate()
    {
        for (int i = 0; i < colum.Totems.Count; i++)
        {
            colum.Totems[i].NextFace();
        }
    }




}
