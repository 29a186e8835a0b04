// The start: does Unity's part for the menu scene. The first argument, if given, is the address of the
// more-games list; then one tap a line from standard input, a button's name and its argument, each
// followed by a few seconds of game time and what the screen shows.
using System;
using UnityEngine;
using UnityEngine.UI;

static class Program {
    static void Main(string[] args) {
        MenuScene scene = new MenuScene(args.Length > 0 ? args[0] : null);
        PlayerLoop.Run(1f);
        Show();
        for (string line; (line = Console.ReadLine()) != null; ) {
            string[] tap = line.Trim().Split(' ', 2);
            if (tap[0] == "") {
                continue;
            }
            Console.WriteLine("> " + line.Trim());
            try {
                if (!scene.Tap(tap[0], tap.Length > 1 ? tap[1] : null)) {
                    Console.WriteLine("unknown button: " + tap[0]);
                    continue;
                }
                PlayerLoop.Run(6f);
            } catch (Exception e) {
                Console.WriteLine(e.GetType().Name + ": " + e.Message);
            }
            Show();
        }
        Application.Quit();
    }

    // Each active object by name, with its text, button state, sprite or fill, texture size and position.
    static void Show() {
        Console.WriteLine("-- screen --");
        foreach (GameObject go in UnityEngine.Object.FindObjectsOfType<GameObject>()) {
            string line = "  " + go.name;
            Text text = go.GetComponent<Text>();
            if (text) {
                line += " \"" + text.text + "\"";
            }
            Button button = go.GetComponent<Button>();
            if (button) {
                line += button.interactable ? " [button]" : " [locked]";
            }
            Image image = go.GetComponent<Image>();
            if (image && image.sprite) {
                line += " sprite " + image.sprite.name + Size(image.sprite.texture);
            }
            if (image && image.fillAmount < 1f) {
                line += " fill " + image.fillAmount.ToString("0.00");
            }
            RawImage raw = go.GetComponent<RawImage>();
            if (raw && raw.texture) {
                line += " texture" + Size(raw.texture);
            }
            Vector3 position = go.transform.localPosition;
            if (position.x != 0f || position.y != 0f) {
                line += " at (" + position.x + ", " + position.y + ")";
            }
            Console.WriteLine(line);
        }
    }

    static string Size(Texture2D texture) {
        return texture ? " " + texture.width + "x" + texture.height : "";
    }
}
