/*
 * Runs the game from standard input: level 0 gets a builder and is loaded, then each typed line is
 * answered in turn. Play hands the line's input to Host.SetInput and steps Host.Frame in 1/60 s
 * frames. Status then reads Scene.player and Scene.texts, while Look searches the active renderers
 * and texts. A FormatException ends only its own line, with a "??" reply.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Runs the game from typed lines: "seconds and what is held" runs that many 1/60 s frames and
/// prints a status line; "?" lists what a player would see.
/// </summary>
public static class Program {
    static void Main() {
        // This runs on every load of level 0, so Scene.Build must make the whole scene anew each
        // time.
        Host.Register(0, () => {
            Scene.Build();
            Console.WriteLine("-- level 0 built");
        });
        // Outside a frame this loads at once, so the scene exists before the first line is read.
        SceneManager.LoadScene(0);
        string line;
        while((line = Console.ReadLine()) != null) {
            try {
                Console.WriteLine(Play(line));
            }
            catch(FormatException e) {
                Console.WriteLine("?? " + e.Message);
            }
        }
    }

    /// <summary>Keys (Space, E), mouse buttons (Mouse0, Mouse1), a mouse position x,y and axes
    /// Name=value (Horizontal, Vertical, Mouse_X, Mouse_Y) are held for the given seconds.</summary>
    public static string Play(string line) {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // A blank line, like "?", lists the scene and runs no frames.
        if(words.Length == 0 || words[0] == "?") {
            return Look();
        }
        List<KeyCode> keys = new List<KeyCode>();
        List<int> buttons = new List<int>();
        Dictionary<string, float> axes = new Dictionary<string, float>();
        // The mouse stays where earlier lines put it unless this line gives x,y. Keys, buttons and
        // axes that are not named are released.
        Vector3 mouse = Input.mousePosition;
        foreach(string w in words.Skip(1)) {
            string[] parts = w.Split('=', ',');
            if(w.Contains('=')) {
                // A space cannot sit inside one word, so "_" stands for it: "Mouse_X=2" sets the
                // axis "Mouse X" to 2.
                axes[parts[0].Replace('_', ' ')] = Number(parts[1]);
            }
            else if(w.Contains(',')) {
                mouse = new Vector3(Number(parts[0]), Number(parts[1]), 0);
            }
            else if(w.StartsWith("Mouse")) {
                // Only words with no = and no comma reach this point: "Mouse1" holds button 1, and
                // "Mousex" throws FormatException.
                buttons.Add(int.Parse(w.Substring(5)));
            }
            else if(Enum.TryParse(w, out KeyCode key)) {
                keys.Add(key);
            }
            else {
                throw new FormatException("unknown input " + w);
            }
        }
        Host.SetInput(keys, buttons, mouse, axes);
        // Seconds round to whole frames: 0.5 gives 30, 0.01 gives 0.6 and so 1, and 0 runs none
        // but still reports.
        for(int frames = (int)Math.Round(Number(words[0]) * 60); frames > 0; frames--) {
            Host.Frame(1 / 60f);
        }
        return Status();
    }

    static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    static string Status() {
        JetPackMovement jet = Scene.player.GetComponent<JetPackMovement>();
        Inventory inventory = Scene.player.GetComponent<Inventory>();
        // Amounts are read at each resource's index, so currentResourceAmounts must be at least as
        // long as currentResources.
        IEnumerable<string> pack = jet.currentResources.Select((r, i) => r.GetComponent<InventoryRockSelection>().type + ":" + jet.currentResourceAmounts[i]);
        IEnumerable<string> shown = Scene.texts.Where(t => t.enabled).Select(t => '"' + t.text + '"');
        return string.Format(CultureInfo.InvariantCulture, "t={0:F2} pos={1} grounded={2} fuelTime={3} packStrength={4:0.###} inventory=[{5}] open={6} pack=[{7}] {8}",
            Time.time, Scene.player.transform.position, jet.grounded, jet.fuelTime, jet.packStrength,
            string.Join(", ", inventory.inventoryContents.Select(s => s.name)), inventory.inventoryOpen, string.Join(", ", pack), string.Join(" ", shown));
    }

    static string Look() {
        IEnumerable<string> seen = UnityEngine.Object.FindObjectsOfType<MeshRenderer>().Select(r => r.name + " " + r.transform.position
            + (r.isVisible ? " screen " + Camera.main.WorldToScreenPoint(r.transform.position) : "") + " " + r.material.color);
        IEnumerable<string> words = UnityEngine.Object.FindObjectsOfType<Text>().Select(t => t.name + (t.enabled ? " shows \"" + t.text + '"' : " hidden"));
        return string.Join("\n", seen.Concat(words));
    }
}
