/*
 * Plays the game from text commands in a player's place: each input line becomes a command word
 * and an argument, which turn into hold-control pointer events, a button's onClick, a run of
 * frames, a dump of active objects or a context-menu item on the lesson question. Time moves only
 * on wait, so Invoke timers, coroutines and Update stay frozen between other commands.
 */
using System;
using System.Globalization;
using UnityEditor;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The start: does the engine's part for the classroom scene, which Unity would host. Builds the
/// scene, runs frames of 0.02 s and takes one command a line from standard input.
/// </summary>
public static class Program
{
    const float FrameTime = 0.02f;

    public static void Main()
    {
        Scene.Build();
        // This first frame runs Start on the new scripts, so Classroom.Start has begun teaching
        // and scheduled its turn before the first command is read.
        Engine.Frame(FrameTime);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            try
            {
                Execute(line);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.GetType().Name + ": " + e.Message);
            }
        }
    }

    public static void Execute(string line)
    {
        // Split into at most two parts, so the path in "click HUD/Pause Button" keeps its space; a
        // blank line leaves an empty command word and reports unknown command.
        string[] words = line.Trim().Split(' ', 2);
        string argument = words.Length > 1 ? words[1] : string.Empty;
        switch (words[0])
        {
            case "press":
                // A press while the hold trigger is off or hidden is dropped without any message.
                if (HoldReached())
                    GameHud.Instance.MonkeyButtonDown(new PointerEventData());
                break;
            case "release":
                if (HoldReached())
                    GameHud.Instance.MonkeyButtonUp(new PointerEventData());
                break;
            case "drag":
                // "drag 3 -4" gives delta (3, -4); "drag 3" throws when delta[1] is read, and Main
                // prints the exception.
                string[] delta = argument.Split(' ');
                if (HoldReached())
                    GameHud.Instance.MonkeyButtonMove(new PointerEventData { delta = new Vector2(Number(delta[0]), Number(delta[1])) });
                break;
            case "click":
                GameObject tapped = GameObject.Find(argument);
                if (tapped != null && tapped.GetComponent<Button>() != null)
                    tapped.GetComponent<Button>().onClick.Invoke();
                else
                    Console.WriteLine("no active button at " + argument);
                break;
            case "wait":
                // Seconds are rounded to whole 0.02 s frames: "wait 0.5" runs 25 frames, while a
                // negative or very small value runs none.
                for (int frames = (int)Math.Round(Number(argument) / FrameTime); frames > 0; frames--)
                    Engine.Frame(FrameTime);
                break;
            case "show":
                foreach (GameObject gameObject in Engine.Objects())
                    if (gameObject.activeInHierarchy)
                        Console.WriteLine(Describe(gameObject));
                break;
            case "menu":
                if (!ContextMenuRunner.Run(Classroom.Instance.LessonQuestion, argument))
                    Console.WriteLine("no context-menu item " + argument);
                break;
            default:
                Console.WriteLine("unknown command: " + line);
                break;
        }
    }

    // The scene's trigger entries call GameHud while the hold control's trigger is enabled.
    static bool HoldReached()
    {
        EventTrigger hold = GameHud.Instance._monkeyEventTrigger;
        return hold.enabled && hold.gameObject.activeInHierarchy;
    }

    static float Number(string text)
    {
        return float.Parse(text, CultureInfo.InvariantCulture);
    }

    static string Describe(GameObject gameObject)
    {
        string line = PathOf(gameObject.transform);
        Text text = gameObject.GetComponent<Text>();
        if (text != null)
            line += " | text \"" + text.text.Replace("\n", "\\n") + "\" alpha " + text.color.a;
        Image image = gameObject.GetComponent<Image>();
        if (image != null)
            line += " | fill " + image.fillAmount + " colour " + image.color;
        AudioSource audio = gameObject.GetComponent<AudioSource>();
        if (audio != null)
            line += (audio.isPlaying ? " | playing" : " | stopped") + " volume " + audio.volume;
        return line;
    }

    static string PathOf(Transform transform)
    {
        return transform.parent == null ? transform.name : PathOf(transform.parent) + "/" + transform.name;
    }
}
