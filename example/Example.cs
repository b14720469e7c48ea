// Plays the host's part that the game's scene and the Unity player would: builds the scene's objects
// and wires their fields, runs the frames in real time, takes each typed line as Enter in the input
// field, and prints the screen whenever it changes. Ends on Application.Quit() or at the end of input.
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Example
{
    public static void Main()
    {
        BlockingCollection<string> lines = new BlockingCollection<string>();
        new Thread(() =>
        {
            for (string line; (line = System.Console.ReadLine()) != null;) lines.Add(line);
            lines.CompleteAdding();
        }) { IsBackground = true }.Start();

        SceneManager.Register(0, BuildScene);
        SceneManager.LoadScene(0);
        Stopwatch clock = Stopwatch.StartNew();
        string shown = null;
        while (!Application.quitRequested && !lines.IsCompleted)
        {
            if (lines.TryTake(out string typed)) Type(typed);
            Application.RunFrame((float)clock.Elapsed.TotalSeconds);
            clock.Restart();
            string screen = Screen();
            if (screen != shown) System.Console.WriteLine((shown = screen) + "\n----");
            Thread.Sleep(100);
        }
    }

    /// <summary>Scene 0: the controller with its log and input field, and three channels under tvSet.</summary>
    public static void BuildScene()
    {
        GameObject controllerObject = new GameObject("GameController");
        GameController controller = controllerObject.AddComponent<GameController>();
        controller.displayText = Add<Text>("DisplayText", null);
        controller.staticSprite = new Texture { name = "static" };
        controller.messageSprite = new Texture { name = "message" };
        controller.tvSet = new GameObject("TvSet");
        controllerObject.AddComponent<TextInput>().inputField = Add<InputField>("InputField", null);
        Texture normal = new Texture { name = "normal" };
        for (int i = 1; i <= 3; i++)
        {
            TVController tv = Add<TVController>("Tv" + i, controller.tvSet);
            tv.normalTransmission = normal;
            tv.tvScreen = Add<RawImage>("Screen", tv.gameObject);
            tv.tvNumber = Add<Text>("Number", tv.gameObject);
            tv.tvCounter = Add<Text>("Counter", tv.gameObject);
        }
    }

    /// <summary>Types the line into the selected input field; Return is down in the next frame.</summary>
    public static void Type(string line)
    {
        EventSystem.current.currentSelectedGameObject.GetComponent<InputField>().text = line;
        Input.Press(KeyCode.Return);
    }

    private static T Add<T>(string name, GameObject parent) where T : MonoBehaviour, new()
    {
        GameObject gameObject = new GameObject(name);
        if (parent != null) gameObject.transform.SetParent(parent.transform);
        return gameObject.AddComponent<T>();
    }

    private static string Screen()
    {
        GameController controller = GameObject.Find("GameController").GetComponent<GameController>();
        string screen = controller.displayText.text;
        foreach (TVController tv in controller.tvSet.GetComponentsInChildren<TVController>())
        {
            screen += "\nchannel " + tv.tvNumber.text + ": " + tv.tvScreen.texture.name + " " + tv.tvCounter.text;
        }
        return screen;
    }
}
