/*
 * Draws a menu screen with three panels using Unity's immediate-mode GUI: a contents menu, an
 * inventory and crafting panel, and a settings panel. Its drawing methods must run inside a GUI
 * pass and redraw everything each time. ActivateMenu and Deactivate switch CurrentMenu and stamp
 * start and end times. MenuScreen uses those times to pick which panels to draw, and the panel
 * methods feed them into SmoothStep for slide and fade animations. Settings are edited in working
 * fields on this object and copied into the GameOptions component on hud.Equip on Save or after a
 * confirmed resolution change; Cancel and the reject path restore them. The inventory panel reads
 * and changes counts on hud.Equip directly.
 */
using System;

[System.Serializable]
public class MenuScript : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Skin for the contents menu buttons and window box, the settings tab strip, toggles,
    /// selection grids and the inventory group backgrounds. Several customStyles indices are read
    /// from it, so it needs at least five custom styles.
    /// </summary>
    public UnityEngine.GUISkin menuSkin;
    /// <summary>
    /// Source of the shared HUD skin, the equipment object holding GameOptions, ammo, items and
    /// jars, the tutorial script and the ambient audio. Start dereferences it, so it must be
    /// assigned before the first frame.
    /// </summary>
    public HUD hud;
    public UnityEngine.Texture2D TitleTex;
    public UnityEngine.Texture2D VersionTex;
    public string[] MenuTile;
    /// <summary>
    /// Name of the panel now open: "TOC", "Inventory" or "Options". ActivateMenu compares these
    /// exact strings, and any other value closes nothing.
    /// </summary>
    public string CurrentMenu;
    /// <summary>
    /// Length in seconds of every slide and fade. Elapsed time divided by this gives the SmoothStep
    /// parameter, which SmoothStep clamps to the range 0 to 1.
    /// </summary>
    public float AnimLength;
    /// <summary>
    /// GameOptions component fetched in Start. Every settings read and write goes through it, so
    /// ActivateMenu("Options") and the settings drawing need Start to have run first.
    /// </summary>
    private GameOptions Opts;
    /// <summary>
    /// Each panel has an Active flag plus start and end times. The panel keeps drawing after
    /// closing until end time plus AnimLength has passed, which lets it animate out.
    /// </summary>
    private bool TOCActive;
    private float TOCStime;
    private float TOCEtime;
    private UnityEngine.Rect TOCwindow;
    private UnityEngine.Rect TOCButtonsRect;
    private bool InvActive;
    private float InvStime;
    private float InvEtime;
    private UnityEngine.Rect InvBackWin;
    private UnityEngine.Rect InvForeWin;
    private UnityEngine.Vector2 InvScroll;
    private UnityEngine.Vector2 InvJarScroll;
    private UnityEngine.Vector2 InvCreateScroll;
    /// <summary>
    /// Pending arrows to craft, indexed as the crafting sliders use them: 0 is stick, 1 is wooden,
    /// 2 is metal. They are cleared whenever the crafting view is left or another inventory view
    /// opens.
    /// </summary>
    private int[] NewArrows;
    /// <summary>
    /// Pending jars to craft. Each one reserves five of Items[0] in the budget checks of the
    /// crafting sliders.
    /// </summary>
    private int NewJars;
    private bool InvDropActive;
    /// <summary>
    /// Index of the item or jar type chosen for discarding. It is stored as a float and cast to int
    /// wherever it indexes an array.
    /// </summary>
    private float InvDropItem;
    private int InvDropAmount;
    private bool InvDropJarActive;
    private bool InvKeyActive;
    private bool OptsActive;
    private float OptsStime;
    private float OptsEtime;
    private float ResolutionFadeEtime;
    private int OptsTab;
    private string[] OptsTabLabels;
    private UnityEngine.Rect OptsTabRect;
    private UnityEngine.Rect OptsRect;
    private float OptsOldVol;
    private float OptsOldSFXvol;
    /// <summary>
    /// Working copy of GameOptions.ShowDialog. Only Save or SaveOnResDialog writes it back.
    /// </summary>
    private bool OptsShowDialog;
    private int OptsResSelection;
    private int OptsWResSelection;
    private bool OptsWindowedMode;
    private int OptsPixLamps;
    /// <summary>
    /// Index into both OptsAAtext and OptsAAints, which must stay the same length and order. For
    /// example, index 2 shows "4x AA" and applies 4 to QualitySettings.antiAliasing.
    /// </summary>
    private int OptsAA;
    private string[] OptsAAtext;
    private int[] OptsAAints;
    private float OptsPdetail;
    /// <summary>
    /// True while the "Accept changes?" dialog replaces the tab content, after Save has applied a
    /// new resolution. SaveOnResDialog and RejectOnResDialog clear it.
    /// </summary>
    public bool OptsResScreen;
    private UnityEngine.Vector2 OptsResView;
    private UnityEngine.Resolution OptsOldResolution;
    /// <summary>
    /// Time of the last resolution switch. The Yes and No buttons only respond 1.2 s after it. For
    /// 2 s after it, the screen fades and the layout rects are rebuilt.
    /// </summary>
    private float OptsFadeTime;
    /// <summary>
    /// Time the confirmation dialog opened. It drives the 15 s countdown, after which the change is
    /// rejected automatically.
    /// </summary>
    private float OptsResTime;
    /// <summary>
    /// Index of the action whose key is being captured, or -1 when no capture is running. While it
    /// is 0 or more, the other bindings show as plain labels and the bottom buttons are disabled.
    /// </summary>
    public int ActiveControl;
    /// <summary>
    /// keyCodes and keyStrings are parallel: the key at index i is shown by the text at index i. A
    /// binding is stored as that shared index, so the two lists must keep the same order and
    /// length.
    /// </summary>
    public UnityEngine.KeyCode[] keyCodes;
    private string[] keyStrings;
    /// <summary>
    /// One entry per action, in pKeyNames order. Each entry is an index into keyCodes and
    /// keyStrings. Start replaces these defaults with a copy of the saved bindings.
    /// </summary>
    public int[] PlayerKeys;
    private string[] pKeyNames;
    /// <summary>
    /// Controls tab page: 0 shows actions 0 to 8 plus the mouse settings, 1 shows actions 9 to the
    /// end.
    /// </summary>
    private int OptsControlMenu;
    /// <summary>
    /// Working copy of the saved sensitivity. The slider keeps it between 0.15 and 15.
    /// </summary>
    private float MouseSensitivity;
    private bool InvertMouse;
    
    /// <summary>
    /// Sets only field defaults. Start then overwrites the bindings and sensitivity with the values
    /// saved in GameOptions.
    /// </summary>
    public MenuScript()
    {
        this.MenuTile = new string[] {
            "TOC",
            "Inventory",
            "Options",
            "MainMenu"};
        this.CurrentMenu = "TOC";
        this.AnimLength = 0.5f;
        this.TOCActive = true;
        this.InvScroll = UnityEngine.Vector2.zero;
        this.InvJarScroll = UnityEngine.Vector2.zero;
        this.InvCreateScroll = UnityEngine.Vector2.zero;
        this.NewArrows = new int[3];
        this.OptsTabLabels = new string[] {
            "Audio",
            "Display",
            "Control"};
        this.OptsShowDialog = true;
        this.OptsPixLamps = 2;
        this.OptsAAtext = new string[] {
            "0x AA",
            "2x AA",
            "4x AA",
            "8xAA"};
        this.OptsAAints = new int[] {
            0,
            2,
            4,
            8};
        this.OptsPdetail = 0.81f;
        this.OptsResView = UnityEngine.Vector2.zero;
        this.ActiveControl = -1;
        // Includes Escape, but SearchKey uses Escape to mean that no key was pressed, so Escape
        // can never be bound.
        this.keyCodes = new UnityEngine.KeyCode[] {
            UnityEngine.KeyCode.Backspace,
            UnityEngine.KeyCode.Delete,
            UnityEngine.KeyCode.Tab,
            UnityEngine.KeyCode.Return,
            UnityEngine.KeyCode.Pause,
            UnityEngine.KeyCode.Escape,
            UnityEngine.KeyCode.Space,
            UnityEngine.KeyCode.Keypad0,
            UnityEngine.KeyCode.Keypad1,
            UnityEngine.KeyCode.Keypad2,
            UnityEngine.KeyCode.Keypad3,
            UnityEngine.KeyCode.Keypad4,
            UnityEngine.KeyCode.Keypad5,
            UnityEngine.KeyCode.Keypad6,
            UnityEngine.KeyCode.Keypad7,
            UnityEngine.KeyCode.Keypad8,
            UnityEngine.KeyCode.Keypad9,
            UnityEngine.KeyCode.KeypadPeriod,
            UnityEngine.KeyCode.KeypadDivide,
            UnityEngine.KeyCode.KeypadMultiply,
            UnityEngine.KeyCode.KeypadMinus,
            UnityEngine.KeyCode.KeypadPlus,
            UnityEngine.KeyCode.KeypadEnter,
            UnityEngine.KeyCode.KeypadEquals,
            UnityEngine.KeyCode.UpArrow,
            UnityEngine.KeyCode.DownArrow,
            UnityEngine.KeyCode.RightArrow,
            UnityEngine.KeyCode.LeftArrow,
            UnityEngine.KeyCode.Insert,
            UnityEngine.KeyCode.Home,
            UnityEngine.KeyCode.End,
            UnityEngine.KeyCode.PageUp,
            UnityEngine.KeyCode.PageDown,
            UnityEngine.KeyCode.F1,
            UnityEngine.KeyCode.F2,
            UnityEngine.KeyCode.F3,
            UnityEngine.KeyCode.F4,
            UnityEngine.KeyCode.F5,
            UnityEngine.KeyCode.F6,
            UnityEngine.KeyCode.F7,
            UnityEngine.KeyCode.F8,
            UnityEngine.KeyCode.F9,
            UnityEngine.KeyCode.F10,
            UnityEngine.KeyCode.F11,
            UnityEngine.KeyCode.F12,
            UnityEngine.KeyCode.F13,
            UnityEngine.KeyCode.F14,
            UnityEngine.KeyCode.F15,
            UnityEngine.KeyCode.Alpha0,
            UnityEngine.KeyCode.Alpha1,
            UnityEngine.KeyCode.Alpha2,
            UnityEngine.KeyCode.Alpha3,
            UnityEngine.KeyCode.Alpha4,
            UnityEngine.KeyCode.Alpha5,
            UnityEngine.KeyCode.Alpha6,
            UnityEngine.KeyCode.Alpha7,
            UnityEngine.KeyCode.Alpha8,
            UnityEngine.KeyCode.Alpha9,
            UnityEngine.KeyCode.Quote,
            UnityEngine.KeyCode.Comma,
            UnityEngine.KeyCode.Minus,
            UnityEngine.KeyCode.Period,
            UnityEngine.KeyCode.Slash,
            UnityEngine.KeyCode.Semicolon,
            UnityEngine.KeyCode.LeftBracket,
            UnityEngine.KeyCode.Backslash,
            UnityEngine.KeyCode.RightBracket,
            UnityEngine.KeyCode.A,
            UnityEngine.KeyCode.B,
            UnityEngine.KeyCode.C,
            UnityEngine.KeyCode.D,
            UnityEngine.KeyCode.E,
            UnityEngine.KeyCode.F,
            UnityEngine.KeyCode.G,
            UnityEngine.KeyCode.H,
            UnityEngine.KeyCode.I,
            UnityEngine.KeyCode.J,
            UnityEngine.KeyCode.K,
            UnityEngine.KeyCode.L,
            UnityEngine.KeyCode.M,
            UnityEngine.KeyCode.N,
            UnityEngine.KeyCode.O,
            UnityEngine.KeyCode.P,
            UnityEngine.KeyCode.Q,
            UnityEngine.KeyCode.R,
            UnityEngine.KeyCode.S,
            UnityEngine.KeyCode.T,
            UnityEngine.KeyCode.U,
            UnityEngine.KeyCode.V,
            UnityEngine.KeyCode.W,
            UnityEngine.KeyCode.X,
            UnityEngine.KeyCode.Y,
            UnityEngine.KeyCode.Z,
            UnityEngine.KeyCode.Numlock,
            UnityEngine.KeyCode.CapsLock,
            UnityEngine.KeyCode.ScrollLock,
            UnityEngine.KeyCode.RightShift,
            UnityEngine.KeyCode.LeftShift,
            UnityEngine.KeyCode.RightControl,
            UnityEngine.KeyCode.LeftControl,
            UnityEngine.KeyCode.RightAlt,
            UnityEngine.KeyCode.LeftAlt,
            UnityEngine.KeyCode.LeftApple,
            UnityEngine.KeyCode.LeftWindows,
            UnityEngine.KeyCode.RightApple,
            UnityEngine.KeyCode.RightWindows,
            UnityEngine.KeyCode.Print,
            UnityEngine.KeyCode.Menu,
            UnityEngine.KeyCode.Mouse0,
            UnityEngine.KeyCode.Mouse1,
            UnityEngine.KeyCode.Mouse2,
            UnityEngine.KeyCode.Mouse3,
            UnityEngine.KeyCode.Mouse4,
            UnityEngine.KeyCode.Mouse5,
            UnityEngine.KeyCode.Mouse6,
            UnityEngine.KeyCode.SysReq,
            UnityEngine.KeyCode.Equals,
            UnityEngine.KeyCode.BackQuote};
        // Display text for each entry of keyCodes at the same index. The controls tab shows
        // keyStrings[binding] on each key button.
        this.keyStrings = new string[] {
            "backspace",
            "delete",
            "tab",
            "return",
            "pause",
            " escape",
            "space",
            "[0]",
            "[1]",
            "[2]",
            "[3]",
            "[4]",
            "[5]",
            "[6]",
            "[7]",
            "[8]",
            "[9]",
            "[.]",
            "[divide]",
            "[*]",
            "[-]",
            "[+]",
            "enter",
            "[equals]",
            "up",
            "down",
            "right",
            "left",
            "insert",
            " home",
            "end",
            "page up",
            "page down",
            "f1",
            "f2",
            "f3",
            "f4",
            "f5",
            "f6",
            "f7",
            "f8",
            "f9",
            "f10",
            "f11",
            "f12",
            "f13",
            "f14",
            "f15",
            "0",
            "1",
            "2",
            "3",
            "4",
            "5",
            "6",
            "7",
            "8",
            "9",
            "'",
            ",",
            "-",
            ".",
            "/",
            ";",
            "[",
            "\\",
            "]",
            "a",
            "b",
            "c",
            "d",
            "e",
            "f",
            "g",
            "h",
            "i",
            "j",
            "k",
            "l",
            "m",
            "n",
            "o",
            "p",
            "q",
            "r",
            "s",
            "t",
            "u",
            "v",
            "w",
            "x",
            "y",
            "z",
            "num lock",
            "caps lock",
            "scroll lock",
            "right shift",
            "left shift",
            "right ctrl",
            "left ctrl",
            "right alt",
            "left alt",
            "left apple",
            "left windows",
            "right apple",
            "right windows",
            "print",
            "menu",
            "mouse 0",
            "mouse 1",
            "mouse 2",
            "mouse 3",
            "mouse 4",
            "mouse 5",
            "mouse 6",
            "sys req",
            "=",
            "`"};
        // Default bindings as indices into keyCodes, one per entry of pKeyNames, so both arrays
        // need the same length.
        this.PlayerKeys = new int[] {
            85,
            67,
            89,
            70,
            108,
            6,
            109,
            72,
            71,
            2,
            97,
            49,
            50,
            51};
        // Action labels for the controls tab. Page 1 shows indices 0 to 8 and page 2 shows 9
        // onward.
        this.pKeyNames = new string[] {
            "Reverse",
            "Left",
            "Forward",
            "Right",
            "Fire",
            "Jump",
            "Interact",
            "Eat",
            "Antidote",
            "Sprint",
            "Toggle Enhancement",
            "Stick Arrow",
            "Wooden Arrow",
            "Metal Arrow"};
        this.MouseSensitivity = 9f;
    }
    
    /// <summary>
    /// Builds the layout rects, then loads the saved bindings and mouse settings. Both mouse
    /// settings are broadcast to this object and its children, and a missing receiver is not an
    /// error.
    /// </summary>
    public virtual void Start()
    {
        this.SetRects();
        // Needs hud.Equip to carry a GameOptions component. If it does not, the cast gives null
        // and the next line throws.
        this.Opts = (GameOptions)this.hud.Equip.GetComponent(typeof(GameOptions));
        // Copies the array rather than sharing it, so edits in the controls tab do not reach
        // GameOptions until Save.
        this.PlayerKeys = this.copyList(this.Opts.PlayerKeys);
        this.MouseSensitivity = this.Opts.MouseSensitivity;
        this.gameObject.BroadcastMessage("SetSensitivity", this.Opts.MouseSensitivity, UnityEngine.SendMessageOptions.DontRequireReceiver);
        this.gameObject.BroadcastMessage("SetInvert", this.Opts.InvertMouse, UnityEngine.SendMessageOptions.DontRequireReceiver);
    }
    
    /// <summary>
    /// Returns a new array with the same elements, so later writes to either array do not affect
    /// the other. A null argument throws when Length is read.
    /// </summary>
    public virtual int[] copyList(int[] from)
    {
        int[] result = new int[from.Length];
        for (int q = 0; q < from.Length; q++)
            result[q] = from[q];
        return result;
    }
    
    /// <summary>
    /// Recomputes every panel rect from the current screen size. It is broadcast again during the 2
    /// s after a resolution change, so the panels follow the new size.
    /// </summary>
    public virtual void SetRects()
    {
        // Integer division. For a 1280x720 screen w is 640, so the contents window spans x 576 to
        // 704 and the button column spans x 448 to 832.
        int w = UnityEngine.Screen.width / 2;
        this.TOCwindow = new UnityEngine.Rect(w - 64, 0, 128f, UnityEngine.Screen.height);
        this.TOCButtonsRect = new UnityEngine.Rect(w - 192, 0, 384f, UnityEngine.Screen.height);
        this.InvBackWin = new UnityEngine.Rect(UnityEngine.Screen.width * 0.1f, UnityEngine.Screen.height * 0.1f, UnityEngine.Screen.width - UnityEngine.Screen.width * 0.2f, UnityEngine.Screen.height - UnityEngine.Screen.height * 0.2f);
        this.InvForeWin = new UnityEngine.Rect(UnityEngine.Screen.width * 0.5f, UnityEngine.Screen.height * 0.015f, UnityEngine.Screen.width * 0.5f, UnityEngine.Screen.height * 0.47f);
        this.OptsTabRect = new UnityEngine.Rect(0, UnityEngine.Screen.height * 0.01f, UnityEngine.Screen.width, 64);
        // Centres a 615x387 settings panel horizontally, and vertically in the space below the tab
        // strip. At 720 high the strip ends at 7.2 + 64 = 71.2, so y = (720 - 71.2) / 2 - 193 +
        // 71.2 = 202.6.
        this.OptsRect = new UnityEngine.Rect(UnityEngine.Screen.width / 2 - 307, (UnityEngine.Screen.height - (UnityEngine.Screen.height * 0.01f + 64)) / 2 - 193 + (UnityEngine.Screen.height * 0.01f + 64), 615, 387);
    }
    
    /// <summary>
    /// Returns the first key in keyCodes that went down this frame. If none did, it returns Escape
    /// as a marker for nothing pressed.
    /// </summary>
    public virtual UnityEngine.KeyCode SearchKey()
    {
        // Starts from Escape. If Escape itself is pressed, the result is the same as no key, which
        // is why Escape cannot be bound.
        UnityEngine.KeyCode k = UnityEngine.KeyCode.Escape;
        foreach (UnityEngine.KeyCode m in this.keyCodes)
        {
            if (UnityEngine.Input.GetKeyDown(m))
            {
                k = m;
                break;
            }
        }
        // Shift keys are checked through the input axes named "Left Shift" and "Right Shift". This
        // only happens when no listed key was found, and left shift is checked before right shift.
        if (k == UnityEngine.KeyCode.Escape)
        {
            if (UnityEngine.Input.GetAxis("Left Shift") > 0)
                k = UnityEngine.KeyCode.LeftShift;
            else
                if (UnityEngine.Input.GetAxis("Right Shift") > 0)
                k = UnityEngine.KeyCode.RightShift;
        }
        return k;
    }
    
    /// <summary>
    /// Returns the position of Key in keyCodes, or -1 when absent.
    /// </summary>
    public virtual int SearchKeyCode(UnityEngine.KeyCode Key)
    {
        for (int i = 0; i < this.keyCodes.Length; i++)
        {
            if (this.keyCodes[i] == Key)
                return i;
        }
        return -1;
    }
    
    /// <summary>
    /// Closes the current panel by stamping its end time, so it animates out, then opens NewMenu by
    /// stamping its start time. An unknown NewMenu closes the current panel and opens nothing, and
    /// CurrentMenu keeps the old name.
    /// </summary>
    public virtual void ActivateMenu(string NewMenu)
    {
        if (this.CurrentMenu == "TOC")
        {
            this.TOCActive = false;
            this.TOCEtime = UnityEngine.Time.time;
        }
        else
            if (this.CurrentMenu == "Inventory")
        {
            // Leaving the inventory drops any pending crafting amounts and any open item discard,
            // so nothing half-chosen is kept for the next visit.
            this.InvActive = false;
            this.InvEtime = UnityEngine.Time.time;
            this.InvDropActive = false;
            this.InvDropAmount = 0;
            this.NewArrows = new int[3];
            this.NewJars = 0;
        }
        else
            if (this.CurrentMenu == "Options")
        {
            this.OptsActive = false;
            this.OptsEtime = UnityEngine.Time.time;
        }
        if (NewMenu == "TOC")
        {
            this.TOCActive = true;
            this.TOCStime = UnityEngine.Time.time;
            this.CurrentMenu = "TOC";
        }
        else
            if (NewMenu == "Inventory")
        {
            this.InvActive = true;
            this.InvStime = UnityEngine.Time.time;
            this.CurrentMenu = "Inventory";
            // Every inventory scroll view starts at the top each time the panel opens.
            this.InvScroll = UnityEngine.Vector2.zero;
            this.InvJarScroll = UnityEngine.Vector2.zero;
            this.InvCreateScroll = UnityEngine.Vector2.zero;
        }
        else
            if (NewMenu == "Options")
        {
            // Copies the saved settings into the working fields, so the tabs edit copies that
            // Cancel can discard. The current resolution is captured for RejectOnResDialog.
            this.OptsShowDialog = this.Opts.ShowDialog;
            this.OptsResSelection = this.Opts.cRes;
            this.OptsWResSelection = this.Opts.cWRes;
            this.OptsWindowedMode = this.Opts.WindowedMode;
            this.OptsOldResolution = UnityEngine.Screen.currentResolution;
            this.OptsPixLamps = this.Opts.PixLamps;
            this.OptsAA = this.Opts.AA;
            this.OptsPdetail = this.Opts.ParticleDetail;
            this.OptsTab = 0;
            // Volume sliders write straight into GameOptions for live feedback. These saved values
            // are what Cancel and Deactivate put back.
            this.OptsOldVol = this.Opts.Vol;
            this.OptsOldSFXvol = this.Opts.SFXvol;
            this.MouseSensitivity = this.Opts.MouseSensitivity;
            this.InvertMouse = this.Opts.InvertMouse;
            this.OptsActive = true;
            this.OptsStime = UnityEngine.Time.time;
            this.CurrentMenu = "Options";
            this.OptsControlMenu = 0;
        }
    }
    
    /// <summary>
    /// Closes the whole menu screen. The open panel animates out, and CurrentMenu is set to "TOC"
    /// so the next opening starts on the contents menu. Unsaved settings are rolled back, then
    /// PauseIt is broadcast and the HUD is told the screen is closed.
    /// </summary>
    public virtual void Deactivate()
    {
        if (this.CurrentMenu == "TOC")
        {
            this.TOCActive = false;
            this.TOCEtime = UnityEngine.Time.time;
            this.CurrentMenu = "TOC";
        }
        else
            if (this.CurrentMenu == "Inventory")
        {
            this.InvActive = false;
            this.InvEtime = UnityEngine.Time.time;
            // Clears every inventory sub-view, including jar discard and the help page, so the
            // inventory reopens in the crafting view.
            this.CurrentMenu = "TOC";
            this.NewArrows = new int[3];
            this.NewJars = 0;
            this.InvDropActive = false;
            this.InvDropJarActive = false;
            this.InvDropAmount = 0;
            this.InvKeyActive = false;
        }
        else
            if (this.CurrentMenu == "Options")
        {
            this.OptsActive = false;
            this.OptsEtime = UnityEngine.Time.time;
            this.CurrentMenu = "TOC";
            // Volume was applied live while editing, so it is restored and SetVolume is
            // re-broadcast to the ambient audio. Bindings are reloaded from the saved copy.
            this.Opts.Vol = this.OptsOldVol;
            this.hud.AmbientAudio.BroadcastMessage("SetVolume", UnityEngine.SendMessageOptions.DontRequireReceiver);
            this.Opts.SFXvol = this.OptsOldSFXvol;
            this.PlayerKeys = this.copyList(this.Opts.PlayerKeys);
        }
        // Broadcast to this transform and its children, and a missing receiver is not an error.
        this.transform.BroadcastMessage("PauseIt", UnityEngine.SendMessageOptions.DontRequireReceiver);
        this.hud.MenuScreenActive = false;
        this.hud.MenuScreenEtime = UnityEngine.Time.time;
    }
    
    /// <summary>
    /// Draws each panel while it is open and for AnimLength seconds after it closes, so a panel
    /// closing and another opening can be on screen together during a switch.
    /// </summary>
    public virtual void MenuScreen()
    {
        if (this.TOCActive || !(UnityEngine.Time.time - this.TOCEtime > this.AnimLength))
            this.TOC();
        if (this.InvActive || !(UnityEngine.Time.time - this.InvEtime > this.AnimLength))
            this.Inventory();
        if (this.OptsActive || !(UnityEngine.Time.time - this.OptsEtime > this.AnimLength))
            this.Options();
    }
    
    /// <summary>
    /// Draws the contents menu. The window box slides down from above while the button column rises
    /// from below, and the title texture fades in to alpha 0.67. Closing reverses all three.
    /// </summary>
    public virtual void TOC()
    {
        UnityEngine.Rect wpos = this.TOCwindow;
        UnityEngine.Rect bpos = this.TOCButtonsRect;
        if (this.TOCActive)
        {
            // With AnimLength 0.5 and 0.25 s gone, the parameter is 0.5 and SmoothStep gives the
            // midpoint, so the window sits at -Screen.height / 2.
            wpos.y = UnityEngine.Mathf.SmoothStep(-UnityEngine.Screen.height, 0, (UnityEngine.Time.time - this.TOCStime) / this.AnimLength);
            bpos.y = UnityEngine.Mathf.SmoothStep(UnityEngine.Screen.height, 0, (UnityEngine.Time.time - this.TOCStime) / this.AnimLength);
        }
        else
        {
            wpos.y = UnityEngine.Mathf.SmoothStep(0, -UnityEngine.Screen.height, (UnityEngine.Time.time - this.TOCEtime) / this.AnimLength);
            bpos.y = UnityEngine.Mathf.SmoothStep(0, UnityEngine.Screen.height, (UnityEngine.Time.time - this.TOCEtime) / this.AnimLength);
        }
        UnityEngine.GUI.Box(wpos, string.Empty, this.menuSkin.window);
        // The GUI alpha in place before the title fade is kept here, so it can be put back before
        // the buttons are drawn.
        float guiAlpha = UnityEngine.GUI.color.a;
        if (this.TOCActive)
        {
            float gAlpha = UnityEngine.Mathf.SmoothStep(0, 0.67f, (UnityEngine.Time.time - this.TOCStime) / this.AnimLength);
            UnityEngine.Color guiCol = UnityEngine.GUI.color;
            guiCol.a = gAlpha;
            UnityEngine.GUI.color = guiCol;
        }
        else
        {
            float gAlpha = UnityEngine.Mathf.SmoothStep(0.67f, 0, (UnityEngine.Time.time - this.TOCEtime) / this.AnimLength);
            UnityEngine.Color guiCol = UnityEngine.GUI.color;
            guiCol.a = gAlpha;
            UnityEngine.GUI.color = guiCol;
        }
        UnityEngine.GUI.DrawTexture(new UnityEngine.Rect(5, (UnityEngine.Screen.height - this.TitleTex.height) - 5, this.TitleTex.width, this.TitleTex.height), this.TitleTex, UnityEngine.ScaleMode.StretchToFill, true);
        // Restores the earlier alpha, so the title fade does not carry over to the buttons.
        UnityEngine.Color guiColor = UnityEngine.GUI.color;
        guiColor.a = guiAlpha;
        UnityEngine.GUI.color = guiColor;
        UnityEngine.GUILayout.BeginArea(bpos);
        // Buttons only respond once the opening slide has finished. Until then, and while closing,
        // the same texts are drawn as labels with the same spacing, so the column does not shift
        // when it becomes clickable.
        if (this.TOCActive && !(UnityEngine.Time.time - this.TOCStime <= this.AnimLength))
        {
            UnityEngine.GUILayout.BeginVertical();
            UnityEngine.GUILayout.FlexibleSpace();
            // Three layouts. Normal play shows Inventory and Continue. On first start it shows
            // Play and Tutorial. In tutorial mode it shows Inventory and a Play button that loads
            // level 1 and closes the menu.
            if (!this.hud.FirstStart && !this.hud.TutorialMode)
            {
                if (UnityEngine.GUILayout.Button("Inventory", this.menuSkin.button))
                    this.ActivateMenu("Inventory");
                UnityEngine.GUILayout.Space(32);
                if (UnityEngine.GUILayout.Button("Continue", this.menuSkin.button))
                    this.Deactivate();
            }
            else
                if (this.hud.FirstStart)
            {
                if (UnityEngine.GUILayout.Button("Play", this.menuSkin.button))
                {
                    this.Deactivate();
                }
                UnityEngine.GUILayout.Space(32);
                if (UnityEngine.GUILayout.Button("Tutorial", this.menuSkin.button))
                {
                    // The tutorial's start time is set before Deactivate, so the tutorial timing
                    // begins at the moment of the click.
                    this.hud.TutScript.Stme = UnityEngine.Time.time;
                    this.hud.TutorialMode = true;
                    this.Deactivate();
                }
            }
            else
            {
                if (UnityEngine.GUILayout.Button("Inventory", this.menuSkin.button))
                {
                    this.ActivateMenu("Inventory");
                    // Opening the inventory from tutorial section 11 advances it to section 12,
                    // starting one second later. Sections 12 and 13 lock the inventory's discard
                    // and action buttons.
                    if (this.hud.TutorialMode && this.hud.TutScript.TutorialSection == 11)
                    {
                        this.hud.TutScript.TutorialSection = 12;
                        this.hud.TutScript.Stme = UnityEngine.Time.time + 1f;
                    }
                }
                UnityEngine.GUILayout.Space(32);
                if (UnityEngine.GUILayout.Button("Play", this.menuSkin.button))
                {
                    this.hud.setLoadLevel(1);
                    this.Deactivate();
                }
            }
            UnityEngine.GUILayout.Space(32);
            if (UnityEngine.GUILayout.Button("Options", this.menuSkin.button))
                this.ActivateMenu("Options");
            UnityEngine.GUILayout.Space(32);
            if (UnityEngine.GUILayout.Button("Leave", this.menuSkin.button))
                UnityEngine.Application.Quit();
            UnityEngine.GUILayout.FlexibleSpace();
            UnityEngine.GUILayout.EndVertical();
        }
        else
        {
            // Non-clickable copy of the button column, branch for branch, used during the slide-in
            // and the slide-out.
            UnityEngine.GUILayout.BeginVertical();
            UnityEngine.GUILayout.FlexibleSpace();
            if (!this.hud.FirstStart && !this.hud.TutorialMode)
            {
                UnityEngine.GUILayout.Label("Inventory", this.menuSkin.button);
                UnityEngine.GUILayout.Space(32);
                UnityEngine.GUILayout.Label("Continue", this.menuSkin.button);
            }
            else
                if (this.hud.FirstStart)
            {
                UnityEngine.GUILayout.Label("Play", this.menuSkin.button);
                UnityEngine.GUILayout.Space(32);
                UnityEngine.GUILayout.Label("Tutorial", this.menuSkin.button);
            }
            else
            {
                UnityEngine.GUILayout.Label("Inventory", this.menuSkin.button);
                UnityEngine.GUILayout.Space(32);
                UnityEngine.GUILayout.Label("Play", this.menuSkin.button);
            }
            UnityEngine.GUILayout.Space(32);
            UnityEngine.GUILayout.Label("Options", this.menuSkin.button);
            UnityEngine.GUILayout.Space(32);
            UnityEngine.GUILayout.Label("Leave", this.menuSkin.button);
            UnityEngine.GUILayout.FlexibleSpace();
            UnityEngine.GUILayout.EndVertical();
        }
        UnityEngine.GUILayout.EndArea();
    }
    
    /// <summary>
    /// Commits every working setting once a resolution change has been accepted. Only the
    /// resolution index for the chosen mode is stored: cRes when fullscreen, cWRes when windowed.
    /// Then the panel returns to the contents menu and the config file is written.
    /// </summary>
    public virtual void SaveOnResDialog()
    {
        this.Opts.ShowDialog = this.OptsShowDialog;
        UnityEngine.QualitySettings.antiAliasing = this.OptsAAints[this.OptsAA];
        if (!this.OptsWindowedMode)
            this.Opts.cRes = this.OptsResSelection;
        else
            this.Opts.cWRes = this.OptsWResSelection;
        this.Opts.WindowedMode = this.OptsWindowedMode;
        this.OptsResScreen = false;
        // The live volumes become the new rollback values, so a later Cancel or Deactivate keeps
        // them.
        this.OptsOldVol = this.Opts.Vol;
        this.OptsOldSFXvol = this.Opts.SFXvol;
        this.Opts.PixLamps = this.OptsPixLamps;
        UnityEngine.QualitySettings.pixelLightCount = this.Opts.PixLamps;
        this.Opts.AA = this.OptsAA;
        this.Opts.ParticleDetail = this.OptsPdetail;
        this.ActivateMenu("TOC");
        this.Opts.PlayerKeys = this.copyList(this.PlayerKeys);
        this.Opts.MouseSensitivity = this.MouseSensitivity;
        this.Opts.InvertMouse = this.InvertMouse;
        this.gameObject.BroadcastMessage("SetInvert", this.Opts.InvertMouse, UnityEngine.SendMessageOptions.DontRequireReceiver);
        this.gameObject.BroadcastMessage("SetSensitivity", this.Opts.MouseSensitivity, UnityEngine.SendMessageOptions.DontRequireReceiver);
        this.Opts.WriteConfig("Config.ini");
    }
    
    /// <summary>
    /// Undoes an unconfirmed resolution change. It uses the saved mode, not the working one:
    /// fullscreen goes back to the resolution captured when Options opened, and windowed goes back
    /// to the saved cWRes entry. Other working settings stay as edited.
    /// </summary>
    public virtual void RejectOnResDialog()
    {
        this.OptsResScreen = false;
        if (!this.Opts.WindowedMode)
            UnityEngine.Screen.SetResolution(this.OptsOldResolution.width, this.OptsOldResolution.height, true);
        else
            UnityEngine.Screen.SetResolution((int)this.Opts.WRes[this.Opts.cWRes].x, (int)this.Opts.WRes[this.Opts.cWRes].y, false);
        // Restarts the 2 s fade and rect rebuild for the restored resolution. It also delays the
        // Yes and No buttons by 1.2 s again.
        this.OptsFadeTime = UnityEngine.Time.time;
    }
    
    /// <summary>
    /// Draws the settings panel. The tab strip slides in from the left and the content box rises
    /// from the bottom. It handles the three tabs, the resolution confirmation, key capture and the
    /// bottom button row. Key capture only runs while the controls tab is selected.
    /// </summary>
    public virtual void Options()
    {
        UnityEngine.Rect posTab = this.OptsTabRect;
        UnityEngine.Rect pos = this.OptsRect;
        if (this.OptsActive)
        {
            posTab.x = UnityEngine.Mathf.SmoothStep(-UnityEngine.Screen.width, this.OptsTabRect.x, (UnityEngine.Time.time - this.OptsStime) / this.AnimLength);
            pos.y = UnityEngine.Mathf.SmoothStep(UnityEngine.Screen.height, this.OptsRect.y, (UnityEngine.Time.time - this.OptsStime) / this.AnimLength);
        }
        else
        {
            // On close, the tab strip leaves toward the right edge rather than going back the way
            // it came.
            posTab.x = UnityEngine.Mathf.SmoothStep(this.OptsTabRect.x, UnityEngine.Screen.width, (UnityEngine.Time.time - this.OptsEtime) / this.AnimLength);
            pos.y = UnityEngine.Mathf.SmoothStep(this.OptsRect.y, UnityEngine.Screen.height, (UnityEngine.Time.time - this.OptsEtime) / this.AnimLength);
        }
        UnityEngine.GUI.Box(posTab, string.Empty, this.hud.HUDskin.customStyles[6]);
        UnityEngine.GUILayout.BeginArea(posTab);
        UnityEngine.GUILayout.BeginHorizontal();
        this.OptsTab = UnityEngine.GUILayout.Toolbar(this.OptsTab, this.OptsTabLabels, this.menuSkin.customStyles[1]);
        UnityEngine.GUILayout.EndHorizontal();
        UnityEngine.GUILayout.EndArea();
        UnityEngine.GUI.Box(pos, string.Empty, this.hud.HUDskin.customStyles[0]);
        // Inner layout area with margins of 3% on the sides and 2% at the top. For the 615x387
        // panel that gives 578.1 wide and 371.52 high.
        UnityEngine.GUILayout.BeginArea(new UnityEngine.Rect(pos.x + pos.width * 0.03f, pos.y + pos.height * 0.02f, pos.width * 0.94f, pos.height * 0.96f));
        UnityEngine.GUILayout.BeginVertical();
        UnityEngine.GUILayout.FlexibleSpace();
        if (this.OptsTab == 0)
        {
            if (!this.OptsResScreen)
            {
                UnityEngine.GUILayout.Label("Ambient Volume", this.hud.HUDskin.customStyles[3]);
                // Ambient volume is applied the moment it changes, by broadcasting SetVolume to
                // the ambient audio. SFX volume is written without a broadcast.
                float tempVol = UnityEngine.GUILayout.HorizontalSlider(this.Opts.Vol, 0, 1, this.hud.HUDskin.horizontalSlider, this.hud.HUDskin.horizontalSliderThumb);
                if (tempVol != this.Opts.Vol)
                {
                    this.Opts.Vol = tempVol;
                    this.hud.AmbientAudio.BroadcastMessage("SetVolume", UnityEngine.SendMessageOptions.DontRequireReceiver);
                }
                UnityEngine.GUILayout.FlexibleSpace();
                UnityEngine.GUILayout.Label("SFX Volume", this.hud.HUDskin.customStyles[3]);
                this.Opts.SFXvol = UnityEngine.GUILayout.HorizontalSlider(this.Opts.SFXvol, 0, 1, this.hud.HUDskin.horizontalSlider, this.hud.HUDskin.horizontalSliderThumb);
            }
            else
            {
                UnityEngine.GUILayout.FlexibleSpace();
                UnityEngine.GUILayout.Label("Accept changes?", this.hud.HUDskin.customStyles[3]);
                // Countdown text: 3.4 s after the switch, it shows floor(15 - 3.4) = 11.
                UnityEngine.GUILayout.Label(UnityEngine.Mathf.Floor(15 - (UnityEngine.Time.time - this.OptsResTime)).ToString(), this.hud.HUDskin.customStyles[3]);
                UnityEngine.GUILayout.FlexibleSpace();
                UnityEngine.GUILayout.BeginHorizontal();
                // Yes is ignored for 1.2 s after the switch. This gives the screen time to settle
                // before a click can confirm.
                if (UnityEngine.GUILayout.Button("Yes", this.hud.HUDskin.button) && !(UnityEngine.Time.time - this.OptsFadeTime <= 1.2f))
                    this.SaveOnResDialog();
                // Parsed as (No clicked and 1.2 s passed) or 15 s passed. Once 15 s have gone, the
                // change is rejected on this pass even with no click.
                if (UnityEngine.GUILayout.Button("No", this.hud.HUDskin.button) && UnityEngine.Time.time - this.OptsFadeTime > 1.2f || UnityEngine.Time.time - this.OptsResTime > 15)
                    this.RejectOnResDialog();
                UnityEngine.GUILayout.FlexibleSpace();
                UnityEngine.GUILayout.EndHorizontal();
            }
        }
        else
            if (this.OptsTab == 1)
        {
            if (!this.OptsResScreen)
            {
                UnityEngine.GUILayout.BeginHorizontal();
                UnityEngine.GUILayout.FlexibleSpace();
                UnityEngine.GUILayout.BeginVertical();
                UnityEngine.GUILayout.FlexibleSpace();
                // The Windowed toggle picks which list and which working index the grid below
                // edits. Fullscreen uses Opts.ResText and OptsResSelection, and windowed uses
                // Opts.WResText and OptsWResSelection.
                this.OptsWindowedMode = UnityEngine.GUILayout.Toggle(this.OptsWindowedMode, "Windowed", this.menuSkin.customStyles[0]);
                UnityEngine.GUILayout.Space(5);
                UnityEngine.GUILayout.Label("Resolution", this.hud.HUDskin.customStyles[3]);
                // Fixed 108-pixel high scroll box, so long resolution lists scroll instead of
                // pushing the other settings off the panel.
                this.OptsResView = UnityEngine.GUILayout.BeginScrollView(this.OptsResView, false, false, this.hud.HUDskin.horizontalScrollbar, this.hud.HUDskin.verticalScrollbar, UnityEngine.GUILayout.MinHeight(108), UnityEngine.GUILayout.MaxHeight(108));
                if (!this.OptsWindowedMode)
                    this.OptsResSelection = UnityEngine.GUILayout.SelectionGrid(this.OptsResSelection, this.Opts.ResText, 1, this.menuSkin.customStyles[0]);
                else
                    this.OptsWResSelection = UnityEngine.GUILayout.SelectionGrid(this.OptsWResSelection, this.Opts.WResText, 1, this.menuSkin.customStyles[0]);
                UnityEngine.GUILayout.FlexibleSpace();
                UnityEngine.GUILayout.EndScrollView();
                UnityEngine.GUILayout.Space(5);
                UnityEngine.GUILayout.Label("Pixel Lamps", this.hud.HUDskin.customStyles[3]);
                UnityEngine.GUILayout.Label(UnityEngine.Mathf.FloorToInt(this.OptsPixLamps).ToString(), this.hud.HUDskin.customStyles[3]);
                // The slider returns a float truncated toward zero, so 6 is only reached with the
                // thumb at the right end.
                this.OptsPixLamps = (int)UnityEngine.GUILayout.HorizontalSlider(this.OptsPixLamps, 0, 6, this.hud.HUDskin.horizontalSlider, this.hud.HUDskin.horizontalSliderThumb);
                UnityEngine.GUILayout.FlexibleSpace();
                UnityEngine.GUILayout.EndVertical();
                UnityEngine.GUILayout.FlexibleSpace();
                UnityEngine.GUILayout.BeginVertical();
                UnityEngine.GUILayout.FlexibleSpace();
                this.OptsShowDialog = UnityEngine.GUILayout.Toggle(this.OptsShowDialog, "Startup Dialog", this.menuSkin.customStyles[0]);
                UnityEngine.GUILayout.Space(5);
                UnityEngine.GUILayout.Label("Anti-Aliasing", this.hud.HUDskin.customStyles[3]);
                this.OptsAA = UnityEngine.GUILayout.SelectionGrid(this.OptsAA, this.OptsAAtext, 1, this.menuSkin.customStyles[0]);
                UnityEngine.GUILayout.Label("Particle Detail", this.hud.HUDskin.customStyles[3]);
                // Particle detail shown as a whole percentage. The default 0.81 shows as 81%, and
                // the slider floor of 0.25 shows as 25%.
                UnityEngine.GUILayout.Label(UnityEngine.Mathf.FloorToInt(this.OptsPdetail * 100).ToString() + "%", this.hud.HUDskin.customStyles[3]);
                this.OptsPdetail = UnityEngine.GUILayout.HorizontalSlider(this.OptsPdetail, 0.25f, 1, this.hud.HUDskin.horizontalSlider, this.hud.HUDskin.horizontalSliderThumb);
                UnityEngine.GUILayout.FlexibleSpace();
                UnityEngine.GUILayout.EndVertical();
                UnityEngine.GUILayout.FlexibleSpace();
                UnityEngine.GUILayout.EndHorizontal();
            }
            else
            {
                UnityEngine.GUILayout.FlexibleSpace();
                UnityEngine.GUILayout.Label("Accept changes?", this.hud.HUDskin.customStyles[3]);
                UnityEngine.GUILayout.Label(UnityEngine.Mathf.Floor(15 - (UnityEngine.Time.time - this.OptsResTime)).ToString(), this.hud.HUDskin.customStyles[3]);
                UnityEngine.GUILayout.FlexibleSpace();
                UnityEngine.GUILayout.BeginHorizontal();
                if (UnityEngine.GUILayout.Button("Yes", this.hud.HUDskin.button) && !(UnityEngine.Time.time - this.OptsFadeTime <= 1.2f))
                    this.SaveOnResDialog();
                if (UnityEngine.GUILayout.Button("No", this.hud.HUDskin.button) && UnityEngine.Time.time - this.OptsFadeTime > 1.2f || UnityEngine.Time.time - this.OptsResTime > 15)
                    this.RejectOnResDialog();
                UnityEngine.GUILayout.FlexibleSpace();
                UnityEngine.GUILayout.EndHorizontal();
            }
        }
        else
            if (this.OptsTab == 2)
        {
            if (!this.OptsResScreen)
            {
                UnityEngine.GUILayout.FlexibleSpace();
                // Page 1 lays out actions 0 to 5 in one column and 6 to 8 in a second, then adds
                // the mouse settings. The page 2 loop starts at 9, so the pages never overlap.
                if (this.OptsControlMenu == 0)
                {
                    int k = 0;
                    UnityEngine.GUILayout.BeginHorizontal();
                    UnityEngine.GUILayout.BeginVertical();
                    foreach (int boundKey in this.PlayerKeys)
                    {
                        UnityEngine.GUILayout.BeginHorizontal();
                        UnityEngine.GUILayout.FlexibleSpace();
                        UnityEngine.GUILayout.Label(this.pKeyNames[k] + ":", this.hud.HUDskin.customStyles[3]);
                        // With no capture running, each binding is a button that starts capture
                        // for its row. During capture, the capturing row shows an empty box and
                        // the others show as labels.
                        if (this.ActiveControl < 0 || this.ActiveControl == k)
                        {
                            if (this.ActiveControl < 0)
                            {
                                if (UnityEngine.GUILayout.Button(this.keyStrings[boundKey], this.menuSkin.customStyles[0], UnityEngine.GUILayout.MinWidth(128)))
                                    this.ActiveControl = k;
                            }
                            else
                                UnityEngine.GUILayout.Box(string.Empty, this.hud.HUDskin.customStyles[4], UnityEngine.GUILayout.MinWidth(128));
                        }
                        else
                            UnityEngine.GUILayout.Label(this.keyStrings[boundKey], this.menuSkin.customStyles[0], UnityEngine.GUILayout.MinWidth(128));
                        UnityEngine.GUILayout.FlexibleSpace();
                        UnityEngine.GUILayout.EndHorizontal();
                        // After row 5 the first column is closed and a second opened. After row 8
                        // the loop stops, leaving rows 9 onward for page 2.
                        if (k == 5)
                        {
                            UnityEngine.GUILayout.EndVertical();
                            UnityEngine.GUILayout.BeginVertical();
                        }
                        else
                            if (k == 8)
                            break;
                        k++;
                    }
                    UnityEngine.GUILayout.FlexibleSpace();
                    UnityEngine.GUILayout.BeginVertical();
                    UnityEngine.GUILayout.BeginHorizontal();
                    UnityEngine.GUILayout.Label("Invert Mouse:", this.hud.HUDskin.customStyles[3]);
                    // The toggle text follows the current value, showing "Yes" when inverted and
                    // "No" otherwise.
                    if (this.InvertMouse)
                        this.InvertMouse = UnityEngine.GUILayout.Toggle(this.InvertMouse, "Yes", this.menuSkin.customStyles[0], UnityEngine.GUILayout.MinWidth(128));
                    else
                        this.InvertMouse = UnityEngine.GUILayout.Toggle(this.InvertMouse, "No", this.menuSkin.customStyles[0], UnityEngine.GUILayout.MinWidth(128));
                    UnityEngine.GUILayout.EndHorizontal();
                    UnityEngine.GUILayout.FlexibleSpace();
                    UnityEngine.GUILayout.Label("Mouse Sensitivity", this.hud.HUDskin.customStyles[3]);
                    // Sensitivity is shown as a percentage of the 15 maximum: the default 9 shows
                    // floor(9 / 15 * 100) = 60%.
                    UnityEngine.GUILayout.Label(UnityEngine.Mathf.Floor(this.MouseSensitivity / 15 * 100).ToString() + "%", this.hud.HUDskin.customStyles[3]);
                    this.MouseSensitivity = UnityEngine.GUILayout.HorizontalSlider(this.MouseSensitivity, 0.15f, 15, this.hud.HUDskin.horizontalSlider, this.hud.HUDskin.horizontalSliderThumb);
                    UnityEngine.GUILayout.EndVertical();
                    UnityEngine.GUILayout.FlexibleSpace();
                    UnityEngine.GUILayout.EndVertical();
                    UnityEngine.GUILayout.EndHorizontal();
                }
                else
                    if (this.OptsControlMenu == 1)
                {
                    UnityEngine.GUILayout.BeginVertical();
                    {
                        // Page 2 rows use the same three states as page 1 but index PlayerKeys
                        // directly, from action 9 to the last entry.
                        int k = 9;
                        for (; k < this.PlayerKeys.Length; k++)
                        {
                            UnityEngine.GUILayout.BeginHorizontal();
                            UnityEngine.GUILayout.FlexibleSpace();
                            UnityEngine.GUILayout.Label(this.pKeyNames[k] + ":", this.hud.HUDskin.customStyles[3]);
                            if (this.ActiveControl < 0 || this.ActiveControl == k)
                            {
                                if (this.ActiveControl < 0)
                                {
                                    if (UnityEngine.GUILayout.Button(this.keyStrings[this.PlayerKeys[k]], this.menuSkin.customStyles[0], UnityEngine.GUILayout.MinWidth(128)))
                                        this.ActiveControl = k;
                                }
                                else
                                    UnityEngine.GUILayout.Box(string.Empty, this.hud.HUDskin.customStyles[4], UnityEngine.GUILayout.MinWidth(128));
                            }
                            else
                                UnityEngine.GUILayout.Label(this.keyStrings[this.PlayerKeys[k]], this.menuSkin.customStyles[0], UnityEngine.GUILayout.MinWidth(128));
                            UnityEngine.GUILayout.FlexibleSpace();
                            UnityEngine.GUILayout.EndHorizontal();
                        }
                    }
                    UnityEngine.GUILayout.EndVertical();
                }
                UnityEngine.GUILayout.FlexibleSpace();
            }
            else
            {
                UnityEngine.GUILayout.FlexibleSpace();
                UnityEngine.GUILayout.Label("Accept changes?", this.hud.HUDskin.customStyles[3]);
                UnityEngine.GUILayout.Label(UnityEngine.Mathf.Floor(15 - (UnityEngine.Time.time - this.OptsResTime)).ToString(), this.hud.HUDskin.customStyles[3]);
                UnityEngine.GUILayout.FlexibleSpace();
                UnityEngine.GUILayout.BeginHorizontal();
                if (UnityEngine.GUILayout.Button("Yes", this.hud.HUDskin.button) && !(UnityEngine.Time.time - this.OptsFadeTime <= 1.2f))
                    this.SaveOnResDialog();
                if (UnityEngine.GUILayout.Button("No", this.hud.HUDskin.button) && UnityEngine.Time.time - this.OptsFadeTime > 1.2f || UnityEngine.Time.time - this.OptsResTime > 15)
                    this.RejectOnResDialog();
                UnityEngine.GUILayout.FlexibleSpace();
                UnityEngine.GUILayout.EndHorizontal();
            }
            // Capture runs each pass while a row is active. A pass with no new key, or with a key
            // that fails the duplicate check, leaves the row waiting.
            if (this.ActiveControl >= 0)
            {
                UnityEngine.KeyCode pressed = this.SearchKey();
                if (pressed != UnityEngine.KeyCode.Escape)
                {
                    // Turns the pressed key into its shared index in keyCodes and keyStrings,
                    // which is the form stored in PlayerKeys.
                    int keyIndex = this.SearchKeyCode(pressed);
                    int row = 0;
                    // A key already used by another action is rejected by setting keyIndex to
                    // -1. The capture then stays open until an unused key is pressed.
                    // Re-pressing the row's own current key is allowed, because row equals
                    // ActiveControl.
                    foreach (int boundKey in this.PlayerKeys)
                    {
                        if (boundKey == keyIndex && row != this.ActiveControl)
                        {
                            keyIndex = -1;
                            break;
                        }
                        row++;
                    }
                    // Only a key found in keyCodes and not bound to another action is stored. This
                    // ends the capture and turns the bottom buttons back on.
                    if (keyIndex >= 0)
                    {
                        this.PlayerKeys[this.ActiveControl] = keyIndex;
                        this.ActiveControl = -1;
                    }
                }
            }
        }
        UnityEngine.GUILayout.FlexibleSpace();
        UnityEngine.GUILayout.BeginHorizontal();
        // Buttons act only when no confirmation dialog or key capture is open. Otherwise the same
        // captions are drawn as labels in the same places, so the row layout stays the same.
        if (!this.OptsResScreen && this.ActiveControl < 0)
        {
            if (this.OptsTab == 0)
            {
                UnityEngine.GUILayout.FlexibleSpace();
                if (UnityEngine.GUILayout.Button("Default", this.hud.HUDskin.button))
                {
                    // Audio defaults are applied live. Ambient volume also gets a SetVolume
                    // broadcast, so it is heard at once.
                    this.Opts.Vol = 0.8f;
                    this.hud.AmbientAudio.BroadcastMessage("SetVolume", UnityEngine.SendMessageOptions.DontRequireReceiver);
                    this.Opts.SFXvol = 1f;
                }
            }
            else
                if (this.OptsTab == 2)
            {
                if (UnityEngine.GUILayout.Button("Page 1", this.hud.HUDskin.button))
                    this.OptsControlMenu = 0;
                if (UnityEngine.GUILayout.Button("Page 2", this.hud.HUDskin.button))
                    this.OptsControlMenu = 1;
                UnityEngine.GUILayout.FlexibleSpace();
                if (UnityEngine.GUILayout.Button("Default", this.hud.HUDskin.button))
                {
                    // Restores default bindings and sensitivity in the working copies only. Invert
                    // is unchanged, and nothing is saved until Save.
                    this.PlayerKeys = new int[] {
                        85,
                        67,
                        89,
                        70,
                        108,
                        6,
                        109,
                        72,
                        71,
                        97,
                        2,
                        49,
                        50,
                        51};
                    this.MouseSensitivity = 9f;
                }
            }
            else
                UnityEngine.GUILayout.FlexibleSpace();
            // Rolls back the live volumes, returns to the contents menu and reloads bindings and
            // sensitivity from GameOptions. Edits on the display tab are left in the working
            // fields, and opening Options again reloads them.
            if (UnityEngine.GUILayout.Button("Cancel", this.hud.HUDskin.button))
            {
                this.Opts.Vol = this.OptsOldVol;
                this.hud.AmbientAudio.BroadcastMessage("SetVolume", UnityEngine.SendMessageOptions.DontRequireReceiver);
                this.Opts.SFXvol = this.OptsOldSFXvol;
                this.ActivateMenu("TOC");
                this.PlayerKeys = this.copyList(this.Opts.PlayerKeys);
                this.MouseSensitivity = this.Opts.MouseSensitivity;
            }
            if (UnityEngine.GUILayout.Button("Save", this.hud.HUDskin.button))
            {
                // A confirmation is needed only when the visible resolution would change. That is
                // the case if the fullscreen index changed while fullscreen, the mode changed, or
                // the windowed index changed while windowed. Otherwise everything is saved at
                // once.
                if (this.Opts.cRes != this.OptsResSelection && !this.OptsWindowedMode || this.Opts.WindowedMode != this.OptsWindowedMode || this.Opts.cWRes != this.OptsWResSelection && this.OptsWindowedMode)
                {
                    this.OptsResScreen = true;
                    // The new resolution is applied before asking, so the player sees it. Both
                    // timers restart the 15 s countdown and the 1.2 s button delay.
                    if (!this.OptsWindowedMode)
                        UnityEngine.Screen.SetResolution(this.Opts.Res[this.OptsResSelection].width, this.Opts.Res[this.OptsResSelection].height, true);
                    else
                        UnityEngine.Screen.SetResolution((int)this.Opts.WRes[this.OptsWResSelection].x, (int)this.Opts.WRes[this.OptsWResSelection].y, false);
                    this.OptsFadeTime = UnityEngine.Time.time;
                    this.OptsResTime = UnityEngine.Time.time;
                }
                else
                {
                    // Same commit as SaveOnResDialog, without the resolution fields, which are
                    // equal to the saved values in this branch.
                    this.Opts.ShowDialog = this.OptsShowDialog;
                    UnityEngine.QualitySettings.antiAliasing = this.OptsAAints[this.OptsAA];
                    this.OptsOldVol = this.Opts.Vol;
                    this.OptsOldSFXvol = this.Opts.SFXvol;
                    this.Opts.PixLamps = this.OptsPixLamps;
                    UnityEngine.QualitySettings.pixelLightCount = this.Opts.PixLamps;
                    this.Opts.AA = this.OptsAA;
                    this.Opts.ParticleDetail = this.OptsPdetail;
                    this.ActivateMenu("TOC");
                    this.Opts.PlayerKeys = this.copyList(this.PlayerKeys);
                    this.Opts.MouseSensitivity = this.MouseSensitivity;
                    this.Opts.InvertMouse = this.InvertMouse;
                    this.gameObject.BroadcastMessage("SetInvert", this.Opts.InvertMouse, UnityEngine.SendMessageOptions.DontRequireReceiver);
                    this.gameObject.BroadcastMessage("SetSensitivity", this.Opts.MouseSensitivity, UnityEngine.SendMessageOptions.DontRequireReceiver);
                    this.Opts.WriteConfig("Config.ini");
                }
            }
        }
        else
        {
            if (this.OptsTab == 0)
            {
                UnityEngine.GUILayout.FlexibleSpace();
                UnityEngine.GUILayout.Label("Default", this.hud.HUDskin.button);
            }
            else
                if (this.OptsTab == 2)
            {
                UnityEngine.GUILayout.Label("Page 1", this.hud.HUDskin.button);
                UnityEngine.GUILayout.Label("Page 2", this.hud.HUDskin.button);
                UnityEngine.GUILayout.FlexibleSpace();
                UnityEngine.GUILayout.Label("Default", this.hud.HUDskin.button);
            }
            else
                UnityEngine.GUILayout.FlexibleSpace();
            UnityEngine.GUILayout.Label("Cancel", this.hud.HUDskin.button);
            UnityEngine.GUILayout.Label("Save", this.hud.HUDskin.button);
        }
        UnityEngine.GUILayout.EndHorizontal();
        UnityEngine.GUILayout.EndVertical();
        UnityEngine.GUILayout.EndArea();
        // For 2 s after a resolution switch, this runs on every pass. It asks LevelInfo on
        // hud.Equip to fade from OptsFadeTime and rebuilds every layout rect for the new screen
        // size.
        if (!(UnityEngine.Time.time - this.OptsFadeTime > 2f))
        {
            ((LevelInfo)this.hud.Equip.GetComponent(typeof(LevelInfo))).Fade(true, this.OptsFadeTime, 0, string.Empty);
            this.transform.BroadcastMessage("SetRects", UnityEngine.SendMessageOptions.DontRequireReceiver);
        }
    }
    
    /// <summary>
    /// Draws the inventory as five groups inside a centred 615x460 area: quiver, jars, satchel,
    /// crafting or discard, and action buttons. Panel heights grow with an open fraction while the
    /// GUI alpha fades. The create and discard buttons change the counts on hud.Equip.
    /// </summary>
    public virtual void Inventory()
    {
        // guiAlpha scales each group's height, so the panels unroll: 15% to full on open, full to
        // 5% on close. At half the animation it is 0.575, which makes the quiver group floor(206 *
        // 0.575) = 118 high.
        float guiAlpha = 1f;
        if (this.InvActive)
        {
            guiAlpha = UnityEngine.Mathf.SmoothStep(0.15f, 1, (UnityEngine.Time.time - this.InvStime) / this.AnimLength);
            float gAlpha = UnityEngine.Mathf.SmoothStep(0, 1, (UnityEngine.Time.time - this.InvStime) / this.AnimLength);
            UnityEngine.Color guiCol = UnityEngine.GUI.color;
            guiCol.a = gAlpha;
            UnityEngine.GUI.color = guiCol;
        }
        else
        {
            guiAlpha = UnityEngine.Mathf.SmoothStep(1, 0.05f, (UnityEngine.Time.time - this.InvEtime) / this.AnimLength);
            float gAlpha = UnityEngine.Mathf.SmoothStep(1, 0, (UnityEngine.Time.time - this.InvEtime) / this.AnimLength);
            UnityEngine.Color guiCol = UnityEngine.GUI.color;
            guiCol.a = gAlpha;
            UnityEngine.GUI.color = guiCol;
        }
        // The shared HUD button style is changed for this panel. Later it is set to 22 padding and
        // centre alignment before the action buttons, so other users of the skin see those values.
        this.hud.HUDskin.button.padding.left = 0;
        UnityEngine.Rect fullWin = new UnityEngine.Rect(UnityEngine.Screen.width / 2 - 307, UnityEngine.Screen.height / 2 - 230, 615, 460);
        UnityEngine.GUI.BeginGroup(new UnityEngine.Rect(fullWin.x, fullWin.y, 201, UnityEngine.Mathf.FloorToInt(206 * guiAlpha)), this.menuSkin.customStyles[3]);
        UnityEngine.GUI.Label(new UnityEngine.Rect(5, 5, 181, 32), "Quiver  " + (this.hud.Equip.Ammo[0] + this.hud.Equip.Ammo[1] + this.hud.Equip.Ammo[2]).ToString() + "/" + this.hud.Equip.ArrowMax.ToString(), this.hud.HUDskin.customStyles[3]);
        int tmpI = 0;
        // One row per Ammo entry. Only indices 0 to 2 get an icon and name, so Ammo is expected to
        // hold the three arrow types.
        foreach (int n in this.hud.Equip.Ammo)
        {
            this.hud.HUDskin.button.alignment = UnityEngine.TextAnchor.MiddleLeft;
            if (tmpI == 0)
            {
                UnityEngine.GUI.DrawTexture(new UnityEngine.Rect(5, 47 + 50 * tmpI, 48, 48), this.hud.Equip.AmmoImages48[0], UnityEngine.ScaleMode.StretchToFill, true, 1.0f);
                UnityEngine.GUI.Label(new UnityEngine.Rect(53, 47 + 50 * tmpI, 133, 48), "Stick", this.hud.HUDskin.button);
            }
            else
                if (tmpI == 1)
            {
                UnityEngine.GUI.DrawTexture(new UnityEngine.Rect(5, 47 + 50 * tmpI, 48, 48), this.hud.Equip.AmmoImages48[1], UnityEngine.ScaleMode.StretchToFill, true, 1.0f);
                UnityEngine.GUI.Label(new UnityEngine.Rect(53, 47 + 50 * tmpI + 10, 133, 48), "Wood", this.hud.HUDskin.button);
            }
            else
                if (tmpI == 2)
            {
                UnityEngine.GUI.DrawTexture(new UnityEngine.Rect(5, 47 + 50 * tmpI, 48, 48), this.hud.Equip.AmmoImages48[2], UnityEngine.ScaleMode.StretchToFill, true, 1.0f);
                UnityEngine.GUI.Label(new UnityEngine.Rect(53, 47 + 50 * tmpI + 10, 133, 48), "Metal", this.hud.HUDskin.button);
            }
            // The count label reuses the name label's rect with right alignment, so the name and
            // the number share one row.
            this.hud.HUDskin.button.alignment = UnityEngine.TextAnchor.MiddleRight;
            UnityEngine.GUI.Label(new UnityEngine.Rect(53, 47 + 50 * tmpI + 10, 133, 48), n.ToString(), this.hud.HUDskin.button);
            tmpI++;
        }
        UnityEngine.GUI.EndGroup();
        UnityEngine.GUI.BeginGroup(new UnityEngine.Rect(fullWin.x, fullWin.y + 210, 201, UnityEngine.Mathf.FloorToInt(250 * guiAlpha)), this.menuSkin.customStyles[3]);
        UnityEngine.GUI.Label(new UnityEngine.Rect(5, 5, 181, 32), "Jars", this.hud.HUDskin.customStyles[3]);
        // Scroll content is 220 high for the per-type summary rows, plus 50 for each individual
        // jar listed below them.
        this.InvJarScroll = UnityEngine.GUI.BeginScrollView(new UnityEngine.Rect(5, 42, 193, 203), this.InvJarScroll, new UnityEngine.Rect(0, 0, 181, 220 + this.hud.Equip.Jars.length * 50), false, false);
        int iCounter = 0;
        foreach (int n in this.hud.Equip.JarAmounts)
        {
            this.hud.HUDskin.button.alignment = UnityEngine.TextAnchor.MiddleLeft;
            UnityEngine.GUI.DrawTexture(new UnityEngine.Rect(0, 50 * iCounter, 48, 48), this.hud.Equip.JarImages48[iCounter], UnityEngine.ScaleMode.StretchToFill, true, 1.0f);
            // A jar type row opens jar discard only when its count is above zero, and it clears
            // any pending crafting and item discard.
            if (UnityEngine.GUI.Button(new UnityEngine.Rect(48, 50 * iCounter, 133, 48), this.hud.Equip.JarTypes[iCounter], this.hud.HUDskin.button) && n > 0)
            {
                this.InvDropJarActive = true;
                this.InvDropActive = false;
                this.InvKeyActive = false;
                this.InvDropItem = iCounter;
                this.InvDropAmount = 0;
                this.InvCreateScroll = UnityEngine.Vector2.zero;
                this.NewArrows = new int[3];
                this.NewJars = 0;
            }
            this.hud.HUDskin.button.alignment = UnityEngine.TextAnchor.MiddleRight;
            // Type 0 shows its count directly. The other types show n divided by JarMax for that
            // type, rounded up.
            if (iCounter == 0)
                UnityEngine.GUI.Label(new UnityEngine.Rect(48, 50 * iCounter, 133, 48), n.ToString(), this.hud.HUDskin.button);
            else
                UnityEngine.GUI.Label(new UnityEngine.Rect(48, 50 * iCounter, 133, 48), UnityEngine.Mathf.CeilToInt(n / this.hud.Equip.JarMax[iCounter]).ToString(), this.hud.HUDskin.button);
            iCounter++;
        }
        this.hud.HUDskin.button.alignment = UnityEngine.TextAnchor.MiddleLeft;
        int w = 0;
        // Each entry of Jars is an int pair: type, then fill. Type 0 is the state a newly crafted
        // or fully emptied jar gets, and it is drawn without a fill label.
        foreach (int[] cjar in this.hud.Equip.Jars)
        {
            if (cjar[0] == 0)
            {
                UnityEngine.GUI.DrawTexture(new UnityEngine.Rect(0, 220 + 50 * w, 48, 48), this.hud.Equip.JarImages48[cjar[0]], UnityEngine.ScaleMode.StretchToFill, true, 1.0f);
            }
            else
            {
                UnityEngine.GUI.DrawTexture(new UnityEngine.Rect(0, 220 + 50 * w, 48, 48), this.hud.Equip.JarImages48[cjar[0]], UnityEngine.ScaleMode.StretchToFill, true, 1.0f);
                UnityEngine.GUI.Label(new UnityEngine.Rect(48, 220 + 50 * w, 133, 48), cjar[1].ToString() + "/" + this.hud.Equip.JarMax[cjar[0]].ToString(), this.hud.HUDskin.button);
            }
            w++;
        }
        UnityEngine.GUI.EndScrollView();
        UnityEngine.GUI.EndGroup();
        UnityEngine.GUI.BeginGroup(new UnityEngine.Rect(fullWin.x + 207, fullWin.y, 201, UnityEngine.Mathf.FloorToInt(460 * guiAlpha)), this.menuSkin.customStyles[3]);
        UnityEngine.GUI.Label(new UnityEngine.Rect(5, 5, 181, 32), "Satchel  " + this.hud.Equip.CurrentLoad.ToString() + "/" + this.hud.Equip.Capacity.ToString(), this.hud.HUDskin.customStyles[3]);
        // Fixed 400-pixel content height. Rows past it can be drawn but cannot be scrolled into
        // view.
        this.InvScroll = UnityEngine.GUI.BeginScrollView(new UnityEngine.Rect(5, 48, 193, 407), this.InvScroll, new UnityEngine.Rect(0, 0, 181, 400), false, false);
        int tmpIndex = 0;
        int itemCount = 0;
        foreach (int n in this.hud.Equip.Items)
        {
            string name = this.hud.Equip.TypeNames[tmpIndex][0];
            // Items whose name is a jar type are left out of the satchel list. itemCount only
            // advances for rows that are drawn, so the list has no gaps, while tmpIndex keeps
            // following Items.
            if (this.hud.Equip.FindJarType(name) == -1)
            {
                UnityEngine.GUI.DrawTexture(new UnityEngine.Rect(0, 50 * itemCount, 48, 48), this.hud.Equip.ItemImages48[tmpIndex], UnityEngine.ScaleMode.StretchToFill, true, 1.0f);
                this.hud.HUDskin.button.alignment = UnityEngine.TextAnchor.MiddleLeft;
                // Item discard is blocked in tutorial sections 12 and 13 and for items with a zero
                // count.
                if (UnityEngine.GUI.Button(new UnityEngine.Rect(48, 50 * itemCount, 133, 48), name, this.hud.HUDskin.button) && n > 0 && this.hud.TutScript.TutorialSection != 12 && this.hud.TutScript.TutorialSection != 13)
                {
                    this.InvDropActive = true;
                    this.InvDropJarActive = false;
                    this.InvKeyActive = false;
                    this.InvDropItem = tmpIndex;
                    this.InvDropAmount = 0;
                    this.InvCreateScroll = UnityEngine.Vector2.zero;
                    this.NewArrows = new int[3];
                    this.NewJars = 0;
                }
                this.hud.HUDskin.button.alignment = UnityEngine.TextAnchor.MiddleRight;
                UnityEngine.GUI.Label(new UnityEngine.Rect(48, 50 * itemCount, 133, 48), n.ToString(), this.hud.HUDskin.button);
                itemCount++;
            }
            tmpIndex++;
        }
        UnityEngine.GUI.EndScrollView();
        UnityEngine.GUI.EndGroup();
        UnityEngine.GUI.BeginGroup(new UnityEngine.Rect(fullWin.x + 414, fullWin.y, 201, UnityEngine.Mathf.FloorToInt(323 * guiAlpha)), this.menuSkin.customStyles[4]);
        // Crafting view, shown when no discard or help view is open. Its sliders share one budget
        // of Items[0] between stick arrows, wooden arrows and five per jar, and a quiver limit of
        // maxArrows between the three arrow types.
        if (!this.InvDropActive && !this.InvDropJarActive && !this.InvKeyActive)
        {
            UnityEngine.GUI.BeginGroup(new UnityEngine.Rect(5, 5, 181, 313));
            // Free space left in the quiver. It caps each arrow slider, and the rebalancing below
            // keeps the three pending arrow counts within it.
            int maxArrows = this.hud.Equip.ArrowMax - (this.hud.Equip.Ammo[0] + this.hud.Equip.Ammo[1] + this.hud.Equip.Ammo[2]);
            UnityEngine.GUI.Label(new UnityEngine.Rect(0, 0, 181, 28), "Stick:  " + this.NewArrows[0].ToString(), this.hud.HUDskin.customStyles[5]);
            UnityEngine.GUI.DrawTexture(new UnityEngine.Rect(0, 28, 48, 48), this.hud.Equip.AmmoImages48[0], UnityEngine.ScaleMode.StretchToFill, true, 1.0f);
            // The stick slider is capped at the smaller of Items[0] and the free quiver space.
            // Clamp does this, and a negative free space gives a maximum of 0.
            float slider1 = UnityEngine.GUI.HorizontalSlider(new UnityEngine.Rect(48, 46, 124, 12), this.NewArrows[0], 0, UnityEngine.Mathf.Clamp(this.hud.Equip.Items[0], 0, maxArrows), this.hud.HUDskin.horizontalSlider, this.hud.HUDskin.horizontalSliderThumb);
            if (UnityEngine.Mathf.Floor(slider1) != this.NewArrows[0])
            {
                // Keeps the Items[0] budget. With Items[0] 20, wooden 8 and 2 jars, moving stick
                // to 6 gives 24. Wooden is not above 10, so jars become floor((20 - 8 - 6) / 5) =
                // 1, for a total of 19.
                if (UnityEngine.Mathf.Floor(slider1) + this.NewArrows[1] + this.NewJars * 5 > this.hud.Equip.Items[0])
                {
                    // Whichever side reserves more of Items[0] gives way: wooden arrows if they
                    // exceed the jars' 5 per jar, otherwise the jars.
                    if (this.NewArrows[1] > this.NewJars * 5)
                    {
                        this.NewArrows[1] = (int)(this.hud.Equip.Items[0] - this.NewJars * 5 - UnityEngine.Mathf.Floor(slider1));
                        if (this.NewArrows[1] < 0)
                        {
                            // A negative wooden count means jars must shrink too. The deficit
                            // rounds up to whole jars, so a deficit of 3 removes one jar and frees
                            // 5.
                            this.NewJars -= UnityEngine.Mathf.CeilToInt(UnityEngine.Mathf.Abs(this.NewArrows[1]) / 5f);
                            this.NewArrows[1] = 0;
                        }
                    }
                    else
                    {
                        float tmpJars = this.hud.Equip.Items[0] - this.NewArrows[1] - UnityEngine.Mathf.Floor(slider1);
                        if (tmpJars > 0)
                            this.NewJars = (int)UnityEngine.Mathf.Floor(tmpJars / 5f);
                        else
                        {
                            this.NewJars = 0;
                            // If stick alone uses all of Items[0], every jar is dropped and wooden
                            // takes what is left.
                            this.NewArrows[1] = (int)(this.hud.Equip.Items[0] - UnityEngine.Mathf.Floor(slider1));
                        }
                    }
                }
                // Then the quiver limit is kept. The larger of the other two arrow counts shrinks,
                // and any shortfall spills into the other. When the two are equal, wooden arrows
                // shrink first.
                if (UnityEngine.Mathf.Floor(slider1) + this.NewArrows[1] + this.NewArrows[2] > maxArrows)
                {
                    // With maxArrows 10, wooden 4 and metal 3, moving stick to 6 gives 13. Wooden
                    // is at least metal, so wooden becomes 10 - 3 - 6 = 1.
                    if (this.NewArrows[1] >= this.NewArrows[2])
                    {
                        this.NewArrows[1] = (int)(maxArrows - this.NewArrows[2] - UnityEngine.Mathf.Floor(slider1));
                        if (this.NewArrows[1] < 0)
                        {
                            this.NewArrows[2] = this.NewArrows[2] + this.NewArrows[1];
                            this.NewArrows[1] = 0;
                        }
                    }
                    else
                        if (this.NewArrows[2] > this.NewArrows[1])
                    {
                        this.NewArrows[2] = (int)(maxArrows - this.NewArrows[1] - UnityEngine.Mathf.Floor(slider1));
                        if (this.NewArrows[2] < 0)
                        {
                            this.NewArrows[1] = this.NewArrows[1] + this.NewArrows[2];
                            this.NewArrows[2] = 0;
                        }
                    }
                }
            }
            // Stored after rebalancing. The adjustments above assume the new stick value is
            // exactly this.
            this.NewArrows[0] = (int)UnityEngine.Mathf.Floor(slider1);
            UnityEngine.GUILayout.FlexibleSpace();
            int maxWoodArrows = 0;
            // Wooden arrows are limited by Items[0] and by the sum of Items[1] and Items[4],
            // because Create takes the second ingredient from Items[1] first and the rest from
            // Items[4].
            if (this.hud.Equip.Items[0] <= this.hud.Equip.Items[1] + this.hud.Equip.Items[4])
                maxWoodArrows = this.hud.Equip.Items[0];
            else
                maxWoodArrows = this.hud.Equip.Items[1] + this.hud.Equip.Items[4];
            UnityEngine.GUI.Label(new UnityEngine.Rect(0, 78, 181, 25), "Wood:  " + this.NewArrows[1].ToString(), this.hud.HUDskin.customStyles[5]);
            UnityEngine.GUI.DrawTexture(new UnityEngine.Rect(0, 109, 48, 48), this.hud.Equip.AmmoImages48[1], UnityEngine.ScaleMode.StretchToFill, true, 1.0f);
            float slider2 = UnityEngine.GUI.HorizontalSlider(new UnityEngine.Rect(48, 127, 124, 12), this.NewArrows[1], 0, UnityEngine.Mathf.Clamp(maxWoodArrows, 0, maxArrows), this.hud.HUDskin.horizontalSlider, this.hud.HUDskin.horizontalSliderThumb);
            // Mirror of the stick slider's handling, with the roles of stick and wooden swapped.
            // Stick or the jars give way for the Items[0] budget, then the larger of stick and
            // metal gives way for the quiver limit.
            if (UnityEngine.Mathf.Floor(slider2) != this.NewArrows[1])
            {
                if (UnityEngine.Mathf.Floor(slider2) + this.NewArrows[0] + this.NewJars * 5 > this.hud.Equip.Items[0])
                {
                    if (this.NewArrows[0] > this.NewJars * 5)
                    {
                        this.NewArrows[0] = (int)(this.hud.Equip.Items[0] - this.NewJars * 5 - UnityEngine.Mathf.Floor(slider2));
                        if (this.NewArrows[0] < 0)
                        {
                            this.NewJars -= UnityEngine.Mathf.CeilToInt(UnityEngine.Mathf.Abs(this.NewArrows[0]) / 5f);
                            this.NewArrows[0] = 0;
                        }
                    }
                    else
                    {
                        float tmpJars = this.hud.Equip.Items[0] - this.NewArrows[0] - UnityEngine.Mathf.Floor(slider2);
                        if (tmpJars > 0)
                            this.NewJars = (int)UnityEngine.Mathf.Floor(tmpJars / 5f);
                        else
                        {
                            this.NewJars = 0;
                            this.NewArrows[0] = (int)(this.hud.Equip.Items[0] - UnityEngine.Mathf.Floor(slider2));
                        }
                    }
                }
                if (UnityEngine.Mathf.Floor(slider2) + this.NewArrows[0] + this.NewArrows[2] > maxArrows)
                {
                    if (this.NewArrows[0] >= this.NewArrows[2])
                    {
                        this.NewArrows[0] = (int)(maxArrows - this.NewArrows[2] - UnityEngine.Mathf.Floor(slider2));
                        if (this.NewArrows[0] < 0)
                        {
                            this.NewArrows[2] = this.NewArrows[2] + this.NewArrows[0];
                            this.NewArrows[0] = 0;
                        }
                    }
                    else
                        if (this.NewArrows[2] > this.NewArrows[0])
                    {
                        this.NewArrows[2] = (int)(maxArrows - this.NewArrows[0] - UnityEngine.Mathf.Floor(slider2));
                        if (this.NewArrows[2] < 0)
                        {
                            this.NewArrows[0] = this.NewArrows[0] + this.NewArrows[2];
                            this.NewArrows[2] = 0;
                        }
                    }
                }
            }
            this.NewArrows[1] = (int)UnityEngine.Mathf.Floor(slider2);
            UnityEngine.GUILayout.FlexibleSpace();
            UnityEngine.GUI.Label(new UnityEngine.Rect(0, 159, 181, 25), "Metal:  " + this.NewArrows[2].ToString(), this.hud.HUDskin.customStyles[5]);
            UnityEngine.GUI.DrawTexture(new UnityEngine.Rect(0, 187, 48, 48), this.hud.Equip.AmmoImages48[2], UnityEngine.ScaleMode.StretchToFill, true, 1.0f);
            // Metal arrows need one of each of Items[2] and Items[3], so the limit is the smaller
            // count, capped again by the free quiver space.
            int maxMetalArrows = 0;
            if (this.hud.Equip.Items[2] <= this.hud.Equip.Items[3])
                maxMetalArrows = this.hud.Equip.Items[2];
            else
                maxMetalArrows = this.hud.Equip.Items[3];
            float slider3 = UnityEngine.GUI.HorizontalSlider(new UnityEngine.Rect(48, 205, 124, 12), this.NewArrows[2], 0, UnityEngine.Mathf.Clamp(maxMetalArrows, 0, maxArrows), this.hud.HUDskin.horizontalSlider, this.hud.HUDskin.horizontalSliderThumb);
            // Metal uses none of Items[0], so only the quiver limit is checked. Stick shrinks
            // first when stick and wooden are equal.
            if (UnityEngine.Mathf.Floor(slider3) != this.NewArrows[2] && UnityEngine.Mathf.Floor(slider3) + this.NewArrows[0] + this.NewArrows[1] > maxArrows)
                if (this.NewArrows[0] >= this.NewArrows[1])
                {
                    this.NewArrows[0] = (int)(maxArrows - this.NewArrows[1] - UnityEngine.Mathf.Floor(slider3));
                    if (this.NewArrows[0] < 0)
                    {
                        this.NewArrows[1] = this.NewArrows[1] + this.NewArrows[0];
                        this.NewArrows[0] = 0;
                    }
                }
                else
                    if (this.NewArrows[1] > this.NewArrows[0])
                {
                    this.NewArrows[1] = (int)(maxArrows - this.NewArrows[0] - UnityEngine.Mathf.Floor(slider3));
                    if (this.NewArrows[1] < 0)
                    {
                        this.NewArrows[0] = this.NewArrows[0] + this.NewArrows[1];
                        this.NewArrows[1] = 0;
                    }
                }
            this.NewArrows[2] = (int)UnityEngine.Mathf.Floor(slider3);
            // maxJars is the smallest of floor(Items[0] / 5), floor(Items[9] / 2) and
            // floor(Items[10] / 10). For example, 23, 5 and 35 give 4, 2 and 3, so 2. Arrows
            // already pending do not lower it; the jar slider's handler shrinks them instead.
            int maxJars = 0;
            if (UnityEngine.Mathf.Floor(this.hud.Equip.Items[0] / 5) > UnityEngine.Mathf.FloorToInt(this.hud.Equip.Items[9] / 2))
            {
                if (UnityEngine.Mathf.FloorToInt(this.hud.Equip.Items[9] / 2) <= UnityEngine.Mathf.FloorToInt(this.hud.Equip.Items[10] / 10))
                    maxJars = UnityEngine.Mathf.FloorToInt(this.hud.Equip.Items[9] / 2);
                else
                    maxJars = UnityEngine.Mathf.FloorToInt(this.hud.Equip.Items[10] / 10);
            }
            else
                if (UnityEngine.Mathf.FloorToInt(this.hud.Equip.Items[0] / 5) <= UnityEngine.Mathf.FloorToInt(this.hud.Equip.Items[10] / 10))
                maxJars = UnityEngine.Mathf.FloorToInt(this.hud.Equip.Items[0] / 5);
            else
                maxJars = UnityEngine.Mathf.FloorToInt(this.hud.Equip.Items[10] / 10);
            UnityEngine.GUI.Label(new UnityEngine.Rect(0, 237, 181, 25), "Jars:  " + this.NewJars.ToString(), this.hud.HUDskin.customStyles[5]);
            UnityEngine.GUI.DrawTexture(new UnityEngine.Rect(0, 265, 48, 48), this.hud.Equip.JarImages48[0], UnityEngine.ScaleMode.StretchToFill, true, 1.0f);
            float slider4 = UnityEngine.GUI.HorizontalSlider(new UnityEngine.Rect(48, 283, 124, 12), this.NewJars, 0, maxJars, this.hud.HUDskin.horizontalSlider, this.hud.HUDskin.horizontalSliderThumb);
            // If the new jar count overruns Items[0], stick shrinks when stick is strictly larger,
            // otherwise wooden does. With Items[0] 20, stick 8 and wood 6, two jars give 24, so
            // stick becomes 20 - 6 - 10 = 4.
            if (slider4 != this.NewJars && !(this.NewArrows[1] + this.NewArrows[0] + UnityEngine.Mathf.FloorToInt(slider4) * 5 <= this.hud.Equip.Items[0]))
                if (this.NewArrows[0] > this.NewArrows[1])
                {
                    this.NewArrows[0] = this.hud.Equip.Items[0] - this.NewArrows[1] - UnityEngine.Mathf.FloorToInt(slider4) * 5;
                    if (this.NewArrows[0] < 0)
                    {
                        this.NewArrows[1] = this.NewArrows[1] + this.NewArrows[0];
                        this.NewArrows[0] = 0;
                    }
                }
                else
                {
                    this.NewArrows[1] = this.hud.Equip.Items[0] - this.NewArrows[0] - UnityEngine.Mathf.FloorToInt(slider4) * 5;
                    if (this.NewArrows[1] < 0)
                    {
                        this.NewArrows[0] = this.NewArrows[0] + this.NewArrows[1];
                        this.NewArrows[1] = 0;
                    }
                }
            this.NewJars = (int)UnityEngine.Mathf.Floor(slider4);
            UnityEngine.GUI.EndGroup();
        }
        else
            if (this.InvDropActive && !this.InvKeyActive)
        {
            // Item discard view: shows the chosen satchel item and a slider from 0 to its current
            // count. The Discard button below applies the amount.
            UnityEngine.GUI.BeginGroup(new UnityEngine.Rect(5, 5, 181, 313));
            UnityEngine.GUI.Label(new UnityEngine.Rect(0, 0, 181, 25), "Discard", this.hud.HUDskin.customStyles[5]);
            string name = this.hud.Equip.TypeNames[(int)this.InvDropItem][0];
            UnityEngine.GUI.Label(new UnityEngine.Rect(0, 106, 181, 25), name, this.hud.HUDskin.customStyles[5]);
            UnityEngine.GUI.Label(new UnityEngine.Rect(0, 132, 181, 25), this.InvDropAmount.ToString(), this.hud.HUDskin.customStyles[5]);
            UnityEngine.GUI.DrawTexture(new UnityEngine.Rect(0, 157, 48, 48), this.hud.Equip.ItemImages48[(int)this.InvDropItem], UnityEngine.ScaleMode.StretchToFill, true, 1.0f);
            this.InvDropAmount = (int)UnityEngine.GUI.HorizontalSlider(new UnityEngine.Rect(48, 175, 124, 12), this.InvDropAmount, 0, this.hud.Equip.Items[(int)this.InvDropItem], this.hud.HUDskin.horizontalSlider, this.hud.HUDskin.horizontalSliderThumb);
            UnityEngine.GUI.EndGroup();
        }
        else
            if (this.InvDropJarActive && !this.InvKeyActive)
        {
            UnityEngine.GUI.BeginGroup(new UnityEngine.Rect(5, 5, 181, 313));
            UnityEngine.GUI.Label(new UnityEngine.Rect(0, 0, 181, 25), "Discard", this.hud.HUDskin.customStyles[5]);
            // Entry 0 of the jar types is labelled "Jars". The other types use their name from
            // JarTypes. The slider is capped at the type's entry in JarAmounts.
            if (this.InvDropItem == 0)
                UnityEngine.GUI.Label(new UnityEngine.Rect(0, 106, 181, 25), "Jars", this.hud.HUDskin.customStyles[5]);
            else
                UnityEngine.GUI.Label(new UnityEngine.Rect(0, 106, 181, 25), this.hud.Equip.JarTypes[(int)this.InvDropItem], this.hud.HUDskin.customStyles[5]);
            UnityEngine.GUI.Label(new UnityEngine.Rect(0, 132, 181, 25), this.InvDropAmount.ToString(), this.hud.HUDskin.customStyles[5]);
            UnityEngine.GUI.DrawTexture(new UnityEngine.Rect(0, 157, 48, 48), this.hud.Equip.JarImages48[(int)this.InvDropItem], UnityEngine.ScaleMode.StretchToFill, true, 1.0f);
            this.InvDropAmount = (int)UnityEngine.GUI.HorizontalSlider(new UnityEngine.Rect(48, 175, 124, 12), this.InvDropAmount, 0, this.hud.Equip.JarAmounts[(int)this.InvDropItem], this.hud.HUDskin.horizontalSlider, this.hud.HUDskin.horizontalSliderThumb);
            UnityEngine.GUI.EndGroup();
        }
        else
            if (this.InvKeyActive)
        {
            // Help view: a scrolling page with a fixed recipe text and nothing else.
            this.InvCreateScroll = UnityEngine.GUI.BeginScrollView(new UnityEngine.Rect(5, 5, 193, 313), this.InvCreateScroll, new UnityEngine.Rect(0, 0, 181, 850), false, false);
            UnityEngine.GUI.Label(new UnityEngine.Rect(0, 0, 181, 32), "Requirements", this.hud.HUDskin.customStyles[3]);
            string reqStr = "1 wood = 1 stick arrow\n\n" + "1 wood + (1 rock or 1 bone) = 1 wooden arrow\n\n" + "1 metal + 1 leather = 1 metal arrow\n\n" + "10 sand + 2 flint + 5 wood = 1 jar\n\n" + "Jars use two satchel spaces and hold up to 5 poison, 3 oil or 8 antidote.\n";
            UnityEngine.GUI.Label(new UnityEngine.Rect(0, 38, 181, 812), reqStr, this.hud.HUDskin.customStyles[5]);
            UnityEngine.GUI.EndScrollView();
        }
        UnityEngine.GUI.EndGroup();
        this.hud.HUDskin.button.padding.left = 22;
        this.hud.HUDskin.button.alignment = UnityEngine.TextAnchor.MiddleCenter;
        UnityEngine.GUI.BeginGroup(new UnityEngine.Rect(fullWin.x + 414, fullWin.y + 328, 201, UnityEngine.Mathf.FloorToInt(132 * guiAlpha)), this.menuSkin.customStyles[4]);
        UnityEngine.GUILayout.BeginArea(new UnityEngine.Rect(5, 5, 181, 122));
        UnityEngine.GUILayout.BeginVertical();
        UnityEngine.GUILayout.FlexibleSpace();
        // Action buttons match the view. Crafting shows Menu, Create and Help, which turn into
        // labels in tutorial sections 12 and 13. The discard views show Discard and Cancel, and
        // help shows Back.
        if (!this.InvDropActive && !this.InvDropJarActive && !this.InvKeyActive)
        {
            if (this.hud.TutScript.TutorialSection != 12 && this.hud.TutScript.TutorialSection != 13)
            {
                if (UnityEngine.GUILayout.Button("Menu", this.hud.HUDskin.customStyles[5]))
                {
                    this.NewArrows = new int[3];
                    this.NewJars = 0;
                    this.ActivateMenu("TOC");
                }
                UnityEngine.GUILayout.Space(5);
                if (UnityEngine.GUILayout.Button("Create", this.hud.HUDskin.customStyles[5]))
                {
                    // The quiver gets a new array holding the old counts plus the pending arrows.
                    this.hud.Equip.Ammo = new int[] {
                        this.NewArrows[0] + this.hud.Equip.Ammo[0],
                        this.NewArrows[1] + this.hud.Equip.Ammo[1],
                        this.NewArrows[2] + this.hud.Equip.Ammo[2]};
                    // Stick and wooden arrows each use one of Items[0].
                    this.hud.Equip.Items[0] = this.hud.Equip.Items[0] - (this.NewArrows[0] + this.NewArrows[1]);
                    // Wooden arrows take their second ingredient from Items[1] first and the
                    // shortfall from Items[4]. With 7 wooden and Items[1] 4, Items[1] drops to 0
                    // and Items[4] loses 3.
                    int altWood = this.NewArrows[1] - this.hud.Equip.Items[1];
                    this.hud.Equip.Items[1] = this.hud.Equip.Items[1] - UnityEngine.Mathf.Clamp(this.NewArrows[1], 0, this.hud.Equip.Items[1]);
                    if (altWood > 0)
                        this.hud.Equip.Items[4] = this.hud.Equip.Items[4] - altWood;
                    // Each metal arrow uses one of Items[2] and one of Items[3].
                    this.hud.Equip.Items[2] = this.hud.Equip.Items[2] - this.NewArrows[2];
                    this.hud.Equip.Items[3] = this.hud.Equip.Items[3] - this.NewArrows[2];
                    this.NewArrows = new int[3];
                    // Each jar uses 5 of Items[0], 2 of Items[9] and 10 of Items[10]. Reaching
                    // zero Items[9] also turns FireEnabled off.
                    this.hud.Equip.Items[0] = this.hud.Equip.Items[0] - this.NewJars * 5;
                    this.hud.Equip.Items[9] = this.hud.Equip.Items[9] - this.NewJars * 2;
                    if (this.hud.Equip.Items[9] == 0 && this.hud.Equip.FireEnabled)
                        this.hud.Equip.FireEnabled = false;
                    this.hud.Equip.Items[10] = this.hud.Equip.Items[10] - this.NewJars * 10;
                    // Adds one empty type-0 jar per pending jar. Counting NewJars down also resets
                    // it to zero.
                    for (; this.NewJars > 0; this.NewJars--)
                        this.hud.Equip.Jars.Add(new int[] {
                            0,
                            0});
                    // Jar totals and the satchel load are recomputed only after Items and Jars
                    // have both been updated.
                    this.hud.Equip.JarAmounts = this.hud.Equip.JarCalc();
                    this.hud.Equip.CurrentLoad = this.hud.Equip.LoadCalc();
                }
                UnityEngine.GUILayout.Space(5);
                if (UnityEngine.GUILayout.Button("Help", this.hud.HUDskin.customStyles[5]))
                {
                    this.InvKeyActive = true;
                    this.InvDropActive = false;
                    this.InvDropJarActive = false;
                    this.InvCreateScroll = UnityEngine.Vector2.zero;
                    this.NewArrows = new int[3];
                    this.NewJars = 0;
                }
            }
            else
            {
                UnityEngine.GUILayout.Label("Menu", this.hud.HUDskin.customStyles[5]);
                UnityEngine.GUILayout.Space(5);
                UnityEngine.GUILayout.Label("Create", this.hud.HUDskin.customStyles[5]);
                UnityEngine.GUILayout.Space(5);
                UnityEngine.GUILayout.Label("Help", this.hud.HUDskin.customStyles[5]);
            }
        }
        else
            if (this.InvDropActive && !this.InvKeyActive)
        {
            if (UnityEngine.GUILayout.Button("Discard", this.hud.HUDskin.customStyles[5]))
            {
                // Removes the chosen amount from the item, closes the view and recomputes the
                // satchel load. If Items[9] is now zero, FireEnabled is cleared.
                this.hud.Equip.Items[(int)this.InvDropItem] = this.hud.Equip.Items[(int)this.InvDropItem] - this.InvDropAmount;
                this.InvDropActive = false;
                this.InvDropItem = 0;
                this.InvDropAmount = 0;
                if (this.hud.Equip.Items[9] == 0)
                    this.hud.Equip.FireEnabled = false;
                this.hud.Equip.CurrentLoad = this.hud.Equip.LoadCalc();
            }
            UnityEngine.GUILayout.Space(5);
            if (UnityEngine.GUILayout.Button("Cancel", this.hud.HUDskin.customStyles[5]))
            {
                this.InvDropActive = false;
                this.InvDropItem = 0;
                this.InvDropAmount = 0;
            }
        }
        else
            if (this.InvDropJarActive && !this.InvKeyActive)
        {
            // Jar type 0 is discarded by deleting jar entries. The other types are discarded by
            // draining their contents.
            if (this.InvDropItem == 0)
            {
                if (UnityEngine.GUILayout.Button("Discard", this.hud.HUDskin.customStyles[5]))
                {
                    this.hud.Equip.JarAmounts[0] = this.hud.Equip.JarAmounts[0] - this.InvDropAmount;
                    int dcounter = 0;
                    // Walks Jars removing type-0 entries until the amount is used up. dcounter
                    // only advances past entries that are kept, because RemoveAt shifts the next
                    // entry into the same slot.
                    for (; this.InvDropAmount > 0; )
                    {
                        int[] djar = (int[])this.hud.Equip.Jars[dcounter];
                        if (djar[0] == 0)
                        {
                            this.hud.Equip.Jars.RemoveAt(dcounter);
                            this.InvDropAmount--;
                        }
                        else
                            dcounter++;
                    }
                    this.InvDropJarActive = false;
                    this.InvDropItem = 0;
                    // Recomputes the totals from the jar list, replacing the manual subtraction
                    // made above.
                    this.hud.Equip.JarAmounts = this.hud.Equip.JarCalc();
                    this.hud.Equip.CurrentLoad = this.hud.Equip.LoadCalc();
                    this.InvDropAmount = 0;
                }
                UnityEngine.GUILayout.Space(5);
                if (UnityEngine.GUILayout.Button("Cancel", this.hud.HUDskin.customStyles[5]))
                {
                    this.InvDropJarActive = false;
                    this.InvDropItem = 0;
                    this.InvDropAmount = 0;
                }
            }
            else
            {
                if (UnityEngine.GUILayout.Button("Discard", this.hud.HUDskin.customStyles[5]))
                {
                    this.hud.Equip.JarAmounts[(int)this.InvDropItem] = this.hud.Equip.JarAmounts[(int)this.InvDropItem] - this.InvDropAmount;
                    // Drains the jar that returnLowestJarAmount picks for this type, repeatedly. A
                    // jar that holds no more than what is left is emptied back to type 0 and stays
                    // in the list, otherwise it is only reduced. Taking 6 from jars holding 3 then
                    // 5 empties the first and leaves the second at 2.
                    for (; this.InvDropAmount > 0; )
                    {
                        int lastJar = this.hud.Equip.returnLowestJarAmount((int)this.InvDropItem);
                        int[] tjar = (int[])this.hud.Equip.Jars[lastJar];
                        if (tjar[1] <= this.InvDropAmount)
                        {
                            this.InvDropAmount -= tjar[1];
                            tjar[1] = 0;
                            tjar[0] = 0;
                            this.hud.Equip.Jars[lastJar] = tjar;
                        }
                        else
                        {
                            tjar[1] = tjar[1] - this.InvDropAmount;
                            this.InvDropAmount = 0;
                            this.hud.Equip.Jars[lastJar] = tjar;
                        }
                    }
                    // After recounting, an empty type 1 turns PoisonEnabled off and an empty type
                    // 2 turns FireEnabled off.
                    this.hud.Equip.JarAmounts = this.hud.Equip.JarCalc();
                    if (this.hud.Equip.JarAmounts[1] == 0)
                        this.hud.Equip.PoisonEnabled = false;
                    if (this.hud.Equip.JarAmounts[2] == 0)
                        this.hud.Equip.FireEnabled = false;
                    this.InvDropJarActive = false;
                    this.InvDropItem = 0;
                    this.InvDropAmount = 0;
                    this.hud.Equip.CurrentLoad = this.hud.Equip.LoadCalc();
                }
                UnityEngine.GUILayout.Space(5);
                if (UnityEngine.GUILayout.Button("Cancel", this.hud.HUDskin.customStyles[5]))
                {
                    this.InvDropJarActive = false;
                    this.InvDropItem = 0;
                    this.InvDropAmount = 0;
                }
            }
        }
        else
            if (this.InvKeyActive)
        {
            // Leaves help for the crafting view and resets the help scroll.
            if (UnityEngine.GUILayout.Button("Back", this.hud.HUDskin.customStyles[5]))
            {
                this.InvKeyActive = false;
                this.InvCreateScroll = UnityEngine.Vector2.zero;
            }
        }
        UnityEngine.GUILayout.FlexibleSpace();
        UnityEngine.GUILayout.EndVertical();
        UnityEngine.GUILayout.EndArea();
        UnityEngine.GUI.EndGroup();
        // Sets GUI alpha back to 1, so GUI drawn after the inventory is not left faded by the
        // animation.
        UnityEngine.Color guiCl = UnityEngine.GUI.color;
        guiCl.a = 1f;
        UnityEngine.GUI.color = guiCl;
    }
    
}
