// Starts the game: seeds Random, loads the scene, then runs typed commands in frames of 0.02 s.
using System;
using System.Globalization;
using UnityEngine;

public static class Program
{
    const string Usage = "usage: wait S | pillar C | piece C R | reset | exit | escape   (C 0 to 2, R 0 to 3 from the bottom)";

    public static void Main(string[] args)
    {
        // Invariant culture makes float.TryParse read "0.5" with a dot and makes Screen print the
        // time as 0.50, whatever the machine's locale.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // A seed given as the first argument replays the same board on every run; without one, the
        // tick count gives a different board each time. A non-numeric argument makes int.Parse
        // throw.
        UnityEngine.Random.InitState(args.Length > 0 ? int.Parse(args[0]) : Environment.TickCount);
        Scene.Load();
        Console.WriteLine(Usage);
        Console.WriteLine(Scene.Screen());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // The command is rebuilt from the non-empty words, so "  reset " with extra spaces
            // still matches the exact commands below.
            string command = string.Join(" ", words);
            int column = -1;
            if (words.Length == 2 && words[0] == "wait" && float.TryParse(words[1], out float seconds))
            {
                Scene.Wait(seconds);
            }
            else if (words.Length == 2 && words[0] == "pillar" && int.TryParse(words[1], out column) && column >= 0 && column < 3)
            {
                Scene.Click(Scene.Pillars[column]);
            }
            else if (words.Length == 3 && words[0] == "piece" && int.TryParse(words[1], out column) && int.TryParse(words[2], out int row))
            {
                // A position off the board, or one whose piece is still moving, finds no piece, so
                // no bounds check is needed here.
                TotemPiece piece = Scene.PieceAt(column, row);
                if (piece == null)
                {
                    Console.WriteLine($"no piece at rest in column {column}, row {row}");
                }
                else
                {
                    Scene.Click(piece);
                }
            }
            else if (command == "reset" || command == "exit")
            {
                Scene.Click(command == "reset" ? Scene.Manager.ResetButton : Scene.Manager.ExitButton);
            }
            else if (command == "escape")
            {
                Input.Press(KeyCode.Escape);
                // One frame is enough: the key counts as down for that frame only, since Frame
                // clears it at the end.
                Engine.Frame(Scene.FrameTime);
            }
            else
            {
                Console.WriteLine(Usage);
                // A bad command runs no frame, so the quit check and the screen print are skipped.
                continue;
            }
            if (Application.QuitCalled)
            {
                Console.WriteLine("Application.Quit: the game ends.");
                return;
            }
            Console.WriteLine(Scene.Screen());
        }
    }
}
