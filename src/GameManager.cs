/*
 * Runs the round: a 60-second countdown, the score, the game-over screen, the Escape key to quit,
 * and a reset that clears the board. Each frame Update lowers the timer and either shows the
 * game-over screen or pushes the remaining fraction to the time slider. Other scripts reach it
 * through the static current reference to add points or to check GameOver before they accept
 * clicks. Reset restores the timer, score and hold state, destroys every piece, and then resets
 * the sensor controller and every spawner so that four new pieces per column fall in.
 */
using UnityEngine;
using UnityEngine.UI;


public class GameManager : MonoBehaviour 
{
    //UI
    public Button ResetButton;
    public Button ExitButton;
    public UIGameOverScreen GameOverScreen;
    public UIScoreAndTime ScoreTime;

    /// <summary>
    /// Set at the end of Start, so other scripts cannot use it before this Start has run.
    /// </summary>
    public static GameManager current;
    public bool GameOver;

    //Timing
    private float t;
    /// <summary>
    /// Seconds, because Update subtracts Time.deltaTime from t each frame.
    /// </summary>
    private float timeLimit = 60;

    //Player
    public int CurrentScore;


    #region MONO
    public void Start()
    {
        if (ResetButton)
        {
            ResetButton.onClick.AddListener(() => Reset());
        }

        t = timeLimit;
        ScoreTime.UpdateTime(1);
        GameOverScreen.UpdateScore(0);
        ScoreTime.UpdateScore(CurrentScore);
        // Assigned after the UI calls, so those calls need the inspector references but not this
        // field.
        current = this;
        
    }
    #endregion

    public void QuitGame()
    {
        Application.Quit();
    }


    public void Update()
    {
        t -= Time.deltaTime;

        // Once t drops below zero this branch runs every frame: it re-shows the screen and
        // rewrites the score, and the timer keeps falling.
        if (t < 0)
        {
            GameOverScreen.gameObject.SetActive(true);
            GameOverScreen.UpdateScore(CurrentScore);
            GameOver = true;
        }
        else
        {
            // The slider gets the fraction of time left, so 45 seconds left gives 45 / 60 = 0.75.
            ScoreTime.UpdateTime(t / timeLimit);
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            QuitGame();
        }
        
    }

    public void Reset()
    {

        t = timeLimit;
        CurrentScore = 0;
        GameOverScreen.gameObject.SetActive(false);
        GameOver = false;
        ScoreTime.UpdateScore(CurrentScore);
        // Clears the static hold slot and unlocks holding; a held piece parked off screen is
        // destroyed by the loop below along with every other piece.
        UIHoldPiece.current.Reset();
        TotemPiece.HoldPiece = null;
        TotemPiece.CanHold = true;
        UIHoldPiece.current.CanHold(true);
        ScoreTime.UpdateTime(1);

        //clear all totem
        TotemPiece[] pieces = FindObjectsOfType<TotemPiece>();

        // Unity destroys these objects at the end of the frame, so they still exist while the
        // controller and spawners reset below.
        for (int i = 0; i < pieces.Length; i++)
        {
            Destroy(pieces[i].gameObject);
        }


        SensorController controller = FindObjectOfType<SensorController>();
        // Empties the pending match list and every sensor's piece list, so no destroyed piece is
        // checked or scored later.
        controller.Reset();

        TotemPieceSpawner[] spawners = FindObjectsOfType<TotemPieceSpawner>();
        for (int i = 0; i < spawners.Length; i++)
        {
            // Each spawner returns to a count of four, which refills its column with four new
            // pieces.
            spawners[i].Reset();
        }
    }


    /// <summary>
    /// Called by SensorController with 10 for each destroyed piece, so a three-piece match adds 30.
    /// </summary>
    public void AddScore(int score)
    {
        CurrentScore += score;
        ScoreTime.UpdateScore(CurrentScore);
    }

}
