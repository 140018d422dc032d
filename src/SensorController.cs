/*
 * Coordinates match handling for all child sensors. Every 0.2 seconds, while no match is being
 * handled, it polls each sensor. Matched pieces are collected, frozen, and removed from every
 * sensor's list. A coroutine then waits 0.3 seconds, replaces and destroys each matched piece,
 * awards 10 points per piece, and plays a pop. While the coroutine runs, ready is false, so
 * polling stops and no new matches start until it finishes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SensorController : MonoBehaviour
{
    private TotemPieceSpawner[] Spawners;
    private MatchSensor[] Sensors;

    public GameObject matchParticlePrefab;

    public AudioClip pop;
    public AudioSource AS;

    List<TotemPiece> Matches = new List<TotemPiece>();
    bool ready = true;



    float t;

    public void AddMatch(TotemPiece piece)
    {
        if (!Matches.Contains(piece))
        {
           
            piece.Match();
            Matches.Add(piece);
        }
    }


    #region MONO
    void Awake()
    {
        Sensors = GetComponentsInChildren<MatchSensor>();
        // The spawners are cached once at Awake, so spawners created later are not asked for
        // replacements.
        Spawners = FindObjectsOfType<TotemPieceSpawner>();
    }

    public void Update()
    {

        if (!ready) { return; }
        t += Time.deltaTime;


        if (t > 0.2f)
        {
            t = 0;

            for (int e = 0; e < Sensors.Length; e++)
            {
                Sensors[e].CheckForMatch();
            }


            // Clears the matched pieces from every sensor so that the next poll cannot count them
            // again.
            for (int i = 0; i < Matches.Count; i++)
            {
                for (int e = 0; e < Sensors.Length; e++)
                {
                    Sensors[e].RemoveTotemPiece(Matches[i]);
                }
            }

            if (Matches.Count > 0)
            {

                StartCoroutine(HandleMatches());
            }
        }

    }
    #endregion



    public IEnumerator HandleMatches()
    {
        ready = false;

        yield return new WaitForSeconds(0.3f);

        for (int i = Matches.Count - 1; i >= 0; i--)
        {

            TotemPiece piece = Matches[i];


            // Queues a replacement in each spawner whose Column equals the piece's column, so the
            // column refills to its former height.
            for (int j = 0; j < Spawners.Length; j++)
            {
                if (Spawners[j].Column == piece.column)
                {

                    Spawners[j].CreatePiece();
                }
            }

            if (matchParticlePrefab)
            {

                // The particle effect appears 1.3 units below the piece, rotated -90 degrees about
                // x.
                Instantiate(matchParticlePrefab, piece.transform.position + (Vector3.down * 1.3f), Quaternion.Euler(-90, 0, 0));
            }


            Destroy(piece.gameObject);
            GameManager.current.AddScore(10);

        }

        AS.PlayOneShot(pop);
        Matches.Clear();

        ready = true;
        // Holding is re-enabled here, after a match resolves, as well as by GameManager.Reset.
        TotemPiece.CanHold = true;
        UIHoldPiece.current.CanHold(true);
    }

    public void Reset()
    {
        Matches.Clear();
        for (int i = 0; i < Sensors.Length; i++)
        {
            Sensors[i].Reset();
        }
    }



}
