/*
 * Tracks the pieces that lie inside one trigger zone, a row or a column, and reports a match when
 * they line up. Trigger enter and exit keep Totems up to date. The parent SensorController polls
 * CheckForMatch on a timer. On a match, every piece in the zone is handed to the controller, which
 * freezes it and later destroys it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MatchSensor : MonoBehaviour 
{
    public bool vertical = false;
    public TotemPieceSpawner verticalSpawner;

    private SensorController _controller;

    /// <summary>
    /// Found lazily in the parent hierarchy on first use and cached after that.
    /// </summary>
    public SensorController Controller
    {
        get
        {
            if (_controller == null)
            {
                _controller = GetComponentInParent<SensorController>();
            }

            return _controller;
        }


    }

    public List<TotemPiece> Totems = new List<TotemPiece>();
    

    public void CheckForMatch()
    {
        if (!vertical)
        {
            if (CheckHorizontalMatch())
            {
                Match();
            }
        }
        else
        {
            if (CheckForVerticalMatch())
            {
                Match();
            }
        }


    }

    public bool CheckForVerticalMatch()
    {
        // A column counts only when it holds exactly four pieces, so three or five pieces never
        // match.
        if (Totems.Count == 4)
        {

            for (int i = 0; i < Totems.Count; i++)
            {
                // Every piece must be nearly at rest. A falling or sliding piece stops the check
                // until a later poll.
                if (Totems[i].RB.velocity.magnitude > 0.05f)
                {
                    return false;
                }
            }

            // All four pieces must share one face or one color. For example, faces Happy, Happy,
            // Angry, Happy with all pieces Red still match through color.
            return (Totems[1].TotemFace == Totems[0].TotemFace && Totems[2].TotemFace == Totems[0].TotemFace && Totems[3].TotemFace == Totems[0].TotemFace) 
                || (Totems[1].TotemColor == Totems[0].TotemColor && Totems[2].TotemColor == Totems[0].TotemColor && Totems[3].TotemColor == Totems[0].TotemColor);
        }


        return false;
    }

    public bool CheckHorizontalMatch()
    {
        // A row needs exactly three pieces, and it allows a looser speed limit than a column does.
        if (Totems.Count == 3)
        {

            for (int i = 0; i < Totems.Count; i++)
            {
                if (Totems[i].RB.velocity.magnitude > 0.1f)
                {
                    return false;
                }
            }

            return (Totems[1].TotemFace == Totems[0].TotemFace && Totems[2].TotemFace == Totems[0].TotemFace) || (Totems[1].TotemColor == Totems[0].TotemColor && Totems[2].TotemColor == Totems[0].TotemColor);
        }

        return false;
    }

    public void Match()
    {
        if (vertical)
        {
            Debug.Log("VERTICAL MATCH");
        }
        else
        {
            Debug.Log("HORIZONTAL MATCH");
        }

        // Hands over every piece in the zone. AddMatch skips pieces it already holds, so a piece
        // in both a row and a column is counted once.
        for (int i = Totems.Count - 1; i >= 0; i--)
        {
            Controller.AddMatch(Totems[i]);
        }
    }


    #region MONO
    private void OnTriggerEnter2D(Collider2D other)
    {
        TotemPiece totem = other.GetComponent<TotemPiece>();
        if (totem != null)
        {

            // Already matched pieces are left out, so a frozen piece waiting for destruction
            // cannot take part in a new match.
            if (!Totems.Contains(totem) && !totem.Matched)
            {
                Totems.Add(totem);
            }
        }
        
    }


    private void OnTriggerExit2D(Collider2D other)
    {
        Debug.Log("LEFT" + other.name);
        TotemPiece totem = other.GetComponent<TotemPiece>();
        RemoveTotemPiece(totem);


    }
    #endregion


    /// <summary>
    /// Called on trigger exit and by the controller after a poll, which removes matched pieces from
    /// every zone.
    /// </summary>
    public void RemoveTotemPiece(TotemPiece t)
    {
        if (Totems.Contains(t))
        {
            Totems.Remove(t);
        }

    }

    public void Reset()
    {
        Totems.Clear();
    }
}
