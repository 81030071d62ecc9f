/*
 * Registers and opens the Setup scene, then reads one command per line from standard input until
 * input ends or the player quits. Each line is split into a command and an argument. The input
 * commands (click, down, up, key) each run one frame after the input is given. After every line,
 * any entries newly added to Player.Errors are printed, so each error appears once.
 * ArgumentException messages, such as an unknown key name, are printed instead of ending the loop.
 * When input ends without a quit command, the player is still quit once.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.StandIn;

/// <summary>
/// The start: opens the Setup scene, then runs frames and the player's commands from standard input,
/// one a line: wait &lt;seconds&gt;, click &lt;path&gt;, down &lt;path&gt;, up &lt;path&gt;, key &lt;KeyCode&gt;, screen, quit.
/// </summary>
public static class Program
{
    public static void Main()
    {
        SetupScene.Register();
        Player.Open("Setup");
        // Counts how many entries of Player.Errors have been printed; the loop below prints only
        // those added since the last line.
        int reported = 0;
        string line;
        // HasQuit is checked before reading, so the quit command ends the loop without reading
        // another line.
        while (!Player.HasQuit && (line = Console.ReadLine()) != null)
        {
            // Splitting at the first space only keeps spaces inside a path: "click Canvas/Play
            // Button" gives "click" and "Canvas/Play Button".
            string[] parts = line.Trim().Split(new[] { ' ' }, 2);
            string argument = parts.Length > 1 ? parts[1].Trim() : string.Empty;
            try
            {
                Run(parts[0], argument);
            }
            catch (ArgumentException e)
            {
                Console.WriteLine(e.Message);
            }
            for (; reported < Player.Errors.Count; reported++)
            {
                Console.WriteLine("error: " + Player.Errors[reported].Message);
            }
        }
        // Reached at end of input; quitting here runs the player's shutdown even when no quit
        // command was sent.
        if (!Player.HasQuit)
        {
            Player.Quit();
        }
    }

    static void Run(string command, string argument)
    {
        switch (command)
        {
            case "wait":
                // Wait advances time without the extra frame the input commands add; the invariant
                // culture makes "0.5" parse the same under any locale.
                Player.Wait(float.Parse(argument, CultureInfo.InvariantCulture));
                break;
            case "click":
                Player.Click(argument);
                // One frame after the click lets its handlers run before the next command or a
                // screen dump.
                Player.Frame();
                break;
            case "down":
                Player.Down(argument);
                Player.Frame();
                break;
            case "up":
                Player.Up(argument);
                Player.Frame();
                break;
            case "key":
                // Enum.Parse is case-sensitive and throws ArgumentException for an unknown name,
                // which Main prints.
                Player.Key((KeyCode)Enum.Parse(typeof(KeyCode), argument));
                Player.Frame();
                break;
            case "screen":
                Console.Write(Player.Screen());
                break;
            case "quit":
                Player.Quit();
                break;
            // A blank line, which trims to an empty command, does nothing.
            case "":
                break;
            default:
                Console.WriteLine("commands: wait <seconds>, click <path>, down <path>, up <path>, key <KeyCode>, screen, quit");
                break;
        }
    }
}
