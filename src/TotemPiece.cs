/*
 * A falling totem piece with a face expression and a color, both of which can be changed and are
 * drawn by child sprite renderers. The TotemFace and TotemColor setters swap the sprites, so
 * values set through them stay in sync with the visuals. Clicking a piece puts it into a single
 * shared hold slot. It is parked off screen with physics off, and any piece already held drops
 * back into the clicked piece's column. Match freezes and dims a piece before SensorController
 * destroys it.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class TotemPiece : MonoBehaviour, IPointerClickHandler
{





    #region IPointerClickHandler implementation

    public void OnPointerClick(PointerEventData eventData)
    {
        if (GameManager.current.GameOver) { return; }

        // Holding locks after one use, until a match resolves or the game resets.
        if (!Matched && CanHold)
        {
            CanHold = false;
            UIHoldPiece.current.CanHold(false);
            Hold();
        }
    }



    #endregion


    private Rigidbody2D _rb;
    public Rigidbody2D RB
    {
        get
        {
            if (_rb == null)
            {
                _rb = GetComponent<Rigidbody2D>();
            }

            return _rb;
        }
    }

    #region PIECE INFO
    /// <summary>
    /// Set by the spawner, and taken over by a held piece when it is swapped back in, so that
    /// replacements go to the right column.
    /// </summary>
    public int column;

    public bool Matched
    {
        get;
        private set;
    }
    #endregion

    #region FACE
    public FaceExpression _totemFace;

    public Sprite _greenPiece;
    public Sprite _redPiece;
    public Sprite _BluePiece;
    public VoodooColors _totemColor;
  
    public Sprite _happyFace;
    public Sprite _angryFace;
    public Sprite _contentFace;
    public Sprite _unhappyFace;
    public Sprite _evilFace;
    #endregion


    public void Match()
    {
        RB.constraints = RigidbodyConstraints2D.FreezeAll;
        Matched = true;
        // Unity's Color times float scales all four channels, alpha included, so white (1,1,1,1)
        // becomes (0.7,0.7,0.7,0.7).
        PieceImage.color = PieceImage.color * 0.7f;
    }

    /// <summary>
    /// These are static, so one hold slot and one lock are shared by every piece.
    /// </summary>
    public static TotemPiece HoldPiece;
    public static bool CanHold = true;

    public void Hold()
    {
        if (HoldPiece == null)
        {
            HoldPiece = this;
            UIHoldPiece.current.SetHoldPiece(FaceImage.sprite, PieceImage.sprite);
            RB.isKinematic = true;
            // Parks the held piece far away with physics off, so it is out of play but not
            // destroyed.
            transform.position = new Vector3(100, 100, 100);
            TotemPieceSpawner[] spawners = FindObjectsOfType<TotemPieceSpawner>();
            for (int i = 0; i < spawners.Length; i++)
            {
                // Only the first spawner for this column queues a replacement, because the held
                // piece leaves a gap.
                if (spawners[i].Column == column)
                {
                    spawners[i].CreatePiece();
                    return;
                }
            }
        }
        else
        {
            // In a swap the old held piece drops back in at height 17 above this piece's x and
            // takes over its column. No replacement is queued because it fills the gap.
            HoldPiece.transform.position = new Vector3(transform.position.x, 17 , transform.position.z);
            HoldPiece.column = column;
            HoldPiece.RB.isKinematic = false;
            HoldPiece = this;
            UIHoldPiece.current.SetHoldPiece(FaceImage.sprite, PieceImage.sprite);
            RB.isKinematic = true;
            transform.position = new Vector3(100, 100, 100);
        }
    }


    public void NextFace()
    {
        int i = (int)TotemFace;
        i++;

        // Faces cycle through the five values 0 to 4, so 4 wraps to 0.
        if (i > 4)
        {
            i = 0;
        }
        else if (i < 0)
        {
            i = 4;
        }

        TotemFace = (FaceExpression)i;

    }

    public void Randomize()
    {
        // Random.Range with ints excludes the max, so the face is picked from 0 to 4 and the color
        // from 0 to 2.
        int i = UnityEngine.Random.Range(0, 5);
        TotemFace = (FaceExpression)i;
        i = UnityEngine.Random.Range(0, 3);
        TotemColor = (VoodooColors)i;
    }

    public void PreviousFace()
    {
        int i = (int)TotemFace;
        i--;

        if (i > 4)
        {
            i = 0;
        }
        else if (i < 0)
        {
            // Going back from 0 gives -1, which wraps to 4.
            i = 4;
        }

        TotemFace = (FaceExpression)i;

    }



    public FaceExpression TotemFace
    {

        get
        {
            return _totemFace;
        }
        set
        {
            _totemFace = value;
            FaceImage.sprite = FetchSprite(_totemFace);
        }
    }

    public VoodooColors TotemColor
    {
        get
        {
            return _totemColor;
        }
        set
        {
            _totemColor = value;
            PieceImage.sprite = FetchPiece(_totemColor);
        }
    }


    private SpriteRenderer _faceImage;
    public SpriteRenderer FaceImage
    {
        get
        {
            if (_faceImage == null)
            {
                // Needs a child named "Face" with a SpriteRenderer. The result is cached after the
                // first lookup.
                Transform face = transform.FindChild("Face");
                _faceImage = face.GetComponent<SpriteRenderer>();
            }

            return _faceImage;
        }

    }

    private SpriteRenderer _pieceImage;
    public SpriteRenderer PieceImage
    {
        get
        {
            if (_pieceImage == null)
            {
                // Needs a child named "Sprite" with a SpriteRenderer.
                Transform piece = transform.FindChild("Sprite");
                _pieceImage = piece.GetComponent<SpriteRenderer>();

            }

            return _pieceImage;
        }
    }


    public Sprite FetchSprite(FaceExpression fe)
    {
        switch (fe)
        {
            case FaceExpression.Happy:
                return _happyFace;

            case FaceExpression.UnHappy:
                return _unhappyFace;

            case FaceExpression.Content:
                return _contentFace;

            case FaceExpression.Evil:
                return _evilFace;

            case FaceExpression.Angry:
                return _angryFace;
            default:
                return _happyFace;

        }
    }

    public Color FetchColor(VoodooColors c)
    {
        switch (c)
        {
            case VoodooColors.Green:
                return Color.green;


            case VoodooColors.Violet:
                return Color.magenta;


            case VoodooColors.Red:
                return Color.red;


            default:
                return Color.green;
        }
    }

    public Sprite FetchPiece(VoodooColors c)
    {
        switch (c)
        {
            case VoodooColors.Green:
                return _greenPiece;


            case VoodooColors.Violet:
                return _BluePiece;


            case VoodooColors.Red:
                return _redPiece;


            default:
                return _greenPiece;
        }
    }
}
