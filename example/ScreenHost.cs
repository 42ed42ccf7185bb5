// The start: does Unity's part for one screen. It makes the persistent managers, builds the screen
// as its scene would, sends Awake and Start, then reads the player's taps from standard input.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;
using Object = UnityEngine.Object;

public static class ScreenHost
{
    /// <summary>
    /// The object that buildScreenFunction made last; a command without a dot is sent to it.
    /// </summary>
    public static GameObject screenGameObject;

    // The panels that the scenes start hidden.
    static readonly string[] hiddenArray = { "infoPanelGameObject", "sendPanelGameObject", "loadingPanelGameObject",
        "windowPanelGameObject", "presentWindowPanel", "presentScrollViewGameObject", "presentHeaderSetGameObject",
        "presentPostButtonGameObject", "presentMoneySetGameObject" };

    public static int Main(string[] args)
    {
        // Exits with code 1 and the usage text when no screen is named or the name is not a
        // MonoBehaviour type; a second argument other than "open" counts as false.
        if (args.Length == 0 || buildScreenFunction(args[0], args.Length > 1 && args[1] == "open") == null)
        {
            Console.WriteLine("usage: dotnet run --project example -- UI_bottle [open] | UI_story | IndexScene | UI_cat");
            return 1;
        }
        string line;
        // Reads one command per line until the end of input and then exits with code 0; a failing
        // command only prints an error.
        while ((line = Console.ReadLine()) != null)
        {
            commandFunction(line);
        }
        return 0;
    }

    // "open" loads the screen's scene over IndexScene's, as the game opens a found bottle. An
    // unknown screen gives null.
    public static MonoBehaviour buildScreenFunction(string screenName, bool openBool = false)
    {
        // The type is looked up by full name in AdmobManager's assembly before anything is made,
        // so an unknown name leaves no managers or scenes behind.
        Type screenType = typeof(AdmobManager).Assembly.GetType(screenName);
        if (screenType == null || !typeof(MonoBehaviour).IsAssignableFrom(screenType)) return null;

        foreach (Type managerType in new[] { typeof(AdmobManager), typeof(AudioManager), typeof(FadeManager) })
        {
            // A manager is made only when no live MonoBehaviour is already of its type, so a
            // second build reuses the managers from the first.
            if (Object.FindObjectsOfType<MonoBehaviour>().Any(managerType.IsInstanceOfType)) continue;
            GameObject managerGameObject = new GameObject(managerType.Name);
            managerGameObject.AddComponent(managerType);
            Object.DontDestroyOnLoad(managerGameObject);
            // Awake is sent by hand, so every manager has had it before the screen's Awake and
            // Start below.
            managerGameObject.SendMessage("Awake", null, SendMessageOptions.DontRequireReceiver);
        }

        // Set before the scenes load and before the screen's Awake and Start, so both of those see
        // it.
        Singleton.openBottleBool = openBool;
        SceneManager.LoadSceneAsync(openBool ? "IndexScene" : screenName);
        // IndexScene loads first as the only scene and the screen's scene is then added, so the
        // order of these two calls matters.
        if (openBool) SceneManager.LoadSceneAsync(screenName, LoadSceneMode.Additive);

        screenGameObject = new GameObject(screenName);
        MonoBehaviour screen = (MonoBehaviour)screenGameObject.AddComponent(screenType);
        // Every public reference field gets a fresh object named after it.
        foreach (FieldInfo field in screenType.GetFields(BindingFlags.Public | BindingFlags.Instance).Where(f => typeof(Object).IsAssignableFrom(f.FieldType)))
        {
            GameObject fieldGameObject = new GameObject(field.Name);
            // A GameObject field gets the new object itself; a component field gets the component
            // of its own type from that object.
            field.SetValue(screen, field.FieldType == typeof(GameObject) ? fieldGameObject : fieldGameObject.GetComponent(field.FieldType));
            fieldGameObject.SetActive(!hiddenArray.Contains(field.Name));
            if (field.Name == "headerSetGameObject") fieldGameObject.transform.Find("cancelButton").gameObject.SetActive(false);
        }
        // Wiring this listener lets a "type" command, whose text change raises onValueChanged,
        // reach the bottle screen.
        if (screen is UI_bottle bottle) bottle.keyboardInputField.onValueChanged.AddListener(bottle.OnValueChange);

        // Sent only after every field is filled, so Awake and Start find their references; Start
        // follows Awake, as in Unity.
        screenGameObject.SendMessage("Awake", null, SendMessageOptions.DontRequireReceiver);
        screenGameObject.SendMessage("Start", null, SendMessageOptions.DontRequireReceiver);
        return screen;
    }

