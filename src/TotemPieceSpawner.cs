/*
 * Each spawner feeds one column. It keeps a count of pieces still owed and drops one every 0.3
 * seconds until the count reaches zero. It starts owing four. CreatePiece adds one more, and Reset
 * goes back to four.
 */
using UnityEngine;


public class TotemPieceSpawner : MonoBehaviour
{
    int SpawnCount = 4;
    #region PIECE
    GameObject _totemPrefab;

    #endregion

    public int Column;

    float t;

    public void CreatePiece()
    {
        SpawnCount++;
    }


    #region MONO
    
    public void Awake()
    {
        _totemPrefab = Resources.Load("TotemObject") as GameObject;
    }
    private void Update()
    {
        // The timer advances only while pieces are owed. From four owed, the column fills in about
        // 1.2 seconds.
        if (SpawnCount <= 0) { return; }

        t += Time.deltaTime;

        if (t > 0.3f )
        {
            t = 0;
            SpawnTotemPiece();
        }
    }
    #endregion

    private void SpawnTotemPiece()
    {
        GameObject go = Instantiate(_totemPrefab, transform.position, Quaternion.identity);
        TotemPiece tp = go.GetComponent<TotemPiece>();
        tp.Randomize();

        tp.column = Column;
        // The initial downward velocity of 2 gives new pieces a push as they enter.
        tp.RB.velocity = Vector3.down * 2;
        SpawnCount--; 

    }

    public void Reset()
    {
        t = 0;
        SpawnCount = 4;
    }

    
}
