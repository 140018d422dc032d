/*
 * Builds the settled board from JobTests, then changes piece colours, faces, velocities or sensor
 * lists and asserts what the match sensors report; the last test lets time pass to see how a piece
 * shared by a row and a column match is handled.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules the jobs rest on, on the settled board of JobTests. Sensors are checked directly, with
/// no frame between changes, so the physics doesn't move the pieces meanwhile.
/// </summary>
public class RuleTests
{
    public RuleTests()
    {
        // xUnit makes a new instance per test, so each test starts from a freshly started board
        // left to settle.
        JobTests.Start();
        Scene.Wait(3);
    }

    [Fact]
    public void RowSensorMatchesExactlyThreePiecesAtRestOfOneColour()
    {
        // Single throws unless exactly one horizontal sensor sits at y 5.
        MatchSensor row = UnityEngine.Object.FindObjectsOfType<MatchSensor>().Single(s => !s.vertical && s.transform.position.y == 5);
        Assert.False(row.CheckHorizontalMatch());
        Scene.PieceAt(1, 2).TotemColor = VoodooColors.Red;
        Assert.False(row.CheckHorizontalMatch());
        Scene.PieceAt(2, 2).TotemColor = VoodooColors.Red;
        Assert.True(row.CheckHorizontalMatch());

        Rigidbody2D body = Scene.PieceAt(0, 2).RB;
        // Falling at 0.09 still counts as resting but 0.11 does not, so the row's rest limit lies
        // between them.
        body.velocity = new Vector2(0, -0.09f);
        Assert.True(row.CheckHorizontalMatch());
        body.velocity = new Vector2(0, -0.11f);
        Assert.False(row.CheckHorizontalMatch());
        // Reset so the later list checks aren't failed by motion.
        body.velocity = new Vector2(0, 0);

        // Four pieces fail, and cutting the list to two fails too, so the row needs exactly three.
        row.Totems.Add(Scene.PieceAt(0, 0));
        Assert.False(row.CheckHorizontalMatch());
        row.Totems.RemoveRange(2, 2);
        Assert.False(row.CheckHorizontalMatch());
    }

    [Fact]
    public void ColumnSensorMatchesExactlyFourPiecesAtRestOfOneFace()
    {
        MatchSensor column = Scene.Pillars[0].colum;
        Assert.False(column.CheckForVerticalMatch());
        Scene.PieceAt(0, 3).TotemFace = FaceExpression.Content;
        Assert.True(column.CheckForVerticalMatch());

        Rigidbody2D body = Scene.PieceAt(0, 3).RB;
        // The column's rest limit is tighter, between 0.04 and 0.06.
        body.velocity = new Vector2(0, -0.04f);
        Assert.True(column.CheckForVerticalMatch());
        body.velocity = new Vector2(0, -0.06f);
        Assert.False(column.CheckForVerticalMatch());
        body.velocity = new Vector2(0, 0);

        column.Totems.Add(Scene.PieceAt(1, 0));
        Assert.False(column.CheckForVerticalMatch());
    }

    [Fact]
    public void PieceInRowAndColumnMatchCountsOnceAndCannotBeHeld()
    {
        Scene.PieceAt(1, 2).TotemFace = FaceExpression.Content;
        Scene.PieceAt(0, 0).TotemColor = VoodooColors.Red;
        // Frames now run, so the game itself reacts to both matches.
        Scene.Wait(0.2f);
        TotemPiece corner = Scene.PieceAt(0, 2);
        Assert.True(corner.Matched);
        Assert.All(UnityEngine.Object.FindObjectsOfType<MatchSensor>(), s => Assert.DoesNotContain(s.Totems, t => t.Matched));
        // A matched piece can't be picked up by clicking.
        Scene.Click(corner);
        Assert.Null(TotemPiece.HoldPiece);
        Scene.Wait(0.4f);
        Assert.Equal("60", Scene.Manager.ScoreTime.ScoreTXT.text);
    }
}
