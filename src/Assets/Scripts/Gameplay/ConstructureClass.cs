/*
 * Holds serializable GUI and task data. BtnTexSet loads a button's normal, hover and active
 * textures plus icon and other arrays from a ResourcesManager path. GuiColorStyle maps a ColorType
 * to a fixed color, loads matching button textures from GUI/Basic/ and builds solid background
 * textures. TaskSet turns a digit string or integer arguments into per-task enable flags and can
 * pick a random arrival or departure status.
 */
namespace Airport2015.Gameplay {
using UnityEngine;


[System.Serializable]
public class BtnTexSet {
    public string _Name;
    public Texture2D _normal;
    public Texture2D _hover;
    public Texture2D _active;
    public Texture2D[] _icons;
    public Texture2D[] _others;

    public BtnTexSet (){ }

    /// <summary>
    /// Each texture path is the type's base path with a fixed suffix appended, and _Name is the
    /// enum member's name.
    /// </summary>
    public BtnTexSet (ButtonType type) {
        this._Name = type.ToString();
        string path = ResourcesManager.GetPath(type);
        _normal = ResourcesManager.LoadTexture2D(path + "normal");
        _hover = ResourcesManager.LoadTexture2D(path + "hover");
        _active = ResourcesManager.LoadTexture2D(path + "active");
        _icons = ResourcesManager.LoadAllTexture2D(path + "icon");
        _others = ResourcesManager.LoadAllTexture2D(path + "others");
    }

    public Texture2D Normal { get { return _normal; } }
    /// <summary>
    /// A null or destroyed hover texture converts to false, so Normal is returned in its place;
    /// Active uses the same fallback.
    /// </summary>
    public Texture2D Hover { get { return !!_hover ? _hover : _normal; } }
    public Texture2D Active { get { return !!_active ? _active : _normal; } }
    /// <summary>
    /// True only for 0 to length-1, so with length 3, an idx of 3 or -1 gives false.
    /// </summary>
    public bool SafeArray (int idx, int length) { return idx >= 0 && idx < length; }
    public Texture2D GetIcon (int idx) { return GetTexture(_icons, idx); }
    public Texture2D GetOther (int idx) { return GetTexture(_others, idx); }
    /// <summary>
    /// An out-of-range index returns null instead of throwing, so callers must handle a missing
    /// texture.
    /// </summary>
    public Texture2D GetTexture (Texture2D[] arr, int idx) {
        return SafeArray(idx, arr.Length) ? arr[idx] : null;
    }
}

[System.Serializable]
public class GuiColorStyle {
    public string name;
    public ColorType m_ColorType;
    public Color m_Color;
    public Texture2D m_Background;
    public Texture2D m_Background80;
    public Texture2D m_ButtonNormal;
    public Texture2D m_ButtonActive;
    public Texture2D m_LongButtonNormal;
    public Texture2D m_LongButtonActive;

    /// <summary>
    /// GetColor must run before CreateTexture, because both backgrounds are built from m_Color.
    /// </summary>
    public GuiColorStyle (ColorType type) {
        name = type.ToString();
        m_ColorType = type;
        m_Color = GetColor();
        m_ButtonNormal = LoadTexture(NameBtnNormal);
        m_ButtonActive = LoadTexture(NameBtnActive);
        m_LongButtonNormal = LoadTexture(NameBtnLongNormal);
        m_LongButtonActive = LoadTexture(NameBtnLongActive);
        m_Background = CreateTexture(m_Color, 1f);
        m_Background80 = CreateTexture(m_Color, .8f);
    }
    /// <summary>
    /// Concatenation uses the enum name, so ColorType.RED gives "btn_RED_n", and the long variants
    /// insert 2, as in "btn_RED2_h".
    /// </summary>
    string  NameBtnNormal { get { return "btn_" + m_ColorType + "_n";  } }

    string  NameBtnActive { get { return "btn_" + m_ColorType + "_h";  } }

    string  NameBtnLongNormal { get { return "btn_" + m_ColorType + "2_n";  } }

