// The host program: does the Unity player's part for the game. It builds the start scene, runs the
// frame loop at a fixed frame time, builds a stand-in of each scene the game loads and feeds the
// pointer and keys from commands read from standard input, one per line:
//   wait S        run frames for S seconds
//   click NAME    press and release on the active object NAME that has a collider
//   tap X Y       press and release at screen point X Y (pixels, origin bottom left)
//   tap NAME      press and release at the screen point of the active object NAME
//   key KEY       a key press (a KeyCode name, e.g. Escape)
//   list          active objects with enabled colliders, with their screen points
//   quit          end
// Blank lines and lines starting with # are skipped.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

static class Program
{
    static void Main()
    {
        Host.start();
        string line;
        while (!Host.ended && (line = Console.ReadLine()) != null)
        {
            string output = Host.run(line);
            if (output != null)
                Console.Write(output);
        }
    }
}

internal static class Host
{
    public const float frameTime = 1f / 30;
    // Frames run after each command, so that press and release edges and short clips are seen.
    public const int settleFrames = 4;

    // The quit command was given or the game quit.
    public static bool ended
    {
        get { return _quit || EngineHost.quitRequested; }
    }

    static bool _quit;

    // The start scene: the GameManager prefab instance tagged EntryPoint, GameStart, the window root.
    public static void start()
    {
        _quit = false;
        EngineHost.sceneBuilder = buildScene;

        // The saved start scene has the tag on the object before its Awake (which looks for it) runs:
        // the copy is made inactive, tagged, then activated.
        GameObject template = (GameObject)Resources.Load("core/GameManager");
        template.SetActive(false);
        GameObject manager = (GameObject)UnityEngine.Object.Instantiate(template);
        template.SetActive(true);
        manager.tag = "EntryPoint";
        manager.SetActive(true);

        new GameObject("GameStart").AddComponent<GameStart>();
        // Windows go under the root, in front of the level scene (the cameras look along +Z).
        new GameObject("UiRoot") { tag = "UiRoot" }.transform.position = new Vector3(0, 0, -10);
    }

    // "mainMenu" is an empty scene; any other name is a level location, all sharing one stand-in.
    public static void buildScene(string name)
    {
        if (name == "mainMenu")
            return;
        GameObject scene = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("scenes/level"));
        scene.name = name;
    }

    public static void frames(int count)
    {
        for (int i = 0; i < count && !EngineHost.quitRequested; i++)
            EngineHost.step(frameTime);
    }

    // Runs one command line; returns what it prints (list, errors) or null.
    public static string run(string command)
    {
        string[] args = command.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (args.Length == 0 || args[0].StartsWith("#") || ended)
            return null;
        switch (args[0])
        {
            case "wait":
                if (args.Length != 2)
                    break;
                frames((int)Math.Round(parse(args[1]) / frameTime));
                return null;

            case "click":
            case "tap":
                if (args.Length == 3 && args[0] == "tap")
                    return press(new Vector3(parse(args[1]), parse(args[2]), 0));
                if (args.Length != 2)
                    break;
                GameObject go = find(args[1], args[0] == "click");
                if (go == null)
                    return "no active " + (args[0] == "click" ? "clickable " : "") + "object " + args[1] + "\n";
                return press(screenPoint(go));

            case "key":
                KeyCode key;
                if (args.Length != 2 || !Enum.TryParse(args[1], true, out key))
                    break;
                EngineHost.pressKey(key);
                frames(settleFrames);
                return null;

            case "list":
                return list();

            case "quit":
                _quit = true;
                return null;
        }
        return "unknown command: " + command + "\n";
    }

    static float parse(string s)
    {
        return float.Parse(s, CultureInfo.InvariantCulture);
    }

    static string press(Vector3 point)
    {
        EngineHost.setPointer(point, true);
        frames(1);
        EngineHost.setPointer(point, false);
        frames(1 + settleFrames);
        return null;
    }

    static IEnumerable<GameObject> active()
    {
        return EngineHost.liveObjects().Where(g => g.activeInHierarchy);
    }

    static bool clickable(GameObject go)
    {
        Collider c = go.GetComponent<Collider>();
        return c != null && c.enabled;
    }

    public static GameObject find(string name, bool withCollider)
    {
        return active().FirstOrDefault(g => g.name == name && (!withCollider || clickable(g)));
    }

    // The screen point of an object: its collider's centre, else its position, through the main
    // camera; with no camera the screen centre is world (0, 0).
    public static Vector3 screenPoint(GameObject go)
    {
        Vector3 world = clickable(go) ? go.GetComponent<Collider>().bounds.center : go.transform.position;
        Camera cam = Camera.main;
        if (cam != null)
            return cam.WorldToScreenPoint(world);
        return new Vector3(world.x + Screen.width / 2, world.y + Screen.height / 2, 0);
    }

    static string list()
    {
        StringBuilder sb = new StringBuilder();
        foreach (GameObject go in active().Where(clickable))
        {
            Vector3 p = screenPoint(go);
            sb.AppendFormat(CultureInfo.InvariantCulture, "{0} {1:0} {2:0}\n", go.name, p.x, p.y);
        }
        return sb.ToString();
    }
}
