// The start: plays SampleScene in real time from commands typed one a line (see README.md), and after
// each prints what the screen shows. It holds no game rule; all behaviour comes from src/.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

var moves = new Dictionary<string, (string axis, float value)>
{
    ["w"] = ("Vertical", 1), ["s"] = ("Vertical", -1), ["a"] = ("Horizontal", -1), ["d"] = ("Horizontal", 1),
};
SampleScene.Register();
SceneManager.LoadScene("SampleScene");
Play(0.05f);
Show();
for (string line; (line = Console.ReadLine()) != null;)
{
    var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0) continue;
    float number = 0;
    bool numbered = words.Length > 1 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out number) && number >= 0;
    string command = words[0].ToLowerInvariant();
    if (command == "quit") break;
    if (moves.TryGetValue(command, out var move) && numbered)
    {
        Input.axes[move.axis] = move.value;
        Play(number);
        Input.axes.Clear();
    }
    else if (command == "p" || command == "u")
    {
        Input.keys.Add(command);
        Play(0.05f);
        Input.keys.Clear();
    }
    else if (command == "wait" && numbered) Play(number);
    else if (command == "choose" && numbered) Click(SampleScene.levelUpPanel, (int)number - 1);
    else if (command == "restart") Click(SampleScene.losePanel, 0);
    else
    {
        Console.WriteLine($"not understood, ignored: {line}");
        continue;
    }
    Show();
}

// Frames in real time, each as long as it really took.
static void Play(float seconds)
{
    var clock = Stopwatch.StartNew();
    double last = 0;
    do
    {
        Thread.Sleep(10);
        double now = clock.Elapsed.TotalSeconds;
        Engine.Step((float)(now - last));
        last = now;
    } while (last < seconds);
}

static void Click(GameObject panel, int index)
{
    if (!panel.activeSelf || index < 0 || index >= panel.transform.childCount)
    {
        Console.WriteLine("no such button on the screen");
        return;
    }
    panel.transform.GetChild(index).GetComponent<Button>().onClick.Invoke();
    Play(0.05f);
}

static void Show()
{
    var at = SampleScene.player.transform.position;
    Console.WriteLine(FormattableString.Invariant($"[{SampleScene.clock.text}] {SampleScene.hpText.text}  {SampleScene.expText.text}  player at ({at.x:0.0}, {at.y:0.0})  enemies: {SampleScene.spawner.livingEnemies.Count}"));
    var skills = SampleScene.player.transform.GetChild(0).Cast<Transform>().Select(t => t.GetComponent<Skill>());
    Console.WriteLine("skills: " + string.Join(", ", skills.Select(s => $"{s.GetType().Name} level {s.currentLevel}")));
    if (SampleScene.levelUpPanel.activeSelf)
        Console.WriteLine("LEVEL UP, choose: " + string.Join("  ", SampleScene.levelUpPanel.transform.Cast<Transform>()
            .Select((t, i) => $"{i + 1}) {t.GetComponent<TextMeshProUGUI>().text}")));
    if (SampleScene.winPanel.activeSelf) Console.WriteLine("YOU WIN: the boss is dead");
    if (SampleScene.losePanel.activeSelf) Console.WriteLine("YOU LOSE: type restart");
}
