/*
 * Drives the loaded scenes through text gestures and reports what the screen shows. Start resets
 * the world, registers the scenes, loads the location and runs half a second of frames before
 * returning a player. Do splits one gesture into a verb and its argument, resolves each object
 * name through Matches, and hands the object to Pointer, a PlayerInput or a dropdown before
 * stepping one frame. Matching walks each active object's parent chain against a slash-separated
 * path. Screen prints every object through Label, which picks the shortest such path that Matches
 * resolves to that object alone.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Stand-in for the Unity player: it loads the scenes, runs the frames, takes the player's gestures
/// and tells what the screen shows. Names are an object's name, or a path of names ending in it;
/// "[i]" picks the i-th of siblings that share a name.
/// </summary>
public class Player
{
    public static Player Start(string location)
    {
        World.Reset();
        Scenes.Register();
        // The UI scene is loaded first only for names in Scenes.Locations, so any other registered
        // scene, such as DropdownSample, loads without it.
        if (Scenes.Locations.Contains(location))
        {
            SceneManager.LoadScene(Scenes.UI);
        }
        SceneManager.LoadScene(location);
        World.Run(0.5f);
        return new Player();
    }

    public string Do(string gesture)
    {
        // The split keeps everything after the first space as one argument, so "click Main Camera"
        // reaches Find whole. A blank gesture leaves words[0] empty, which falls to the default
        // case.
        string[] words = gesture.Trim().Split(' ', 2);
        string rest = words.Length > 1 ? words[1].Trim() : "";
        string output = "";
        switch (words[0])
        {
            case "click":
            case "rclick":
                GameObject target = Find(rest, ref output);
                if (target != null)
                {
                    Pointer.Click(target, words[0] == "click" ? PointerEventData.InputButton.Left : PointerEventData.InputButton.Right);
                }
                break;
            case "hover":
                GameObject hovered = Find(rest, ref output);
                if (hovered != null)
                {
                    Pointer.Hover(hovered);
                }
                break;
            case "drag":
                // Drag splits on every space, so neither name may contain one. With only one name,
                // to stays null and nothing is dragged, with no message for the missing end.
                string[] ends = rest.Split(' ');
                GameObject from = Find(ends[0], ref output);
                GameObject to = ends.Length > 1 ? Find(ends[1], ref output) : null;
                if (from != null && to != null)
                {
                    Pointer.Drag(from, to);
                }
                break;
            case "key":
                Object.FindObjectOfType<PlayerInput>()?.Send(rest);
                break;
            case "choose":
                // The last word is the option index, so "choose Dropdown 2" sets value 2 on
                // Dropdown. split must be above 0 so a name precedes it, and int.Parse throws on a
                // non-number.
                int split = rest.LastIndexOf(' ');
                GameObject dropdown = split > 0 ? Find(rest.Substring(0, split), ref output) : null;
                if (dropdown != null && dropdown.GetComponent<TMP_Dropdown>() != null)
                {
                    dropdown.GetComponent<TMP_Dropdown>().value = int.Parse(rest.Substring(split + 1));
                }
                break;
            case "wait":
                // Invariant culture makes "0.5" parse the same on every machine. The early return
                // skips World.Step, so only the given time runs.
                World.Run(float.Parse(rest, CultureInfo.InvariantCulture));
                return output;
            case "load":
                SceneManager.LoadScene(rest);
                break;
            case "show":
                output = Screen();
                break;
            default:
                output = $"unknown gesture: {gesture}";
                break;
        }
        // Every other gesture, an unknown one included, is followed by one frame, so its effects
        // appear in the next "show".
        World.Step();
        return output;
    }

    /// <summary>
    /// One line for every active object that shows a text or a sprite.
    /// </summary>
    public static string Screen()
    {
        StringBuilder screen = new StringBuilder();
        foreach (GameObject go in ActiveObjects())
        {
            StringBuilder line = new StringBuilder();
            foreach (TMP_Text text in go.GetComponents<TMP_Text>())
            {
                if (text.enabled && !string.IsNullOrWhiteSpace(text.text))
                {
                    // Runs of whitespace, line breaks included, collapse to one space so each
                    // object stays on one line. Each enabled, non-blank text adds its own ": "
                    // part.
                    line.Append(": ").Append(Regex.Replace(text.text, @"\s+", " ").Trim());
                    if ((text.fontStyle & FontStyles.Bold) != 0)
                    {
                        line.Append(" (bold)");
                    }
                }
            }
            // An enabled Image wins. A missing or disabled Image falls back to a SpriteRenderer,
            // so a disabled highlight Image prints no sprite.
            Sprite sprite = go.GetComponent<Image>() is Image image && image.enabled ? image.sprite : go.GetComponent<SpriteRenderer>()?.sprite;
            if (sprite != null)
            {
                line.Append(" [").Append(sprite.name).Append(']');
            }
            if (line.Length > 0)
            {
                screen.Append(Label(go)).Append(line).Append('\n');
            }
        }
        // Trimming the last newline makes an empty screen return "".
        return screen.ToString().TrimEnd('\n');
    }

    public static GameObject Find(string name)
    {
        List<GameObject> found = Matches(name);
        return found.Count == 1 ? found[0] : null;
    }

    private static GameObject Find(string name, ref string output)
    {
        List<GameObject> found = Matches(name);
        if (found.Count != 1)
        {
            // Errors are appended rather than assigned, so a drag can report both ends, e.g. "no
            // object A" followed by "3 objects are named Cell".
            output += found.Count == 0 ? $"no object {name}\n" : $"{found.Count} objects are named {name}\n";
            return null;
        }
        return found[0];
    }

    private static IEnumerable<GameObject> ActiveObjects()
    {
        // Only objects active in the hierarchy can be shown or named.
        return World.Roots.SelectMany(World.Walk).Where(go => go.activeInHierarchy);
    }

    private static List<GameObject> Matches(string path)
    {
        string[] segments = path.Split('/');
        return ActiveObjects().Where(go => Fits(go, segments)).ToList();
    }

    private static bool Fits(GameObject go, string[] segments)
    {
        Transform t = go.transform;
        // The path is checked from its last segment up the parent chain and may start at any
        // level. "Answers/Answer0" fits wherever that pair sits. A path longer than the chain
        // fails on the null parent.
        for (int i = segments.Length - 1; i >= 0; i--, t = t.parent)
        {
            // A segment matches the plain name or the indexed form, so "Cell" still fits each of
            // several same-named siblings and Find then reports the count.
            if (t == null || (segments[i] != t.name && segments[i] != Segment(t)))
            {
                return false;
            }
        }
        return true;
    }

    private static string Segment(Transform t)
    {
        // Roots count as siblings of each other. A child's index counts every same-named child of
        // its parent, inactive ones included. Fifteen "Cell" children label as Cell[0] to
        // Cell[14].
        IEnumerable<Transform> siblings = t.parent != null ? t.parent.Cast<Transform>() : World.Roots.Select(r => r.transform);
        List<Transform> named = siblings.Where(s => s.name == t.name).ToList();
        return named.Count > 1 ? $"{t.name}[{named.IndexOf(t)}]" : t.name;
    }

    /// <summary>
    /// The shortest path that names this object alone.
    /// </summary>
    private static string Label(GameObject go)
    {
        string label = "";
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            // The path grows one parent per step. A text named "Label" under the Save button is
            // tried as "Label", which many objects share, and then as "Save/Label", which is
            // unique. If no step is unique, the loop runs up to the root and returns the full
            // path.
            label = label.Length == 0 ? Segment(t) : Segment(t) + "/" + label;
            if (Matches(label).Count == 1)
            {
                break;
            }
        }
        return label;
    }
}
