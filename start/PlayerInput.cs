// The engine's part of a player's input: lines on standard input, one a step, the first word naming it.
//   tap PATH      clicks the active object at PATH (from its root, as screen prints it) as the event system would: the
//                 nearest object from it up that takes a click gets it (its Button or Toggle, or its pointer-click
//                 handlers); a missing, inactive or not interactable object is said so; where nothing takes a click and
//                 the object has a collider (a placeholder has the one its prefab would), the mouse goes down at its
//                 point on the main camera's screen and up a frame later, for the game's own raycast; where it has none,
//                 the mouse still goes down there (for a game that reads a touch anywhere)
//   tap PATH Class.Method [ARGUMENT]
//                 where the prefab, which doesn't ship, wires the click to a game handler (a placeholder has no
//                 listener): calls that method of the Class script on the object at PATH or the nearest above it (on a
//                 placeholder that has none, the one its prefab holds, added as GetComponent adds it), with
//                 the argument the prefab would give, if the object is active and its Button or Toggle on and interactable;
//                 a handler taking a table gets the one ClickDelegate sends (target, targetName, param) with the
//                 argument's "key=value" pairs (the prefab's ClickDelegate values)
//   type PATH TEXT  types TEXT into the input field at PATH, as a player's keyboard does (an empty TEXT clears it)
//   pinch FACTOR  two fingers about the screen's centre spread apart to FACTOR times their distance (below 1: pinch together)
//   wait SECONDS  runs frames
//   screen        prints what a player would see: each active object under the canvases, as its path ("#N" after the
//                 name of the Nth of siblings so named), with its text and "[tap]" on the ones that take a tap
// Reading the scene here never adds to it: components are looked up with GetComponents, children by walking them.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

static class PlayerInput
{
    static readonly Dictionary<string, Action<string>> Steps = new Dictionary<string, Action<string>>
    {
        { "tap", Tap },
        { "type", TypeText },
        { "wait", Wait },
        { "pinch", Pinch },
        { "screen", Screen },
    };

    internal static void Step(string line)
    {
        line = line.Trim();
        if (line.Length == 0) return;
        int cut = line.IndexOf(' ');
        string word = cut < 0 ? line : line.Substring(0, cut), rest = cut < 0 ? "" : line.Substring(cut + 1).Trim();
        Console.WriteLine("[input] " + line);
        Action<string> step;
        if (Steps.TryGetValue(word, out step)) step(rest);
        else Console.WriteLine("[input] no such step; the steps are: " + string.Join(", ", Steps.Keys));
    }

    static void Wait(string seconds)
    {
        float s;
        if (float.TryParse(seconds, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out s)) EngineLoop.RunFrames((int)Math.Round(s * 60));
        else Console.WriteLine("[wait] \"" + seconds + "\" is not a number of seconds");
    }

    // Two fingers about the screen's centre move apart (a FACTOR above 1) or together (below 1) over ten frames, then lift
    static void Pinch(string factor)
    {
        float f;
        if (!float.TryParse(factor, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out f) || f <= 0)
        { Console.WriteLine("[pinch] \"" + factor + "\" is no factor"); return; }
        Console.WriteLine("[pinch] " + factor);
        Vector2 centre = new Vector2(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f);
        for (int i = 0; i <= 10; i++)
        {
            Vector2 apart = new Vector2(100 * Mathf.Pow(f, i / 10f), 0);
            TouchPhase phase = i == 0 ? TouchPhase.Began : TouchPhase.Moved;
            Input.SetTouches(new Touch { fingerId = 0, position = centre - apart, phase = phase }, new Touch { fingerId = 1, position = centre + apart, phase = phase });
            EngineLoop.RunFrame();
        }
        Input.SetTouches();
        EngineLoop.RunFrame();
    }

