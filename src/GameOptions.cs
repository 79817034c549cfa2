/// <summary>
/// Holds the game's settings, loads them from a text file beside the game data at startup and
/// writes them back. Awake reads the file, then either shows the startup dialog or applies the
/// saved fullscreen or windowed resolution directly. StartUpFinal applies antialiasing and the
/// pixel light count. Other components find this object by the GameController tag and read Vol,
/// SFXvol and ParticleDetail. cRes indexes Res, the screen's supported resolutions, and cWRes
/// indexes WRes, the fixed windowed list.
/// </summary>
[System.Serializable]
public class GameOptions : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// First line of the config file; a file whose first line differs is replaced with current
    /// values.
    /// </summary>
    private string Version = "Sovereign version 1.3";
    public bool ShowDialog = true;
    public float Vol = 0.8f;
    public float SFXvol = 1;
    public UnityEngine.Resolution[] Res;
    public string[] ResText;
    public int cRes = 0;
    public bool WindowedMode;
    /// <summary>
    /// WRes and WResText are parallel: index i of each describes the same windowed size.
    /// </summary>
    public UnityEngine.Vector2[] WRes = new UnityEngine.Vector2[]{new UnityEngine.Vector2(640, 480), new UnityEngine.Vector2(800, 600), new UnityEngine.Vector2(1024, 576), new UnityEngine.Vector2(1024, 768), new UnityEngine.Vector2(1280, 720), new UnityEngine.Vector2(1366, 768)};
    public string[] WResText = new []{"640x480", "800x600", "1024x576", "1024x768", "1280x720", "1366x768"};
    public int cWRes = 0;
    public int PixLamps = 2;
    public int AA = 0;
    /// <summary>
    /// Maps the AA setting, an index 0 to 3, to the sample count given to QualitySettings.
    /// </summary>
    private int[] AAints = new []{0, 2, 4, 8};
    public float ParticleDetail = 0.81f;
    /// <summary>
    /// Default key bindings; ReadConfig restores these if the file ends before every key is read.
    /// </summary>
    public int[] PlayerKeys = new []{85, 67, 89, 70, 108, 6, 109, 72, 71, 97, 2, 49, 50, 51};
    public float MouseSensitivity = 9;
    public bool InvertMouse;
    public MainMenu IntroCam;
    private float StartTime = 0;
    private bool Started = false;
    virtual public void Awake()
    {
        // Res must be filled before ReadConfig, whose rewrite path calls WriteConfig, which reads
        // Res[cRes].
        Res = UnityEngine.Screen.resolutions;
        SelectedRes();
        // prevRes is the saved fullscreen size, or (-1, -1) when the file is missing or has
        // another version; SearchRes then fails and nothing is changed.
        UnityEngine.Vector2 prevRes = ReadConfig("Config.ini");
        if (ShowDialog == false) {
            UnityEngine.Screen.showCursor = false;
            IntroCam.StartupDiag = false;
            if (WindowedMode == false) {
                UnityEngine.Screen.fullScreen = true;
                // The saved size is applied only when Res lists it and the screen is not already
                // at it.
                if (SearchRes((int)prevRes.x, (int)prevRes.y) == true) {
                    if ((prevRes.x != UnityEngine.Screen.width) || (prevRes.y != UnityEngine.Screen.height))
                        UnityEngine.Screen.SetResolution((int)prevRes.x, (int)prevRes.y, true);
                    else {
                        cRes = 0;
                    }
                }
            } else {
                SelectedResNotOn(prevRes);
                // Index 0 of WRes is 640x480, the default; any other saved windowed size is
                // applied in a window.
                if (WRes[cWRes] != new UnityEngine.Vector2(640, 480)) {
                    UnityEngine.Screen.SetResolution((int)WRes[cWRes].x, (int)WRes[cWRes].y, false);
                }
            }
        } else {
            UnityEngine.Screen.showCursor = true;
            // With the dialog shown, no resolution is applied here; cRes is moved to the saved
            // size if Res lists it.
            SelectedResNotOn(prevRes);
            IntroCam.StartupDiag = true;
        }
        StartTime = UnityEngine.Time.time;
    }

    virtual public void StartUpFinal()
    {
        // In fullscreen, cRes is recomputed from the actual screen size, which may differ from
        // what was requested.
        if (WindowedMode == false) {
            SelectedRes();
        }
        if (AA != 0) {
            // An AA index beyond AAints is ignored, leaving antialiasing unchanged.
            if (AA < AAints.Length) {
                UnityEngine.QualitySettings.antiAliasing = AAints[AA];
            }
        }
        // PixLamps outside 0 to 6 falls back to 2, and a value of 2 is never passed to
        // QualitySettings.
        if ((PixLamps > 6) || (PixLamps < 0)) {
            PixLamps = 2;
        }

        if (PixLamps != 2) {
            UnityEngine.QualitySettings.pixelLightCount = PixLamps;
        }
    }

    virtual public void SelectedRes()
    {
        int i = 0;
        ResText = new string[Res.Length];
        // Builds a WxH label for each resolution, e.g. 1920x1080, and sets cRes to the last entry
        // matching the current screen; with no match cRes keeps its old value.
        foreach (UnityEngine.Resolution r in Res) {
            ResText[i] = (r.width + "x") + r.height;
            if ((UnityEngine.Screen.width == r.width) && (UnityEngine.Screen.height == r.height)) {
                cRes = i;
            }
            i++;
        }
    }

    virtual public void SelectedResNotOn(UnityEngine.Vector2 nres)
    {
        int x = 0;
        // Unlike SelectedRes, stops at the first match and leaves cRes unchanged when nres is not
        // listed, as with (-1, -1).
        foreach(UnityEngine.Resolution r in Res) {
            if ((r.width == nres.x) && (r.height == nres.y)) {
                cRes = x;
                break;
            }
            x++;
        }
    }

    virtual public void SelectedWRes(UnityEngine.Vector2 newWRes)
    {
        int i = 0;
        // Leaves cWRes unchanged when the size is not in WRes.
        foreach (UnityEngine.Vector2 r in WRes) {
            if (WRes[i] == newWRes) {
                cWRes = i;
                break;
            }
            i++;
        }
    }

    virtual public bool SearchRes(int w, int h)
    {
        foreach (UnityEngine.Resolution r in Res) {
            if ((w == r.width) && (h == r.height)) {
                return true;
            }
        }
        return false;
    }

    virtual public void WriteConfig(string fileName)
    {
        // A folder that cannot be written leaves writeData null, and the options are only kept
        // for this run.
        System.IO.StreamWriter writeData = null;
        // StreamWriter overwrites any existing file at this path.
        try {
            writeData = new System.IO.StreamWriter((UnityEngine.Application.dataPath + System.IO.Path.DirectorySeparatorChar) + fileName);
        } catch(System.Exception) {
        }
        if (writeData != null) {
            // Line order must match ReadConfig: version, dialog flag, fullscreen width and height,
            // windowed flag, windowed width and height, music and effects volume, pixel lights,
            // AA, particle detail, mouse sensitivity, invert flag, then one line per key.
            writeData.WriteLine(Version);
            if (ShowDialog == true) writeData.WriteLine(1.ToString()); else writeData.WriteLine(0.ToString());
            writeData.WriteLine(Res[cRes].width.ToString());
            writeData.WriteLine(Res[cRes].height.ToString());
            if (WindowedMode == true) writeData.WriteLine(1.ToString()); else writeData.WriteLine(0.ToString());
            writeData.WriteLine(WRes[cWRes].x.ToString());
            writeData.WriteLine(WRes[cWRes].y.ToString());
            // Floats use the invariant culture, so the decimal separator is a dot whatever the
            // system locale.
            writeData.WriteLine(Vol.ToString(System.Globalization.CultureInfo.InvariantCulture));
            writeData.WriteLine(SFXvol.ToString(System.Globalization.CultureInfo.InvariantCulture));
            writeData.WriteLine(PixLamps.ToString());
            writeData.WriteLine(AA.ToString());
            writeData.WriteLine(ParticleDetail.ToString(System.Globalization.CultureInfo.InvariantCulture));
            writeData.WriteLine(MouseSensitivity.ToString(System.Globalization.CultureInfo.InvariantCulture));
            if (InvertMouse == true) writeData.WriteLine(1.ToString()); else writeData.WriteLine(0.ToString());
            foreach (int i in PlayerKeys) {
                writeData.WriteLine(i);
            }
            writeData.Close();
        }
    }

    virtual public UnityEngine.Vector2 ReadConfig(string fileName)
    {
        int x = -1;
        int y = -1;
        System.IO.StreamReader readData = null;
        try {
            readData = new System.IO.StreamReader((UnityEngine.Application.dataPath + System.IO.Path.DirectorySeparatorChar) + fileName);
            if (readData != null) {
                bool rewrite = false;
                string line = readData.ReadLine();
                // A version mismatch skips parsing and rewrites the file from the current
                // settings, which are still the defaults during Awake.
                if (line == Version) {
                    int show = UnityScript.Lang.UnityBuiltins.parseInt(readData.ReadLine());
                    if (show == 1) ShowDialog = true; else ShowDialog = false;
                    // x and y are only returned, not applied; Awake decides what to do with them.
                    x = UnityScript.Lang.UnityBuiltins.parseInt(readData.ReadLine());
                    y = UnityScript.Lang.UnityBuiltins.parseInt(readData.ReadLine());
                    int winM = UnityScript.Lang.UnityBuiltins.parseInt(readData.ReadLine());
                    if (winM == 1) WindowedMode = true; else WindowedMode = false;
                    int Wx = UnityScript.Lang.UnityBuiltins.parseInt(readData.ReadLine());
                    int Wy = UnityScript.Lang.UnityBuiltins.parseInt(readData.ReadLine());
                    // The windowed size is kept as an index into WRes; a size not in the list
                    // leaves cWRes as it was.
                    SelectedWRes(new UnityEngine.Vector2(Wx, Wy));
                    Vol = UnityScript.Lang.UnityBuiltins.parseFloat(readData.ReadLine());
                    SFXvol = UnityScript.Lang.UnityBuiltins.parseFloat(readData.ReadLine());
                    PixLamps = UnityScript.Lang.UnityBuiltins.parseInt(readData.ReadLine());
                    AA = UnityScript.Lang.UnityBuiltins.parseInt(readData.ReadLine());
                    ParticleDetail = UnityScript.Lang.UnityBuiltins.parseFloat(readData.ReadLine());
                    MouseSensitivity = UnityScript.Lang.UnityBuiltins.parseFloat(readData.ReadLine());
                    int iMouse = UnityScript.Lang.UnityBuiltins.parseInt(readData.ReadLine());
                    if (iMouse == 1) InvertMouse = true; else InvertMouse = false;
                    for (int i = 0; i < PlayerKeys.Length; i++) {
                        string line2 = readData.ReadLine();
                        // A file cut short in the key section resets all keys to the defaults and
                        // rewrites the file; settings already read from it are kept.
                        if (line2 != null)
                            PlayerKeys[i] = UnityScript.Lang.UnityBuiltins.parseInt(line2);
                        else {
                            PlayerKeys = new []{85, 67, 89, 70, 108, 6, 109, 72, 71, 97, 2, 49, 50, 51};
                            rewrite = true;
                            break;
                        }
                    }
                } else rewrite = true;
                readData.Close();
                // The reader is closed before rewriting, since both use the same file.
                if (rewrite == true) WriteConfig(fileName);  
            }
        } catch(System.Exception) {
            // A missing file or any read error ends up here and writes a fresh file from current
            // values; x and y keep -1 or whatever was read before the error.
            if (readData != null) readData.Close();
            WriteConfig(fileName);
        }

        return new UnityEngine.Vector2(x, y);
    }
}
