// The start: loads the Title scene and runs the game from commands typed one a line.
using System;
using System.Globalization;
using UnityEngine;

// With the invariant culture, float.Parse reads "0.5" and Show prints positions with a dot,
// whatever the machine's locale.
CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
Scenes.Register();
Engine.Start("Title");
string line;
while (!Engine.Quit && (line = Console.ReadLine()) != null)
{
    // Splits at the first space only, so "key joystick button 7" gives the command "key" and the
    // argument "joystick button 7".
    string[] words = line.Trim().Split(' ', 2);
    string argument = words.Length > 1 ? words[1].Trim() : "";
    // A missing second value (IndexOutOfRangeException) or a number that does not parse
    // (FormatException) is reported, and the loop goes on; any other exception ends the program.
    try
    {
        switch (words[0])
        {
            // Keys, buttons and clicks reach the game only in the next frame that runs, so a
            // "frames" command must follow; an axis value stays set until it is changed.
            case "key": Input.PressKey(argument); break;
            case "button": Input.PressButton(argument); break;
            case "axis":
                string[] axis = argument.Split(' ');
                Input.SetAxis(axis[0], float.Parse(axis[1]));
                break;
            case "click":
                string[] point = argument.Split(' ');
                Input.Click(float.Parse(point[0]), float.Parse(point[1]));
                break;
            case "frames":
                // Stops early if a frame sets Quit; a count of zero or less runs no frames.
                for (int i = int.Parse(argument); i > 0 && !Engine.Quit; i--)
                    Engine.Frame();
                break;
            case "show": Show(); break;
            case "": break;
            default: Console.WriteLine("commands: key NAME, button NAME, axis NAME VALUE, click X Y, frames N, show"); break;
        }
    }
    catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
    {
        Console.WriteLine("bad arguments: " + line);
    }
}

static void Show()
{
    foreach (GameObject go in Engine.Objects)
    {
        TextMesh text = go.GetComponent<TextMesh>();
        AudioSource audio = go.GetComponent<AudioSource>();
        Vector3 p = go.transform.position;
        // Prints one line for each live object: its name, x and y to at most two decimals, its
        // text in quotes if it has a TextMesh, and "muted" if its AudioSource is muted.
        Console.WriteLine($"{go.name} {p.x:0.##} {p.y:0.##}" + (text != null ? $" \"{text.text}\"" : "") + (audio != null && audio.mute ? " muted" : ""));
    }
    foreach (var (rect, text) in Engine.Buttons)
        Console.WriteLine($"button \"{text.Replace('\n', ' ')}\" {rect.x} {rect.y} {rect.width} {rect.height}");
}
