/*
 * Drives the game only through Scene, the same host the console program uses. Each test's
 * constructor reseeds Random with 1, resets TotemPiece's static hold fields and reloads the scene,
 * so every test starts from the same board. Time passes only in Scene.Wait's 0.02 s frames, and
 * input arrives only through Scene.Click or Input.Press, so each assertion sees the state after
 * whole frames. The scene, the engine's object lists and the hold fields are static and shared,
 * which is why the assembly runs its tests one at a time.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One test a job of shared/JOBS.md, through the example's scene and the engine stand-in's frames.
/// With seed 1 the board settles, unmatched, as (face/colour, columns 0 to 2):
/// row 3: unhappy/red    evil/green   happy/violet
/// row 2: content/red    unhappy/violet content/violet
/// row 1: content/red    happy/violet happy/green
/// row 0: content/green  angry/red    unhappy/violet
/// </summary>
public class JobTests
{
    public JobTests()
    {
        Start();
    }

    internal static void Start()
    {
        UnityEngine.Random.InitState(1);
        // Scene.Load does not touch these static fields, so without this a hold left by an earlier
        // test would carry over.
        TotemPiece.HoldPiece = null;
        TotemPiece.CanHold = true;
        Scene.Load();
    }

    internal static TotemPiece[] Pieces()
    {
        return UnityEngine.Object.FindObjectsOfType<TotemPiece>();
    }

    internal static int BoardCount()
    {
        // Walks the 3 by 4 board: for example, i = 7 is column 1, row 2.
        return Enumerable.Range(0, 12).Count(i => Scene.PieceAt(i % 3, i / 3) != null);
    }

    [Fact]
    public void StartDropsFourPiecesPerColumnWithTimerAndScoreAtStart()
    {
        Assert.Equal(1, Scene.Manager.ScoreTime.Time.value, 0.001f);
        Scene.Wait(0.5f);
        // Half a second in, one piece per column exists; by 3 s all twelve are at rest.
        Assert.Equal(3, Pieces().Length);
        Scene.Wait(2.5f);
        Assert.Equal(12, BoardCount());
        Assert.All(Pieces(), p => Assert.Equal(p.FetchSprite(p.TotemFace), p.FaceImage.sprite));
        Assert.All(Pieces(), p => Assert.Equal(p.FetchPiece(p.TotemColor), p.PieceImage.sprite));
        Assert.Equal("0", Scene.Manager.ScoreTime.ScoreTXT.text);
        Assert.False(UIHoldPiece.current.Piece.gameObject.activeSelf);
    }

    [Fact]
    public void TimerRunsDownToGameOverThenClicksAreIgnored()
    {
        Scene.Wait(30);
        // Half the slider is gone after 30 s and the game has ended by 61 s, so the test expects
        // the full timer to last about 60 s.
        Assert.Equal(0.5f, Scene.Manager.ScoreTime.Time.value, 0.01f);
        Scene.Manager.AddScore(10);
        Scene.Wait(31);
        Assert.True(Scene.Manager.GameOverScreen.gameObject.activeSelf);
        Assert.Equal("10", Scene.Manager.GameOverScreen.ScoreTXT.text);
        FaceExpression face = Scene.PieceAt(0, 0).TotemFace;
        Scene.Click(Scene.Pillars[0]);
        Scene.Click(Scene.PieceAt(0, 0));
        Assert.Equal(face, Scene.PieceAt(0, 0).TotemFace);
        Assert.Null(TotemPiece.HoldPiece);
    }

    [Fact]
    public void RowOfOneFaceIsMatchedScoredAndRefilled()
    {
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        Scene.Wait(3);
        // On the seed-1 board, holding the top-right piece parks it off the board. Setting the
        // middle piece to Content then leaves row 2 with three Content faces.
        Scene.Click(Scene.PieceAt(2, 3));
        Scene.PieceAt(1, 2).TotemFace = FaceExpression.Content;
        Scene.Wait(0.2f);
        TotemPiece[] row = { Scene.PieceAt(0, 2), Scene.PieceAt(1, 2), Scene.PieceAt(2, 2) };
        // A matched piece is flagged, dimmed below full red and frozen in place before it goes.
        Assert.All(row, p => Assert.True(p.Matched && p.PieceImage.color.r < 1 && p.RB.constraints == RigidbodyConstraints2D.FreezeAll));
        Scene.Wait(0.4f);
        // Three pieces gave 30 points, and the four in the column test give 40: ten points each.
        Assert.Equal("30", Scene.Manager.ScoreTime.ScoreTXT.text);
        Assert.All(row, p => Assert.False(p));
        Assert.Contains("PlayOneShot pop", log.ToString());
        Assert.Equal(3, UnityEngine.Object.FindObjectsOfType<Transform>().Count(t => t.name == "MatchParticle(Clone)"));
        // The match gives the hold back, even though the click at the start used it up.
        Assert.True(TotemPiece.CanHold);
        Assert.Equal(1, UIHoldPiece.current.canvasGroup.alpha);
        Scene.Wait(3);
        Assert.Equal(12, BoardCount());
    }

    [Fact]
    public void ColumnOfOneColourIsMatchedAndScored()
    {
        Scene.Wait(3);
        // Column 0 reads green, red, red, red from the bottom. Making the bottom piece red gives
        // four pieces of one colour, which removes all four.
        Scene.PieceAt(0, 0).TotemColor = VoodooColors.Red;
        Scene.Wait(0.6f);
        Assert.Equal("40", Scene.Manager.ScoreTime.ScoreTXT.text);
        Assert.Equal(8, BoardCount());
    }

    [Fact]
    public void PillarClickStepsEveryFaceInItsColumnAndPunches()
    {
        Scene.Wait(3);
        TotemPiece[] column = Enumerable.Range(0, 4).Select(r => Scene.PieceAt(1, r)).ToArray();
        FaceExpression[] faces = column.Select(p => p.TotemFace).ToArray();
        Scene.Click(Scene.Pillars[1]);
        // Each face moves one step on and wraps after the fifth, as Evil going to Happy shows in
        // the last test.
        Assert.Equal(faces.Select(f => (FaceExpression)(((int)f + 1) % 5)), column.Select(p => p.TotemFace));
        Scene.Wait(0.1f);
        Assert.True(Scene.Pillars[1].transform.localScale.x > 1.4f);
        Scene.Wait(0.2f);
        Assert.Equal(Vector3.one, Scene.Pillars[1].transform.localScale);
    }

    [Fact]
    public void HoldParksThePieceLocksThenSwaps()
    {
        Scene.Wait(3);
        TotemPiece first = Scene.PieceAt(0, 0);
        Scene.Click(first);
        Assert.True(UIHoldPiece.current.Piece.gameObject.activeSelf);
        Assert.Equal(first.FaceImage.sprite, UIHoldPiece.current.Face.sprite);
        Assert.Equal(first.PieceImage.sprite, UIHoldPiece.current.Piece.sprite);
        Assert.Equal(0.5f, UIHoldPiece.current.canvasGroup.alpha);
        // The held piece is parked at y 100, off the board, so its column refills and 13 pieces
        // exist.
        Assert.Equal(100, first.transform.position.y);
        Scene.Wait(3);
        Assert.Equal(13, Pieces().Length);
        Assert.Equal(12, BoardCount());

        TotemPiece second = Scene.PieceAt(1, 0);
        Scene.Click(second);
        // A second hold is refused until something restores CanHold, which the test then does by
        // hand.
        Assert.Same(first, TotemPiece.HoldPiece);

        TotemPiece.CanHold = true;
        Scene.Click(second);
        Assert.Same(second, TotemPiece.HoldPiece);
        Assert.Equal(second.FaceImage.sprite, UIHoldPiece.current.Face.sprite);
        // The swap sends the held piece to column 1's spawner at (2, 17). From there it lands on
        // top of that column and takes that column's index.
        Assert.Equal(new Vector3(2, 17, 0), first.transform.position);
        Scene.Wait(3);
        Assert.Same(first, Scene.PieceAt(1, 3));
        Assert.Equal(1, first.column);
    }

    [Fact]
    public void ResetClearsTheRoundAndRefillsTheBoard()
    {
        Scene.Wait(3);
        Scene.Click(Scene.PieceAt(0, 0));
        Scene.Manager.AddScore(10);
        Scene.Click(Scene.Manager.ResetButton);
        Assert.Equal("0", Scene.Manager.ScoreTime.ScoreTXT.text);
        Assert.Equal(1, Scene.Manager.ScoreTime.Time.value);
        Assert.False(UIHoldPiece.current.Piece.gameObject.activeSelf);
        Assert.Null(TotemPiece.HoldPiece);
        Assert.All(UnityEngine.Object.FindObjectsOfType<MatchSensor>(), s => Assert.Empty(s.Totems));
        Scene.Wait(0.02f);
        Assert.Empty(Pieces());
        Scene.Wait(3);
        Assert.Equal(12, BoardCount());
    }

    [Fact]
    public void EscapeAndTheExitButtonQuit()
    {
        Input.Press(KeyCode.Escape);
        // One frame must run for any script to see the key, which counts as down for that frame
        // only.
        Scene.Wait(0.02f);
        Assert.True(Application.QuitCalled);
        Scene.Load();
        Assert.False(Application.QuitCalled);
        Scene.Click(Scene.Manager.ExitButton);
        Assert.True(Application.QuitCalled);
    }

    [Fact]
    public void GroupChildrenLaysOutAndNamesTheColumnsAndRows()
    {
        TotemPieceSpawner[] spawners = UnityEngine.Object.FindObjectsOfType<TotemPieceSpawner>();
        Assert.Equal(new[] { "1", "2", "3" }, spawners.Select(s => s.name));
        Assert.Equal(new[] { new Vector3(0, 17, 0), new Vector3(2, 17, 0), new Vector3(4, 17, 0) }, spawners.Select(s => s.transform.position));
        // The row sensor centres sit at y 1, 3, 5 and 7, the same 2 * row + 1 that PieceAt uses.
        Assert.Equal(new[] { 1f, 3, 5, 7 }, UnityEngine.Object.FindObjectsOfType<MatchSensor>().Where(s => !s.vertical).Select(s => s.transform.position.y));
    }

    [Fact]
    public void PieceCallsStepWrapAndFetch()
    {
        Scene.Wait(0.4f);
        TotemPiece piece = Pieces()[0];
        piece.TotemFace = FaceExpression.Evil;
        piece.NextFace();
        Assert.Equal(FaceExpression.Happy, piece.TotemFace);
        piece.PreviousFace();
        Assert.Equal(FaceExpression.Evil, piece.TotemFace);
        Assert.Equal(new[] { "_happyFace", "_contentFace", "_angryFace", "_unhappyFace", "_evilFace" },
            Enum.GetValues<FaceExpression>().Select(f => piece.FetchSprite(f).name));
        Assert.Equal(new[] { "_greenPiece", "_BluePiece", "_redPiece" }, Enum.GetValues<VoodooColors>().Select(c => piece.FetchPiece(c).name));
        Assert.Equal(new[] { Color.green, Color.magenta, Color.red }, Enum.GetValues<VoodooColors>().Select(piece.FetchColor));
    }
}
