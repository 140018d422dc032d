// The host's part: builds the scene in code as the editor would have saved it, runs the frames,
// delivers clicks and prints the screen as text. The program and the tests share it.
using System;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Scene
{
    /// <summary>
    /// Each frame the host runs advances game time by this much, so Wait(1) runs 50 frames.
    /// </summary>
    public const float FrameTime = 0.02f;

    public static GameManager Manager;
    public static PillarControl[] Pillars;

    public static void Load()
    {
        // Objects, prefabs, coroutines and time are emptied first, so Load can be called again to
        // start a fresh scene, as the tests do.
        Engine.Clear();

        GameObject totem = Make("TotemObject", null, 0, 0);
        TotemPiece piece = totem.AddComponent<TotemPiece>();
        // The art is missing: each sprite field gets a blank placeholder named after it.
        foreach (FieldInfo field in typeof(TotemPiece).GetFields().Where(f => f.FieldType == typeof(Sprite)))
        {
            field.SetValue(piece, new Sprite { name = field.Name });
        }
        totem.AddComponent<Rigidbody2D>();
        totem.AddComponent<BoxCollider2D>().size = new Vector2(2, 2);
        Make("Face", totem, 0, 0).AddComponent<SpriteRenderer>();
        Make("Sprite", totem, 0, 0).AddComponent<SpriteRenderer>();
        // Registers the piece under its name, TotemObject. It and its two child renderers become
        // assets, so no frame wakes them and FindObjectsOfType never returns them.
        Resources.Add(totem);

        // The floor's top is at y 0 and it spans x -2 to 6, under all three columns. A 2-high
        // piece resting on it has its centre at y 1, which PieceAt calls row 0.
        Make("Floor", null, 2, -0.5f).AddComponent<BoxCollider2D>().size = new Vector2(8, 1);
        GameObject[] spawners = Group("Spawners", null, 0, 17, false, 3);

        GameObject sensors = Make("Sensors", null, 0, 0);
        SensorController controller = sensors.AddComponent<SensorController>();
        controller.AS = sensors.AddComponent<AudioSource>();
        controller.pop = new AudioClip { name = "pop" };
        controller.matchParticlePrefab = Make("MatchParticle", null, 0, 0);
        Resources.Add(controller.matchParticlePrefab);
        // Each row sensor is 5 wide and 1 high. The tests expect their centres at y 1, 3, 5 and 7,
        // the centres of rows 0 to 3.
        foreach (GameObject row in Group("Rows", sensors, 2, 1, true, 4))
        {
            Sensor(row, 5, 1);
        }
        GameObject[] columns = Group("Columns", sensors, 0, 4, false, 3);
        GameObject[] pillars = Group("Pillars", null, 0, -2, false, 3);
        Pillars = new PillarControl[3];
        for (int i = 0; i < 3; i++)
        {
            TotemPieceSpawner spawner = spawners[i].AddComponent<TotemPieceSpawner>();
            spawner.Column = i;
            // A column sensor covers rows 0 to 3 only, so a fifth piece above doesn't count.
            MatchSensor sensor = Sensor(columns[i], 1, 7);
            sensor.vertical = true;
            sensor.verticalSpawner = spawner;
            Pillars[i] = pillars[i].AddComponent<PillarControl>();
            Pillars[i].colum = sensor;
        }

        GameObject canvas = Make("Canvas", null, 0, 0);
        UIScoreAndTime scoreTime = Add<UIScoreAndTime>("ScoreAndTime", canvas);
        scoreTime.ScoreTXT = Add<Text>("Score", scoreTime.gameObject);
        scoreTime.Time = Add<Slider>("Time", scoreTime.gameObject);
        UIGameOverScreen gameOver = Add<UIGameOverScreen>("GameOver", canvas);
        gameOver.ScoreTXT = Add<Text>("Score", gameOver.gameObject);
        gameOver.gameObject.SetActive(false);
        UIHoldPiece hold = Add<UIHoldPiece>("Hold", canvas);
        hold.canvasGroup = hold.gameObject.AddComponent<CanvasGroup>();
        hold.Piece = Add<Image>("Piece", hold.gameObject);
        hold.Face = Add<Image>("Face", hold.Piece.gameObject);

        Manager = Add<GameManager>("GameManager", null);
        Manager.ResetButton = Add<Button>("Reset", canvas);
        Manager.ExitButton = Add<Button>("Exit", canvas);
        // Only Exit gets a listener in this method: a click reaches Button.OnPointerClick, whose
        // onClick then calls QuitGame.
        Manager.ExitButton.onClick.AddListener(Manager.QuitGame);
        Manager.GameOverScreen = gameOver;
        Manager.ScoreTime = scoreTime;
        // The first frame wakes and starts every script, as loading a scene does.
        Engine.Frame(FrameTime);
    }

    static GameObject Make(string name, GameObject parent, float x, float y)
    {
        GameObject go = new GameObject(name);
        // A null parent leaves the object at the scene's root, where localPosition is also its
        // world position.
        go.transform.parent = parent?.transform;
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    static T Add<T>(string name, GameObject parent) where T : Component
    {
        return Make(name, parent, 0, 0).AddComponent<T>();
    }

    /// <summary>
    /// Children laid out 2 apart by the editor's "Group Children" menu.
    /// </summary>
    static GameObject[] Group(string name, GameObject parent, float x, float y, bool vertical, int count)
    {
        TransformGroup group = Make(name, parent, x, y).AddComponent<TransformGroup>();
        group.Vertical = vertical;
        // The children start unnamed at the group's origin and are made before CreatePoints runs.
        // The tests expect it to place and name them, for example the spawners as 1, 2 and 3 at x
        // 0, 2 and 4.
        GameObject[] children = Enumerable.Range(0, count).Select(i => Make("", group.gameObject, 0, 0)).ToArray();
        group.CreatePoints();
        return children;
    }

    static MatchSensor Sensor(GameObject go, float width, float height)
    {
        BoxCollider2D box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        // A trigger box never holds bodies up; the physics step only reports overlaps to its
        // scripts as OnTriggerEnter2D and OnTriggerExit2D.
        box.isTrigger = true;
        return go.AddComponent<MatchSensor>();
    }

    public static void Wait(float seconds)
    {
        // The frame count is seconds / 0.02, rounded to the nearest whole number: 0.5 s gives 25
        // frames, and a wait of under half a frame, or a negative one, gives none.
        for (int i = 0; i < Math.Round(seconds / FrameTime); i++)
        {
            Engine.Frame(FrameTime);
        }
    }

    /// <summary>
    /// Delivers a click to the object's IPointerClickHandler components, as the event system does.
    /// </summary>
    public static void Click(Component target)
    {
        // Every click handler on the object receives the click, in the order the components were
        // added, each with an empty PointerEventData.
        foreach (IPointerClickHandler handler in target.gameObject.GetComponents<IPointerClickHandler>())
        {
            handler.OnPointerClick(new PointerEventData());
        }
    }

    /// <summary>
    /// The piece at rest in a column (0 to 2, left to right) and row (0 at the bottom), or null.
    /// </summary>
    public static TotemPiece PieceAt(int column, int row)
    {
        // A piece counts only with zero vertical speed and a centre within 0.01 of x = 2 * column,
        // y = 2 * row + 1; for column 1, row 2 that is (2, 5). Indices off the board match nothing
        // and give null.
        return UnityEngine.Object.FindObjectsOfType<TotemPiece>().FirstOrDefault(p => p.RB.velocity.y == 0
            && Math.Abs(p.transform.position.x - 2 * column) < 0.01f && Math.Abs(p.transform.position.y - (2 * row + 1)) < 0.01f);
    }

    public static string Screen()
    {
        UIHoldPiece hold = UIHoldPiece.current;
        StringBuilder screen = new StringBuilder();
        screen.AppendLine($"score {Manager.ScoreTime.ScoreTXT.text}   time {Manager.ScoreTime.Time.value:0.00}");
        screen.AppendLine("game over: " + (Manager.GameOverScreen.gameObject.activeSelf ? "shown, score " + Manager.GameOverScreen.ScoreTXT.text : "hidden"));
        screen.AppendLine("hold: " + (hold.Piece.gameObject.activeSelf ? $"shown, {hold.Face.sprite.name} on {hold.Piece.sprite.name}" : "hidden") + $", alpha {hold.canvasGroup.alpha}");
        // Rows are printed from 3 down to 0, so the text reads like the board with the top row
        // first.
        for (int row = 3; row >= 0; row--)
        {
            screen.Append($"row {row}:");
            for (int column = 0; column < 3; column++)
            {
                TotemPiece p = PieceAt(column, row);
                // A cell shows the face and piece sprite names. The star marks a piece whose
                // colour has a red channel below 1.
                string cell = p == null ? "." : $"{p.FaceImage.sprite.name}/{p.PieceImage.sprite.name}{(p.PieceImage.color.r < 1 ? "*" : "")}";
                screen.Append("  " + cell.PadRight(25));
            }
            screen.AppendLine();
        }
        return screen.Append("(* matched)").ToString();
    }
}
