using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

// The start: plays Unity's part. Registers the two scenes and the prefabs, loads "Menu",
// then runs frames while it reads one command a line from standard input.
public static class Program
{
    const string Help = @"commands:
  tap Type.Method [args]          call a public method of the first active Type, as a button does
  tapon Object Type.Method [args] the same on the named object
  click Object                    press a button as a finger does (Object: a name, or Parent/Child where a name repeats)
  press Object / release Object   put a finger down on an object's EventTrigger / lift it
  show Type.member [Object]       print a field or property of the first Type (on the named object)
  wait N                          run N seconds of game time
  screen [filter]                 active texts, filled images, buttons, visible layers
  prefs                           the saved PlayerPrefs
  axis Name value                 set a virtual axis (Horizontal, Vertical, Mouse X, Mouse Y)
  tilt x,y,z                      the device's acceleration (Input.acceleration)
  face Object                     turn the local player to face the object
  walk Object                     walk the local player up to the object
  event Name [arg]                an animation event on the local player
  send Object Name [arg]          an animation event on the named object
  state enter|exit                the local player's Animator enters or leaves its melee state (MeleeEvents)
  seed N                          seed Random
  remote join Nick | room Nick Max | load Level | spawn Nick Prefab [x,y,z] | rpc ViewID Method [args] | leave Nick
                                  (rpc args typed as the method takes them: 1.5, true, x,y,z, [1,2,3])
  quit";

