/*
 * Turns command-line options into engine and platform settings, registers the two scenes, boots
 * the load scene and runs the engine for one second, then turns each typed line into input for the
 * running game. Start has to run before Run, because Run looks objects up in the scenes that Start
 * loads. Run picks an action by the first word of the line. Most actions end with one Engine.Frame
 * so the game reacts at once, while wait, show and quit return without that frame. Press uses
 * reflection to convert its argument, and Show builds a text snapshot of panels, texts and
 * on-screen sprites.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;

/// <summary>
/// Starts the game on the engine stand-in with the host's settings and carries out the typed
/// commands of a player: buttons (press), gestures, keys, the on-screen keyboard, pause, time and
/// a look at the screen (show).
/// </summary>
public static class Host
{
    /// <summary>
    /// Run returns this for any first word it does not match, and Program prints it once at start.
    /// </summary>
    public const string USAGE = "commands: press <object> <method> [arg] | tap <x> <y> | drag <x> <y> <dx> <dy> | pinch <delta> | key <KeyCode> | type <text> | cancel | pause | resume | wait <seconds> | show | quit";

    /// <summary>The server stand-in started by --serve, or null.</summary>
    public static LocalServer Server;

    /// <summary>
    /// Applies the options (--platform, --network, --data, --screen, --serve, --no-fill) and
    /// starts the game.
    /// </summary>
    public static void Start(string[] args)
    {
        // Options come in flag–value pairs. A trailing flag without a value is skipped by the i +
        // 1 bound, so for { "--data", "d", "--serve" } only --data is applied. An unknown flag
        // throws before any scene is registered.
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            string value = args[i + 1];
            switch (args[i])
            {
                case "--platform":
                    // Parsed ignoring case, so "googleplay" selects GooglePlay. A name that is not
                    // in the enum throws.
                    SetPlatform((NorvitiaPlatform.PlatformType)Enum.Parse(typeof(NorvitiaPlatform.PlatformType), value, true));
                    break;
                case "--network":
                    // Any value other than "none" or "carrier" counts as local-area reachability.
                    Application.internetReachability = value == "none" ? NetworkReachability.NotReachable : value == "carrier" ? NetworkReachability.ReachableViaCarrierDataNetwork : NetworkReachability.ReachableViaLocalAreaNetwork;
                    break;
                case "--data":
                    Engine.DataPath = value;
                    break;
                case "--screen":
                    // "1280x720" gives a width of 1280 and a height of 720. A value without an 'x'
                    // has no size[1] and throws.
                    string[] size = value.Split('x');
                    Screen.width = int.Parse(size[0]);
                    Screen.height = int.Parse(size[1]);
                    break;
                case "--serve":
                    Server = new LocalServer(value);
                    WWW.ServerOverride = Server.Url;
                    break;
                case "--no-fill":
                    // The value is tested by substring, so "admob,applovin" sets no-fill for AdMob
                    // and AppLovin and clears it for Chartboost. A later --no-fill overrides an
                    // earlier one.
                    Prime31.AdMobAndroid.NoFill = value.Contains("admob");
                    Prime31.Chartboost.NoFill = value.Contains("chartboost");
                    AppLovin.NoFill = value.Contains("applovin");
                    break;
                default:
                    throw new ArgumentException("unknown option " + args[i]);
            }
        }
        // Registration has to come first, because Boot loads SCENE_LOAD through the builders
        // registered here.
        Scenes.Register();
        Engine.Boot(Globals.SCENE_LOAD);
        // Gives the load scene one second of engine time before the first command is read.
        Engine.Run(1.0f);
    }

    /// <summary>
    /// Sets the game's platform type, then the engine platform and a fixed operating-system string
    /// for its family. A type not listed in the switch leaves the engine platform as it was.
    /// </summary>
    private static void SetPlatform(NorvitiaPlatform.PlatformType platform)
    {
        NorvitiaPlatform.platformType = platform;
        switch (platform)
        {
            case NorvitiaPlatform.PlatformType.GooglePlay:
            case NorvitiaPlatform.PlatformType.Amazon:
            case NorvitiaPlatform.PlatformType.Samsung:
            case NorvitiaPlatform.PlatformType.Nook:
                Application.platform = RuntimePlatform.Android;
                SystemInfo.operatingSystem = "Android OS 4.4.2 / API-19";
                break;
            case NorvitiaPlatform.PlatformType.iOS:
                Application.platform = RuntimePlatform.IPhonePlayer;
                SystemInfo.operatingSystem = "iPhone OS 8.1";
                break;
            case NorvitiaPlatform.PlatformType.MacAppStore:
                Application.platform = RuntimePlatform.OSXPlayer;
                SystemInfo.operatingSystem = "Mac OS X 10.9.5";
                break;
            case NorvitiaPlatform.PlatformType.PC:
            case NorvitiaPlatform.PlatformType.WindowsUniversal:
                Application.platform = RuntimePlatform.WindowsPlayer;
                SystemInfo.operatingSystem = "Windows 7 Service Pack 1";
                break;
        }
    }

    /// <summary>
    /// Carries out one command line and returns what it prints.
    /// </summary>
    public static string Run(string line)
    {
        // Empty entries are removed, so repeated spaces never produce empty words. A command with
        // fewer words than it indexes throws IndexOutOfRangeException.
        string[] w = line.Trim().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0)
            return string.Empty;
        switch (w[0])
        {
            case "press":
                // Looked up by name with GameObject.Find, so only active objects are found.
                GameObject target = GameObject.Find(w[1]);
                if (target == null)
                    return "no active object " + w[1];
                // All words after the method are joined into one argument: "press Slider Value
                // 0.5" passes "0.5". With only three words the argument is null.
                Press(target, w[2], w.Length > 3 ? string.Join(" ", w, 3, w.Length - 3) : null);
                break;
            case "tap":
                // Coordinates are parsed with the invariant culture through F, so "12.5" always
                // uses a dot.
                Gesture("OnTap", new TapGesture { Position = new Vector2(F(w[1]), F(w[2])) });
                break;
            case "drag":
                Gesture("OnDrag", new DragGesture { Position = new Vector2(F(w[1]), F(w[2])), DeltaMove = new Vector2(F(w[3]), F(w[4])) });
                break;
            case "pinch":
                Gesture("OnPinch", new PinchGesture { Delta = F(w[1]) });
                break;
            case "key":
                Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1], true));
                break;
            case "type":
            case "cancel":
                // Only a keyboard that is open and not yet done can take text. Otherwise the
                // command reports that none is open.
                TouchScreenKeyboard keyboard = TouchScreenKeyboard.Opened;
                if (keyboard == null || keyboard.done)
                    return "no keyboard is open";
                // The text is cut from the trimmed line after its four letters, so inner spacing
                // survives: "type  a  b" gives "a  b". Cancel clears the text.
                keyboard.text = w[0] == "type" ? line.Trim().Substring(4).TrimStart() : string.Empty;
                keyboard.wasCanceled = (w[0] == "cancel");
                // done is set last, so the text and cancel flag are already in place when the game
                // sees the keyboard finished.
                keyboard.done = true;
                break;
            case "pause":
                Engine.Pause(true);
                break;
            case "resume":
                Engine.Pause(false);
                break;
            case "wait":
                // wait advances the engine by the given seconds itself and skips the single frame
                // below.
                Engine.Run(F(w[1]));
                return string.Empty;
            case "show":
                return Show();
            case "quit":
                Application.Quit();
                return string.Empty;
            default:
                return USAGE;
        }
        // One frame lets the game process the input just given.
        Engine.Frame();
        return string.Empty;
    }

    /// <summary>
    /// Uses the invariant culture so decimal points do not depend on the machine's locale.
    /// </summary>
    private static float F(string s)
    {
        return float.Parse(s, CultureInfo.InvariantCulture);
    }

    private static void Gesture(string message, object gesture)
    {
        // The gesture goes to the object that holds the DragRecognizer. SendMessage calls the
        // named method on every component of that object that has it.
        DragRecognizer recognizer = UnityEngine.Object.FindObjectOfType(typeof(DragRecognizer)) as DragRecognizer;
        recognizer.gameObject.SendMessage(message, gesture);
    }

    /// <summary>
    /// A button's SendMessage; the argument is converted to the type the method takes. A name
    /// that is a property, such as a slider's Value, sets it.
    /// </summary>
    private static void Press(GameObject target, string method, string arg)
    {
        // value starts as the raw string. Each component's class chain is searched for
        // one-parameter methods of that name, and each match overwrites value with the argument
        // converted to its parameter type, so the last match wins. A public writable property of
        // that name on a component's own type is set instead, and no message is sent.
        object value = arg;
        foreach (Component c in target.GetComponents<Component>())
        {
            // With a null argument no conversion is attempted and the message is sent with null.
            for (Type t = c.GetType(); t != null && arg != null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == method && m.GetParameters().Length == 1)
                        value = Convert(arg, m.GetParameters()[0].ParameterType);
                }
            }
            // GetProperty searches only public properties of the component's runtime type.
            PropertyInfo property = c.GetType().GetProperty(method);
            if (property != null && property.CanWrite && arg != null)
            {
                property.SetValue(c, Convert(arg, property.PropertyType));
                return;
            }
        }
        // Reached only when no property was set. The message goes to every component of the target
        // with that method.
        target.SendMessage(method, value);
    }

    /// <summary>
    /// Enum names are matched ignoring case. Any other type goes through ChangeType with the
    /// invariant culture, so "0.5" to float gives 0.5 and "true" to bool gives true.
    /// </summary>
    private static object Convert(string arg, Type type)
    {
        if (type.IsEnum)
            return Enum.Parse(type, arg, true);
        return System.Convert.ChangeType(arg, type, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// The open panels and message box, then each active text with its string and each active
    /// named sprite on the screen with its position (a tap there hits it).
    /// </summary>
    public static string Show()
    {
        // The first line lists the open panels, an optional message-box line follows, then one
        // line per non-empty text and per on-screen sprite.
        StringBuilder sb = new StringBuilder();
        SceneMain sceneMain = SceneMain.Instance;
        sb.Append("panels:");
        foreach (NorvitiaPanel panel in Objects<NorvitiaPanel>())
        {
            if (panel.IsActive)
                sb.Append(' ').Append(panel.name);
        }
        sb.AppendLine();
        // Read from SceneMain.Instance, so show needs the main scene to be loaded.
        if (sceneMain.TheMessageBoxBehaviour.IsActive)
            sb.AppendLine("message box is open");
        foreach (tk2dTextMesh text in Objects<tk2dTextMesh>())
        {
            // Empty texts are skipped, and line breaks are printed as " / " to keep each text on
            // one line.
            if (!string.IsNullOrEmpty(text.text))
                sb.AppendLine("text " + text.name + ": " + text.text.Replace("\n", " / "));
        }
        foreach (tk2dBaseSprite sprite in Objects<tk2dBaseSprite>())
        {
            // The sprite position is projected through the game camera. Sprites without a sprite
            // name, or outside 0..Screen.width by 0..Screen.height, are left out, so every printed
            // point lies on the screen. On a 1280x720 screen a point at x 1300 is dropped.
            Vector3 p = sceneMain.CameraGame.WorldToScreenPoint(sprite.transform.position);
            if (string.IsNullOrEmpty(sprite.spriteName) || p.x < 0 || p.y < 0 || p.x > Screen.width || p.y > Screen.height)
                continue;
            sb.Append(string.Format(CultureInfo.InvariantCulture, "sprite {0} {1} at {2:0} {3:0}", sprite.name, sprite.spriteName, p.x, p.y));
            // The colour is printed only when red, green or blue differs from 1. Alpha is not
            // checked.
            if (sprite.color.r != 1f || sprite.color.g != 1f || sprite.color.b != 1f)
                sb.Append(" color " + sprite.color);
            sb.AppendLine();
        }
        // TrimEnd drops the last line break.
        return sb.ToString().TrimEnd();
    }

    /// <summary>
    /// Casts every object FindObjectsOfType returns to T.
    /// </summary>
    private static T[] Objects<T>() where T : Component
    {
        return Array.ConvertAll(UnityEngine.Object.FindObjectsOfType(typeof(T)), o => (T)o);
    }
}