    static void Tap(string line)
    {
        string[] words = line.Split(' ');
        if (words.Length > 1 && words[1].Contains(".")) { TapHandler(words[0], words[1], words.Length > 2 ? string.Join(" ", words, 2, words.Length - 2) : null); return; }
        string path = line;
        GameObject go = Find(path) ?? Part(path), target = null;
        for (Transform t = go != null && go.activeInHierarchy ? go.transform : null; t != null && target == null; t = t.parent)
            if (TakesClicks(t.gameObject)) target = t.gameObject;
        if (go != null && go.activeInHierarchy && target == null && TapInScene(path, go)) return;
        string said = go == null ? "no object is there" : !go.activeInHierarchy ? "it is inactive"
            : target == null ? "nothing there takes a tap; the mouse goes down on the screen there" : !Interactable(target) ? "it is not interactable" : null;
        // A touch that nothing takes still lands on the screen, for the game's own reading of the mouse
        if (go != null && go.activeInHierarchy && target == null) Input.Press(go.transform.position);
        if (said != null) { Console.WriteLine("[tap] " + path + ": " + said); return; }
        Console.WriteLine("[tap] " + path + (target == go ? "" : " (on " + target.name + ")"));
        foreach (Button b in target.GetComponents<Button>()) if (b.isActiveAndEnabled && b.interactable) Click(() => b.onClick.Invoke());
        foreach (Toggle t in target.GetComponents<Toggle>()) if (t.isActiveAndEnabled && t.interactable) Click(() => t.isOn = !t.isOn);
        PointerEventData data = new PointerEventData(EventSystem.current);
        foreach (IPointerClickHandler h in target.GetComponents<IPointerClickHandler>()) Click(() => h.OnPointerClick(data));
        EngineLoop.RunFrame();
    }

    // A click's handler, as the event system runs it: an exception it throws is logged by the engine (the game's own log may
    // be off), and the game goes on
    static void Click(Action handler)
    {
        try { handler(); }
        catch (System.Reflection.TargetInvocationException e) { UnityEngine.Debug.LogException(e.InnerException ?? e); }
        catch (Exception e) { UnityEngine.Debug.LogException(e); }
    }

    // A scene object that the game hits with its camera: the mouse goes down at the object's point on the main camera's
    // screen and up a frame later, and the game's ray meets its collider (a placeholder's collider, as its prefab has one)
    static bool TapInScene(string path, GameObject go)
    {
        Collider collider = go.GetComponent<Collider>();
        Camera camera = Camera.main;
        if (collider == null || camera == null || !collider.enabled) return false;
        Vector3 point = camera.WorldToScreenPoint(collider.bounds.center);
        Console.WriteLine("[tap] " + path + " (in the scene, at " + point.x.ToString("0") + "," + point.y.ToString("0") + " on " + camera.name + ")");
        Input.Press(point);
        EngineLoop.RunFrames(3);
        return true;
    }

    // A part of a placeholder that nothing has asked for yet (a collider that the game's code knows by its name), made as the
    // placeholder's Transform.Find makes it
    static GameObject Part(string path)
    {
        int cut = path.LastIndexOf('/');
        GameObject parent = cut > 0 ? Find(path.Substring(0, cut)) : null;
        Transform part = parent != null ? parent.transform.Find(path.Substring(cut + 1)) : null;
        return part != null ? part.gameObject : null;
    }