    public static void Main()
    {
        Start();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
            {
                continue;
            }
            if (line == "quit")
            {
                break;
            }
            Console.WriteLine("> " + line);
            try
            {
                Run(line);
            }
            catch (TargetInvocationException e)
            {
                Console.WriteLine("[exception] " + e.InnerException);
            }
            catch (Exception e)
            {
                Console.WriteLine("[exception] " + e);
            }
        }
    }

    public static void Start()
    {
        SceneManager.RegisterScene("Menu", MenuScene.Build);
        SceneManager.RegisterScene("Game", GameScene.Build);
        GameScene.RegisterPrefabs();
        SceneManager.LoadScene("Menu");
        Engine.Frame();
    }

    public static void Run(string line)
    {
        var words = Split(line);
        var args = words.Skip(1).ToArray();
        switch (words[0])
        {
            case "help":
                Console.WriteLine(Help);
                break;
            case "tap":
                Tap(null, args[0], args.Skip(1).ToArray());
                Engine.Frame();
                break;
            case "tapon":
                Tap(args[0], args[1], args.Skip(2).ToArray());
                Engine.Frame();
                break;
            case "click":
                Click(string.Join(" ", args));
                Engine.Frame();
                break;
            case "press":
                Press(string.Join(" ", args));
                Engine.Frame();
                break;
            case "release":
                Release(string.Join(" ", args));
                Engine.Frame();
                break;
            case "show":
                Show(args[0], args.Length > 1 ? args[1] : null);
                break;
            case "wait":
                Engine.Run(float.Parse(args[0], CultureInfo.InvariantCulture));
                break;
            case "screen":
                Screen(args.Length > 0 ? args[0] : "");
                break;
            case "prefs":
                PlayerPrefs.Save();
                Console.WriteLine(File.ReadAllText(Environment.GetEnvironmentVariable("PLAYERPREFS_PATH") ?? "player.prefs"));
                break;
            case "axis":
                CrossPlatformInputManager.SetAxis(args[0], float.Parse(args[1], CultureInfo.InvariantCulture));
                break;
            case "tilt":
                Input.acceleration = (Vector3)Parse(args[0], typeof(Vector3));
                break;
            case "face":
                Face(Find(args[0]).transform);
                Engine.Frame();
                break;
            case "walk":
                Walk(Find(args[0]).transform);
                break;
            case "event":
                Send(LocalPlayer().gameObject, args[0], args.Skip(1).ToArray());
                break;
            case "send":
                Send(Find(args[0]), args[1], args.Skip(2).ToArray());
                break;
            case "state":
                var melee = ScriptableObject.CreateInstance<MeleeEvents>();
                var animator = LocalPlayer().GetComponent<Animator>();
                if (args[0] == "enter")
                {
                    melee.OnStateEnter(animator, default(AnimatorStateInfo), 0);
                    melee.OnStateUpdate(animator, default(AnimatorStateInfo), 0);
                }
                else
                {
                    melee.controller = animator.GetComponent<FP_Controller>();
                    melee.OnStateExit(animator, default(AnimatorStateInfo), 0);
                }
                Engine.Frame();
                break;
            case "seed":
                UnityEngine.Random.InitState(int.Parse(args[0]));
                break;
            case "remote":
                Remote(args);
                Engine.Frame();
                break;
            default:
                Console.WriteLine("unknown command; help lists them");
                break;
        }
    }

    static string[] Split(string line)
    {
        var words = new List<string>();
        var quoted = line.Split('"');
        for (int i = 0; i < quoted.Length; i++)
        {
            if (i % 2 == 1)
            {
                words.Add(quoted[i]);
            }
            else
            {
                words.AddRange(quoted[i].Split(' ', StringSplitOptions.RemoveEmptyEntries));
            }
        }
        return words.ToArray();
    }

    static Component First(string typeName, string objectName = null)
    {
        var found = UnityEngine.Object.FindObjectsOfType<Component>()
            .Where(c => c.GetType().Name == typeName && (objectName == null || c.gameObject.name == objectName))
            .OrderByDescending(c => c.gameObject.activeInHierarchy)
            .FirstOrDefault();
        if (found == null)
        {
            throw new ArgumentException("no " + typeName + (objectName == null ? "" : " on " + objectName));
        }
        return found;
    }

    // An object by its name, or by a path of names (Parent/Child) where a name repeats; with hidden,
    // inactive objects too, after the shown ones.
    static GameObject Find(string path, bool hidden = false)
    {
        var scene = UnityEngine.Object.FindObjectsOfType<Transform>().ToList();
        if (hidden)
        {
            var seen = new HashSet<Transform>(scene);
            for (int i = 0; i < scene.Count; i++)
            {
                foreach (Transform child in scene[i])
                {
                    if (seen.Add(child))
                    {
                        scene.Add(child);
                    }
                }
            }
        }
        var found = scene.FirstOrDefault(t => ("/" + PathOf(t)).EndsWith("/" + path));
        if (found == null)
        {
            throw new ArgumentException("no object " + path);
        }
        return found.gameObject;
    }

    static string PathOf(Transform t)
    {
        return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
    }

    // A finger on the screen: the pointer's raycast meets the object only when it is shown and no CanvasGroup
    // above it lets the pointer through; the reason when it does not.
    static GameObject Touch(string path, out string refusal)
    {
        var go = Find(path, true);
        var group = PointerRaycast.LetThroughBy(go.transform);
        refusal = !go.activeInHierarchy ? "it is not shown"
            : group != null ? group.name + " lets presses through (blocksRaycasts off)"
            : null;
        return go;
    }

    static void Click(string path)
    {
        var go = Touch(path, out string refusal);
        var button = go.GetComponent<Button>();
        if (refusal == null)
        {
            refusal = button == null ? "it has no button"
                : !button.isActiveAndEnabled ? "its button is off"
                : !button.IsInteractable() ? "its button is not interactable"
                : null;
        }
        if (refusal != null)
        {
            Console.WriteLine("refused: " + path + ": " + refusal);
            return;
        }
        button.OnPointerClick(new PointerEventData());
    }

    // The finger lifts from the object it went down on, wherever that is by then.
    static GameObject pressed;

    static void Press(string path)
    {
        var go = Touch(path, out string refusal);
        var trigger = go.GetComponent<EventTrigger>();
        if (refusal == null && trigger == null)
        {
            refusal = "it has no event trigger";
        }
        if (refusal != null)
        {
            Console.WriteLine("refused: " + path + ": " + refusal);
            return;
        }
        pressed = go;
        trigger.OnPointerDown(new PointerEventData());
    }

    static void Release(string path)
    {
        var go = Find(path, true);
        if (go != pressed)
        {
            Console.WriteLine("refused: " + path + ": it is not pressed");
            return;
        }
        pressed = null;
        go.GetComponent<EventTrigger>().OnPointerUp(new PointerEventData());
    }

    static void Tap(string objectName, string target, string[] args)
    {
        var parts = target.Split('.');
        var component = First(parts[0], objectName);
        var method = component.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
            .First(m => m.Name == parts[1] && m.GetParameters().Length == args.Length);
        var values = method.GetParameters().Select((p, i) => Parse(args[i], p.ParameterType)).ToArray();
        var result = method.Invoke(component, values);
        if (result is System.Collections.IEnumerator routine)
        {
            ((MonoBehaviour)component).StartCoroutine(routine);
        }
    }

    static object Parse(string text, Type type)
    {
        if (type == typeof(string))
        {
            return text;
        }
        if (type == typeof(bool))
        {
            return text == "true" || text == "1";
        }
        if (type.IsEnum)
        {
            return Enum.Parse(type, text);
        }
        if (type.IsArray)
        {
            var items = text.Trim('[', ']').Split(',', StringSplitOptions.RemoveEmptyEntries);
            var array = Array.CreateInstance(type.GetElementType(), items.Length);
            for (int i = 0; i < items.Length; i++)
            {
                array.SetValue(Parse(items[i], type.GetElementType()), i);
            }
            return array;
        }
        if (type == typeof(Vector3))
        {
            var v = text.Split(',').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
            return new Vector3(v[0], v[1], v[2]);
        }
        if (type == typeof(GameObject))
        {
            return Find(text);
        }
        if (typeof(Component).IsAssignableFrom(type))
        {
            return Find(text).GetComponent(type);
        }
        return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
    }

    // An animation event: the message goes to the object's components, with its argument typed as the receiver takes it.
    static void Send(GameObject target, string name, string[] args)
    {
        object value = null;
        if (args.Length > 0)
        {
            var method = target.GetComponents<MonoBehaviour>()
                .Select(c => c.GetType().GetMethod(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
                .First(m => m != null && m.GetParameters().Length == 1);
            value = Parse(args[0], method.GetParameters()[0].ParameterType);
        }
        target.SendMessage(name, value);
        Engine.Frame();
    }

    static void Show(string target, string objectName)
    {
        var parts = target.Split('.');
        var component = First(parts[0], objectName);
        var type = component.GetType();
        var field = type.GetField(parts[1], BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
        var value = field != null
            ? field.GetValue(component)
            : type.GetProperty(parts[1], BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).GetValue(component);
        if (value is System.Collections.IEnumerable list && !(value is string) && !(value is UnityEngine.Object))
        {
            value = string.Join(", ", list.Cast<object>());
        }
        Console.WriteLine(target + " = " + value);
    }

    static void Screen(string filter)
    {
        foreach (var group in UnityEngine.Object.FindObjectsOfType<CanvasGroup>())
        {
            if (group.gameObject.activeInHierarchy && Visible(group.transform) && group.name.Contains(filter))
            {
                Console.WriteLine("[layer] " + group.name + " alpha " + group.alpha.ToString("0.##", CultureInfo.InvariantCulture));
            }
        }
        foreach (var text in UnityEngine.Object.FindObjectsOfType<Text>())
        {
            if (text.isActiveAndEnabled && Visible(text.transform) && !string.IsNullOrEmpty(text.text) && (text.name + text.text).Contains(filter))
            {
                Console.WriteLine("[text] " + text.name + ": " + text.text.Replace("\n", " / "));
            }
        }
        foreach (var field in UnityEngine.Object.FindObjectsOfType<InputField>())
        {
            if (field.gameObject.activeInHierarchy && Visible(field.transform) && field.name.Contains(filter))
            {
                Console.WriteLine("[input] " + field.name + ": " + field.text);
            }
        }
        foreach (var image in UnityEngine.Object.FindObjectsOfType<Image>())
        {
            if (image.gameObject.activeInHierarchy && Visible(image.transform) && image.fillAmount < 1f && image.name.Contains(filter))
            {
                Console.WriteLine("[fill] " + image.name + ": " + image.fillAmount.ToString("0.##", CultureInfo.InvariantCulture));
            }
        }
        foreach (var button in UnityEngine.Object.FindObjectsOfType<Button>())
        {
            if (button.gameObject.activeInHierarchy && Visible(button.transform) && button.name.Contains(filter))
            {
                Console.WriteLine("[button] " + button.name + (button.interactable ? "" : " (off)"));
            }
        }
    }

    // Not under a layer faded out to nothing (a group that ignores its parents' stops the search).
    static bool Visible(Transform t)
    {
        for (; t != null; t = t.parent)
        {
            var group = t.GetComponent<CanvasGroup>();
            if (group != null && group.alpha <= 0f)
            {
                return false;
            }
            if (group != null && group.ignoreParentGroups)
            {
                return true;
            }
        }
        return true;
    }

    static PlayerController LocalPlayer()
    {
        return UnityEngine.Object.FindObjectsOfType<PlayerController>().First(p => p.photonView.isMine);
    }

    static void Face(Transform target)
    {
        var player = LocalPlayer().transform;
        var to = target.position - player.position;
        to.y = 0;
        player.rotation = Quaternion.LookRotation(to);
    }

    static void Walk(Transform target)
    {
        var player = LocalPlayer().transform;
        for (int frame = 0; frame < 600 && Vector3.Distance(player.position, target.position) > 2f; frame++)
        {
            Face(target);
            CrossPlatformInputManager.SetAxis("Vertical", 1f);
            Engine.Frame();
        }
        CrossPlatformInputManager.SetAxis("Vertical", 0f);
        Console.WriteLine("distance to " + target.name + ": " + Vector3.Distance(player.position, target.position).ToString("0.0", CultureInfo.InvariantCulture));
    }

    static void Remote(string[] args)
    {
        switch (args[0])
        {
            case "join":
                PhotonServer.AddRemotePlayer(args[1]);
                break;
            case "room":
                PhotonServer.OpenRemoteRoom(args[1], int.Parse(args[2]));
                break;
            case "load":
                PhotonServer.RemoteLoadLevel(args[1]);
                break;
            case "spawn":
                var owner = PhotonNetwork.playerList.First(p => p.NickName == args[1]);
                var pos = args.Length > 3 ? (Vector3)Parse(args[3], typeof(Vector3)) : Vector3.zero;
                var spawned = PhotonServer.RemoteInstantiate(owner, args[2], pos, Quaternion.identity);
                Console.WriteLine("spawned " + spawned.name + " view " + spawned.GetComponent<PhotonView>().viewID);
                break;
            case "rpc":
                var view = UnityEngine.Object.FindObjectsOfType<PhotonView>().First(v => v.viewID == int.Parse(args[1]));
                var rpc = view.GetComponents<MonoBehaviour>()
                    .SelectMany(c => c.GetType().GetMethods())
                    .First(m => m.Name == args[2] && m.GetParameters().Length == args.Length - 3);
                var values = rpc.GetParameters().Select((p, i) => Parse(args[i + 3], p.ParameterType)).ToArray();
                PhotonServer.RemoteRPC(view.viewID, args[2], values);
                break;
            case "leave":
                PhotonServer.RemovePlayer(PhotonNetwork.playerList.First(p => p.NickName == args[1]));
                break;
        }
    }
}
