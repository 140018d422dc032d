/*
 * Shows the held piece's face and body sprites, and shows whether holding is allowed. The static
 * current reference is set in Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIHoldPiece : MonoBehaviour 
{
    public Image Face;
    public Image Piece;
    public float WAT;

    public static UIHoldPiece current;

    public CanvasGroup canvasGroup;
    public void Start()
    {
        current = this;
        // The piece image stays hidden until a piece is first held, and again after each reset.
        Piece.gameObject.SetActive(false);
    }

    public void Reset()
    {
        Piece.gameObject.SetActive(false);
    }

    public void SetHoldPiece(Sprite hface, Sprite hPiece)
    {

        Piece.gameObject.SetActive(true);
        if (Face)
        {
            Face.sprite = hface;
        }

        if (Piece)
        {
            Piece.sprite = hPiece;
        }
    }

    public void CanHold(bool val)
    {

        if (val)
        {
            canvasGroup.alpha = 1f;
        }
        else
        {
            // Half opacity shows that holding is locked.
            canvasGroup.alpha = 0.5f;

        }
    }
}
