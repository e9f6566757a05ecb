// The host's commands: what a player does on the device (press a control, type, press a key or an input
// action, wait, look at the screen, quit). After each action one frame runs, as the touch would take.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Commands
{
    /// <summary>Runs one command line; false when the host should stop.</summary>
    public static bool Run(string line)
    {
        string[] words = line.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return true;
        }
        string rest = words.Length > 1 ? words[1] : "";
        switch (words[0])
        {
            case "quit":
                EngineHost.Quit();
                return false;
            case "wait":
                EngineHost.Wait(float.Parse(rest, CultureInfo.InvariantCulture));
                return true;
            case "screen":
                Console.Write(ScreenText.Describe());
                return true;
            case "key":
                if (!Enum.TryParse(rest, out KeyCode key))
                {
                    Console.WriteLine("The game reads no key " + rest + ".");
                    return true;
                }
                Input.SetKey(key, true);
                EngineHost.RunFrames(1);
                Input.SetKey(key, false);
                EngineHost.RunFrames(1);
                return true;
            case "click":
                Button control = Object.FindObjectsOfType<Button>().LastOrDefault(b => b.name == rest
                    || b.GetComponentsInChildren<Text>().Any(t => t.text == rest));
                if (control == null)
                {
                    Console.WriteLine("No control " + rest + " on the screen.");
                }
                else
                {
                    control.Press();
                }
                EngineHost.RunFrames(1);
                return true;
            case "pick":
                if (!PictureGallery.Pick(rest))
                {
                    Console.WriteLine("No picture gallery is open.");
                }
                EngineHost.RunFrames(1);
                return true;
            case "press":
                // "press Action [S]" holds the action's button for S seconds (a frame by default);
                // "-Action" holds its negative side, as a stick pushed the other way; a last word "P2"
                // names the player whose action it is (player 1 by default).
                string[] press = rest.Split(' ');
                string action = press[0].TrimStart('-');
                int player = 0;
                if (press.Length > 1 && press[press.Length - 1].StartsWith("P"))
                {
                    player = int.Parse(press[press.Length - 1].Substring(1)) - 1;
                    press = press.Take(press.Length - 1).ToArray();
                }
                Rewired.ReInput.SetAxis(action, press[0].StartsWith("-") ? -1f : 1f, player);
                if (press.Length > 1)
                {
                    EngineHost.Wait(float.Parse(press[1], CultureInfo.InvariantCulture));
                }
                else
                {
                    EngineHost.RunFrames(1);
                }
                Rewired.ReInput.SetAxis(action, 0f, player);
                EngineHost.RunFrames(1);
                return true;
            case "joystick":
                // A controller plugged in ("joystick connect") or pulled out ("joystick disconnect").
                if (rest == "connect")
                {
                    Rewired.ReInput.ConnectJoystick();
                }
                else if (rest == "disconnect")
                {
                    Rewired.ReInput.DisconnectJoystick();
                }
                else
                {
                    Console.WriteLine("joystick connect or joystick disconnect.");
                }
                EngineHost.RunFrames(1);
                return true;
        }
        int dot = words[0].IndexOf('.');
        if (dot > 0)
        {
            string target = words[0].Substring(0, dot), member = words[0].Substring(dot + 1);
            string error = rest.StartsWith("=") ? SetField(target, member, rest.Substring(1).Trim()) : Press(target, member, rest);
            if (error != null)
            {
                Console.WriteLine(error);
            }
            EngineHost.RunFrames(1);
            return true;
        }
        Console.WriteLine("Unknown command: " + line);
        return true;
    }

    /// <summary>The active object of the named type that was made last (the one on top); else the component
    /// with that method on the active object of that name (a control that binds itself, such as a MenuButton).</summary>
    static Component Find(string typeName, string method = null)
    {
        Type type = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
            .FirstOrDefault(t => t.Name == typeName && typeof(Component).IsAssignableFrom(t));
        if (type != null)
        {
            return (Component)Object.FindObjectsOfType(type).LastOrDefault();
        }
        GameObject named = GameObject.Find(typeName);
        return named?.GetComponents<Component>().FirstOrDefault(c => method != null && c.GetType().GetMethod(method) != null)
            ?? named?.GetComponent<Button>();
    }

    /// <summary>Bound to the handler; a call with a static argument only when that is the argument given.</summary>
    static bool BoundTo(UnityEventBase e, Component target, string method, string argument = null)
    {
        for (int i = 0; i < e.GetPersistentEventCount(); i++)
        {
            string bound = e.m_PersistentCalls[i].argument;
            if (e.GetPersistentTarget(i) == target && e.GetPersistentMethodName(i) == method && (bound == null || bound == argument))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>The active object of the named type; of several, the one that the given words name: it or its
    /// parents carry all the names (as `MenuButton.OnClicked buttonQuickGame`).</summary>
    static Component FindNamed(string typeName, string method, string words)
    {
        Component last = Find(typeName, method);
        Component[] all = last == null ? new Component[0] : Object.FindObjectsOfType(last.GetType()).Cast<Component>().ToArray();
        string[] names = words.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (all.Length < 2 || names.Length == 0)
        {
            return last;
        }
        return all.Reverse().FirstOrDefault(c => names.All(n => c.GetComponentsInParent<Transform>(true).Any(t => t.name == n)));
    }

    static string Press(string typeName, string method, string argument)
    {
        Component target = FindNamed(typeName, method, argument);
        if (target == null)
        {
            return "No active " + (typeName + " " + argument).Trim() + " on the screen.";
        }
        Button button = Object.FindObjectsOfType<Button>().FirstOrDefault(b => BoundTo(b.onClick, target, method, argument))
            ?? (target.GetType().Name != typeName ? target.GetComponent<Button>() : null);
        if (button != null)
        {
            button.Press();
            return null;
        }
        // A handler that the object adds at run time to its own button (as MenuButton does).
        Button own = target.GetComponent<Button>();
        if (own != null && own.onClick.GetPersistentEventCount() == 0 && target.GetType().GetMethod(method) != null)
        {
            own.Press();
            return null;
        }
        Slider slider = Object.FindObjectsOfType<Slider>().FirstOrDefault(s => BoundTo(s.onValueChanged, target, method));
        if (slider != null)
        {
            slider.Slide(float.Parse(argument, CultureInfo.InvariantCulture));
            return null;
        }
        InputField input = Object.FindObjectsOfType<InputField>().FirstOrDefault(f => BoundTo(f.onEndEdit, target, method));
        if (input != null)
        {
            input.TypeText(argument);
            return null;
        }
        return "No control on the screen is bound to " + typeName + "." + method + ".";
    }

    static string SetField(string typeName, string field, string text)
    {
        Component target = Find(typeName);
        object control = target?.GetType().GetField(field)?.GetValue(target);
        switch (control)
        {
            case InputField input:
                input.TypeText(text);
                return null;
            case Slider slider:
                slider.Slide(float.Parse(text, CultureInfo.InvariantCulture));
                return null;
        }
        return "No input field or slider " + typeName + "." + field + " on the screen.";
    }
}