    public static void commandFunction(string line)
    {
        // The line is split at the first space only: "type hello world" gives command "type" and
        // arg "hello world", and a bare word gives a null arg.
        string[] partArray = line.Trim().Split(' ', 2);
        string command = partArray[0], arg = partArray.Length > 1 ? partArray[1] : null;
        try
        {
            switch (command)
            {
                case "":
                    return;
                case "click":
                    // Every click handler on the object gets the tap, and a Button whose
                    // interactable is false does nothing.
                    foreach (IPointerClickHandler handler in findFunction(arg).GetComponents<IPointerClickHandler>()) handler.OnPointerClick(new PointerEventData());
                    return;
                case "listen":
                    findFunction(arg).AddComponent<ClickHandler>().AddClickHandler(go => Debug.Log("clicked " + go.name));
                    return;
                case "type":
                    // The two characters \n become a newline, so "type a\nb" sets two lines. With
                    // no arg the text is set empty, and only the first InputField found gets it.
                    Object.FindObjectOfType<InputField>().text = (arg ?? string.Empty).Replace("\\n", "\n");
                    return;
                case "pause":
                case "resume":
                    foreach (GameObject gameObject in Object.FindObjectsOfType<GameObject>())
                    {
                        // Sends true for pause and false for resume.
                        gameObject.SendMessage("OnApplicationPause", command == "pause", SendMessageOptions.DontRequireReceiver);
                    }
                    return;
                case "camera":
                    // Points are separated by spaces, and each is x,y,z with a dot as the decimal
                    // mark: "0,0,0 1,2.5,3" gives two Vector3s. A point with fewer than three
                    // numbers throws and prints an error.
                    Vector3[] pointArray = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries)
                        .Select(p => p.Split(',').Select(f => float.Parse(f, CultureInfo.InvariantCulture)).ToArray())
                        .Select(v => new Vector3(v[0], v[1], v[2])).ToArray();
                    Debug.Log("camera at " + new CamAutoPos().getCamPos(pointArray));
                    return;
                case "dump":
                    Console.WriteLine("scene: " + SceneManager.GetActiveScene().name);
                    // Only scene roots are walked; objects kept with DontDestroyOnLoad, such as
                    // the managers, are left out.
                    foreach (GameObject root in Object.FindObjectsOfType<GameObject>().Where(go => go.transform.parent == null && go.scene.name != "DontDestroyOnLoad"))
                    {
                        dumpFunction(root.transform, string.Empty);
                    }
                    return;
            }
            // METHOD [ARG] to the screen, NAME.METHOD [ARG] to another live object. An ARG that names
            // a live object is handed on as that GameObject.
            GameObject target = command.Contains('.') ? findFunction(command.Split('.')[0]) : screenGameObject;
            if (target == null) throw new ArgumentException("the screen is gone");
            // An arg that matches a live object's name or path is sent as that GameObject,
            // otherwise as the string itself; with no arg, null is sent.
            object value = arg == null ? null : (object)GameObject.Find(arg) ?? arg;
            target.SendMessage(command.Split('.').Last(), value);
        }
        catch (Exception e)
        {
            Console.WriteLine("error: " + e.Message);
        }
    }

    static GameObject findFunction(string path)
    {
        GameObject found = path == null ? null : GameObject.Find(path);
        // A null path, or one that matches no live object, throws, and commandFunction prints the
        // message.
        if (found == null) throw new ArgumentException("unknown path: " + path);
        return found;
    }

    // Each active object, indented, with its text, its Image colour and a Button that is not
    // interactable marked.
    static void dumpFunction(Transform transform, string indent)
    {
        GameObject gameObject = transform.gameObject;
        // Returning here leaves an inactive object's whole subtree out of the dump.
        if (!gameObject.activeSelf) return;
        string line = indent + gameObject.name;
        // Newlines are written as \n so that each object stays on one line.
        if (gameObject.TryGetComponent(out Text text)) line += " \"" + text.text.Replace("\n", "\\n") + "\"";
        if (gameObject.TryGetComponent(out TextMeshProUGUI textMesh)) line += " \"" + textMesh.text + "\"";
        if (gameObject.TryGetComponent(out Image image)) line += " " + image.color;
        if (gameObject.TryGetComponent(out Button button) && !button.interactable) line += " [not interactable]";
        Console.WriteLine(line);
        foreach (Transform child in transform)
        {
            dumpFunction(child, indent + "  ");
        }
    }
}