    // The prefab's wiring of a click to a game handler: Class.Method on the object or the nearest above it
    static void TapHandler(string path, string handler, string argument)
    {
        GameObject go = Find(path);
        string[] names = handler.Split('.');
        Type type = typeof(UIWin).Assembly.GetType(names[0]);
        Component script = null;
        for (Transform t = go != null ? go.transform : null; t != null && script == null && type != null; t = t.parent)
            foreach (Component c in t.GetComponents<Component>()) if (type.IsInstanceOfType(c)) { script = c; break; }
        // A placeholder holds the script its prefab would, added as GetComponent adds it
        if (script == null && go != null && type != null && typeof(Component).IsAssignableFrom(type)) script = go.GetComponent(type);
        System.Reflection.MethodInfo method = null;
        for (Type t = type; t != null && method == null && script != null; t = t.BaseType)
            foreach (System.Reflection.MethodInfo m in t.GetMethods(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
                if (m.Name == names[names.Length - 1] && m.GetParameters().Length == (argument == null ? 0 : 1)) { method = m; break; }
        string said = go == null ? "no object is there" : !go.activeInHierarchy ? "it is inactive" : script == null ? "no " + names[0] + " is on it or above it"
            : method == null ? names[0] + " has no " + names[names.Length - 1] + " taking " + (argument == null ? "nothing" : "one argument")
            : !Interactable(go) && TakesClicks(go) || Disabled(go) ? "it is not interactable" : null;
        if (said != null) { Console.WriteLine("[tap] " + path + " " + handler + ": " + said); return; }
        Console.WriteLine("[tap] " + path + " " + handler + (argument == null ? "" : " " + argument));
        Type parameter = argument == null ? null : method.GetParameters()[0].ParameterType;
        object[] args = argument == null ? null : new[] { parameter == typeof(System.Collections.Hashtable) ? Pairs(argument, go)
            : Convert.ChangeType(argument, parameter, System.Globalization.CultureInfo.InvariantCulture) };
        object r = null;
        Click(() => r = method.Invoke(script, args));
        if (r is System.Collections.IEnumerator) ((MonoBehaviour)script).StartCoroutine((System.Collections.IEnumerator)r);
        EngineLoop.RunFrame();
    }

    // A click's table as ClickDelegate sends it up to a handler (UIMenu.clickDelegate): the object, and the prefab's
    // "key=value" pairs
    static System.Collections.Hashtable Pairs(string argument, GameObject go)
    {
        System.Collections.Hashtable table = new System.Collections.Hashtable { { "target", go }, { "targetName", go.name }, { "param", "" } };
        foreach (string pair in argument.Split(' ')) table[pair.Substring(0, Math.Max(pair.IndexOf('='), 0))] = pair.Substring(pair.IndexOf('=') + 1);
        return table;
    }

    static void TypeText(string line)
    {
        int cut = line.IndexOf(' ');
        string path = cut < 0 ? line : line.Substring(0, cut), text = cut < 0 ? "" : line.Substring(cut + 1);
        GameObject go = Find(path);
        InputField[] fields = go != null ? go.GetComponents<InputField>() : new InputField[0];
        string said = go == null ? "no object is there" : !go.activeInHierarchy ? "it is inactive" : fields.Length == 0 ? "it is no input field"
            : !fields[0].interactable ? "it is not interactable" : null;
        if (said != null) { Console.WriteLine("[type] " + path + ": " + said); return; }
        Console.WriteLine("[type] " + path + " \"" + text + "\"");
        fields[0].text = text;
        EngineLoop.RunFrame();
    }

    // The canvases: the active root objects with a RectTransform (a placeholder canvas has no Canvas on it)
    static void Screen(string unused)
    {
        foreach (RectTransform t in UnityEngine.Object.FindObjectsOfType<RectTransform>())
            if (t.parent == null) Print(t, t.name);
    }

    static void Print(Transform t, string path)
    {
        Text[] text = t.GetComponents<Text>();
        bool tap = TakesClicks(t.gameObject) && Interactable(t.gameObject);
        Console.WriteLine("[screen] " + path + (text.Length > 0 ? " \"" + text[0].text + "\"" : "") + (tap ? " [tap]" : ""));
        foreach (Transform c in t)
            if (c.gameObject.activeInHierarchy) Print(c, path + "/" + Named(c));
    }

    // An object that the event system hands a click: a Button, Toggle or pointer-click handler, enabled
    static bool TakesClicks(GameObject go)
    {
        foreach (Behaviour b in go.GetComponents<Behaviour>())
            if (b.isActiveAndEnabled && (b is Button || b is Toggle || b is IPointerClickHandler)) return true;
        return false;
    }

    // No canvas group above it turns taps off, and it has an interactable Button or Toggle or a pointer-click handler
    static bool Interactable(GameObject go)
    {
        foreach (CanvasGroup g in go.GetComponentsInParent<CanvasGroup>()) if (!g.interactable || !g.blocksRaycasts) return false;
        foreach (Selectable s in go.GetComponents<Selectable>()) if ((s is Button || s is Toggle) && s.interactable) return true;
        return go.GetComponents<IPointerClickHandler>().Length > 0;
    }

    // Its Buttons and Toggles are all switched off (a Button the game disables takes no click, as the event system sends
    // none to a disabled component)
    static bool Disabled(GameObject go)
    {
        Selectable[] parts = go.GetComponents<Selectable>();
        foreach (Selectable s in parts) if ((s is Button || s is Toggle) && s.enabled) return false;
        foreach (Selectable s in parts) if (s is Button || s is Toggle) return true;
        return false;
    }

    // A child's name in a path: "#N" after it for the Nth of its siblings of that name (the second and on)
    internal static string Named(Transform c)
    {
        int n = 1;
        for (int i = 0; i < c.GetSiblingIndex(); i++) if (c.parent.GetChild(i).name == c.name) n++;
        return n == 1 ? c.name : c.name + "#" + n;
    }

    // The object at PATH, from an active root object's name, active or not
    internal static GameObject Find(string path)
    {
        string[] names = path.Split('/');
        foreach (GameObject root in UnityEngine.Object.FindObjectsOfType<GameObject>())
        {
            Transform t = root.transform.parent == null && root.name == names[0] ? root.transform : null;
            for (int i = 1; t != null && i < names.Length; i++)
            {
                Transform next = null;
                foreach (Transform c in t) if (Named(c) == names[i]) { next = c; break; }
                t = next;
            }
            if (t != null) return t.gameObject;
        }
        return null;
    }
}
