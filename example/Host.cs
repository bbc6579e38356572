// The start: a console host that plays Unity's part for the scripts. It builds a scene, then runs the commands that it
// reads from standard input, one a line, until the input ends or the game quits.
using System;
using System.IO;
using UnityEngine;

public static class Host
{
    public static void Main(string[] args)
    {
        Scenes.Register();
        Runtime.Load(args.Length > 0 ? args[0] : "TitleScreen");
        string line;
        while (!Runtime.HasQuit && (line = Console.ReadLine()) != null)
            Command(line, Console.Out);
    }

    public static void Command(string line, TextWriter output)
    {
        string[] words = line.Trim().Split(' ');
        string rest = line.Trim().Substring(words[0].Length).Trim();
        switch (words[0])
        {
            case "frames": for (int i = int.Parse(words[1]); i > 0 && !Runtime.HasQuit; i--) Runtime.Frame(); break;
            case "mouse": Input.mousePosition = new Vector3(float.Parse(words[1]), float.Parse(words[2]), 0); break;
            case "down": Input.mouseHeld = true; break;
            case "up": Input.mouseHeld = false; break;
            case "hold": Input.held.Add(rest); break;
            case "let": Input.held.Remove(rest); break;
            case "button": GUI.clicked = rest; break;
            case "type": GUI.typed = rest; break;
            case "screen": Screen.width = int.Parse(words[1]); Screen.height = int.Parse(words[2]); break;
            case "show": Show(output); break;
            case "": break;
            default: output.WriteLine("unknown command: " + words[0]); break;
        }
    }

    // Each active object with its position and what it shows or plays, then the GUI lines of the last frame
    static void Show(TextWriter output)
    {
        foreach (GameObject go in Runtime.objects.ToArray())
        {
            if (!go.activeInHierarchy) continue;
            string line = go.name + " " + go.transform.position;
            fgSpriteTextMesh text = go.GetComponent<fgSpriteTextMesh>();
            if (text != null) line += " text \"" + text.Text + "\"";
            fgSpriteMesh sprite = go.GetComponent<fgSpriteMesh>();
            if (sprite != null) line += " sprite " + sprite.Sprite;
            MeshFilter filter = go.GetComponent<MeshFilter>();
            if (filter != null && filter.sharedMesh != null && filter.sharedMesh.colors.Length > 0) line += " colour " + filter.sharedMesh.colors[0];
            if (go.renderer != null && go.renderer.sharedMaterial != null) line += " material " + go.renderer.sharedMaterial.color;
            if (go.animation != null && go.animation.Playing().Count > 0) line += " animation " + string.Join(",", go.animation.Playing());
            if (go.audio != null && go.audio.isPlaying) line += " sound " + go.audio.clip.name + " volume " + go.audio.volume.ToString("0.00") + " pitch " + go.audio.pitch.ToString("0.00");
            output.WriteLine(line);
        }
        foreach (string line in GUI.lines) output.WriteLine("gui " + line);
    }
}