    string  NameBtnLongActive { get { return "btn_" + m_ColorType + "2_h";  } }

    string  GuiPath {  get { return "GUI/Basic/"; } }
    /// <summary>
    /// A 2x2 texture has four pixels, matching the four-element array; Apply pushes the pixels to
    /// the texture before use, and m_Background80 uses alpha 0.8.
    /// </summary>
    Texture2D  CreateTexture (Color c, float a = 1) {
        c.a = a;
        Texture2D result = new Texture2D(2, 2);
        Color[] trans = new[] {c, c, c, c};
        result.SetPixels(trans);
        result.Apply();
        return result;
    }

    Texture2D  LoadTexture (string name) {
        return (Texture2D)Resources.Load(GuiPath + name);
    }

    Color  GetColor () {
        switch (m_ColorType) {
        case ColorType.DARK:
            return Dark;
        case ColorType.GRAY:
            return Gray;
        case ColorType.PURPLE:
            return Purple;
        case ColorType.RED:
            return Red;
        default:
            return Color.white;
    }
    }

    /// <summary>
    /// Inputs are on a 0 to 255 scale, clamped and then divided by 255. Red's 228 becomes about
    /// 0.894, and 300 clamps to 1.
    /// </summary>
    public static Color GetColor (float r, float g, float b, float a = 255) {
        r = Mathf.Clamp(r, 0, 255);
        g = Mathf.Clamp(g, 0, 255);
        b = Mathf.Clamp(b, 0, 255);
        a = Mathf.Clamp(a, 0, 255);
        Vector4 result = new Vector4(r / 255f, g / 255f, b / 255f, a / 255f);
        return new Color(result.x, result.y, result.z, result.w);
    }

    public static Color  Red { get { return GetColor(228, 34, 34, 255); } }
    public static Color  Purple { get { return GetColor(128, 23, 56, 255); } }
    public static Color  Dark { get { return GetColor(27f, 40f, 48f, 255); } }
    public static Color  Gray { get { return GetColor(71, 84, 92, 255); } }
}

[System.Serializable]
public class TaskSet {
    public AirplaneStatus m_AirplaneStatus;
    public TargetType m_Target;
    public int[] m_TaskEnable;

    /// <summary>
    /// param needs at least ten digit characters, or int.Parse or the index throws. For example,
    /// "1100000000" gives [1,1,0,0,0,0,0,0,0,0]. A non-airport target with NONE status gets a
    /// random status.
    /// </summary>
    public TaskSet (TargetType target, string param, AirplaneStatus status = AirplaneStatus.NONE) {
        m_Target = target;
        int[] taskEnable = new int[10];
        for (int i = 0; i < taskEnable.Length; i++) {
            taskEnable[i] = int.Parse(param[i].ToString());
        }
        m_TaskEnable = taskEnable;
        m_AirplaneStatus = status;
        if (m_Target != TargetType.AIRPORT && status == AirplaneStatus.NONE) {
            RandomStatus();
        }
    }
    /// <summary>
    /// Builds nine flags in the listed order and leaves m_AirplaneStatus at its default.
    /// </summary>
    public TaskSet (TargetType target, int follow, int boarding, int cargo, int elect, int cater, int snow, int pb, int repair, int oil) {
        m_Target = target;
        int[] e = new[] { follow, boarding, cargo, elect, cater, snow, pb, repair, oil };
        m_TaskEnable = e;
    }
    void RandomStatus () {
        // Random.Range with integers excludes 100, so r is 0 to 99, an even 50/50 split.
        int r = Random.Range(0, 100);
        if (r < 50) m_AirplaneStatus = AirplaneStatus.ARRIVAL;
        if (r >= 50) m_AirplaneStatus = AirplaneStatus.DEPARTURE;
    }
    /// <summary>
    /// The enum value indexes m_TaskEnable directly. Any value of 1 or more enables the task, and
    /// an index past the array length throws.
    /// </summary>
    public bool TaskEnable (Gameplay.Mission.Task.Type type) {
        return m_TaskEnable[(int)type] >= 1 ? true : false;
    }
}

}
