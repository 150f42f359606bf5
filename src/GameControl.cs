/*
 * Drives one paint-by-number session and persists its state to files. Creat loads an image's
 * TextureData from a Resources asset, parses its colour table and per-cell answers, restores any
 * saved PaintData, builds the render textures, and queues one ColorUnitCreater per cell.
 * FixedUpdate then spawns those cells in batches and redraws the texture while the camera is
 * zoomed out. Each cell's click handler calls back into PaintColor, AddColorNum and PlusColorNum,
 * which keep paintedData, the paint history and the per-colour remaining counts in step. SaveLoad
 * reads and writes the binary files, and a binder limits which types LoadData and GetTextureData
 * may rebuild.
 */
using System.Text;
using System.Linq;
using UnityEngine;

using System.Collections.Generic;

using System.Runtime.Serialization;

using System;

using System.IO;

using System.Runtime.Serialization.Formatters.Binary;

using DG.Tweening;


/// <summary>
/// Runtime saveload. use the SaveLoad Class as you like
/// </summary>
[Serializable()]
public class PaintData : ISerializable
{
    /// <summary>
    /// Cell values joined by ';' in row-major order (row outer, column inner), as written by
    /// SavePaintData; -2 marks an unpainted cell.
    /// </summary>
    public string correctDataChar;
    /// <summary>
    /// Sequence of "i,j,index" entries joined by ';', built by AddPaintHistory and passed to
    /// GamePanel.StartAni for replay.
    /// </summary>
    public string painthistory;
    public PaintData()
    {
    }

    /// <summary>
    /// Deserialization constructor; the key strings must match the ones GetObjectData writes, or
    /// GetString throws on load.
    /// </summary>
    public PaintData(SerializationInfo info, StreamingContext context)
    {
        correctDataChar = info.GetString("correctDataChar");
        painthistory = info.GetString("painthistory");
    }

    void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
    {
        info.AddValue("correctDataChar", correctDataChar);
        info.AddValue("painthistory", painthistory);
    }
}

/// <summary>
/// Runtime saveload. use the SaveLoad Class as you like
/// </summary>
[Serializable()]
public class TextureData : ISerializable
{
    /// <summary>
    /// Grid size in cells; correctDataChar must hold width*height ';'-separated entries, since
    /// Creat indexes it as row*width+column.
    /// </summary>
    public int width;
    public int height;
    public string correctDataChar;
    /// <summary>
    /// JSON array of "index:color" strings; Creat splits each entry on ':' to fill colorlist.
    /// </summary>
    public string usedColorsC2S;

    public TextureData()
    {
    }

    public TextureData(SerializationInfo info, StreamingContext context)
    {
        width = info.GetInt32("width");
        height = info.GetInt32("height");
        correctDataChar = info.GetString("correctDataChar");
        usedColorsC2S = info.GetString("usedColorsC2S");
    }

    void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
    {
        info.AddValue("width", width);
        info.AddValue("height", height);
        info.AddValue("correctDataChar", correctDataChar);
        info.AddValue("usedColorsC2S", usedColorsC2S);
    }
}

/// <summary>
/// Runtime saveload. use the SaveLoad Class as you like
/// </summary>
[Serializable()]
public class CSData : ISerializable
{
    public string ownedImage;
    public string correctImage;
    public string unlockImage;
    public string markTime;
    public string NeedCommitunlockImage;
    public string NeedWatchAdunlockImage;

    public CSData()
    {
    }

    public CSData(SerializationInfo info, StreamingContext context)
    {
        ownedImage = info.GetString("ownedImage");
        correctImage = info.GetString("correctImage");
        unlockImage = info.GetString("unlockImage");
        markTime = info.GetString("markTime");
        // The two Need fields are written by GetObjectData but not read back here, so after
        // loading they always start empty.
        NeedWatchAdunlockImage = string.Empty;
        NeedCommitunlockImage = string.Empty;
    }

    /// <summary>
    /// Writes to the default "CSData.dat" file, because no filename is passed.
    /// </summary>
    public void Save()
    {
        SaveLoad.SaveData(this, typeof(CSData));
    }

    void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
    {
        info.AddValue("ownedImage", ownedImage);
        info.AddValue("correctImage", correctImage);
        info.AddValue("unlockImage", unlockImage);
        info.AddValue("markTime", markTime);
        info.AddValue("NeedWatchAdunlockImage", NeedWatchAdunlockImage);
        info.AddValue("NeedCommitunlockImage", NeedCommitunlockImage);
    }
}

/// <summary>
/// Only lets the known save data types be deserialized.
/// </summary>
internal sealed class SaveDataBinder : SerializationBinder
{
    /// <summary>
    /// Resolves the stored type name against the three save types only, ignoring assemblyName; any
    /// other name throws, which aborts the whole Deserialize call.
    /// </summary>
    public override Type BindToType(string assemblyName, string typeName)
    {
        if (typeName == typeof(PaintData).FullName)
            return typeof(PaintData);
        if (typeName == typeof(TextureData).FullName)
            return typeof(TextureData);
        if (typeName == typeof(CSData).FullName)
            return typeof(CSData);
        throw new SerializationException("Unexpected type in save data: " + typeName);
    }
}

public class SaveLoad
{
    //Serialize the game data to a saved data file with info from the saveData variable

    //This uses the .net BinaryFormatter to serialize the saveData class
    //to the given file.

    //Use an XML Serializer? (Not binary)
    static bool useXML = false;
    /// <summary>
    /// Shared by LoadData, SaveData and DeleteData: each load or save overwrites it, so DeleteData
    /// removes whichever file was used last.
    /// </summary>
    static string filename = "CSData.dat";
    public SaveLoad()
    {
    }

    /// <summary>
    /// Builds the folder prefix that callers join directly to a file name, so every non-empty
    /// result ends in a separator. Platforms other than Android, iOS and the editor get an empty
    /// prefix, which makes the file path relative.
    /// </summary>
    public static string GetDocumentPath()
    {
        string postfix = string.Empty;
        if (Application.platform == RuntimePlatform.Android)
        {
            // On Android the persistent path is rewritten with two plain string replacements:
            // ".apk" becomes "/Documents/" and every "app" is removed.
            return Application.persistentDataPath.Replace(".apk", "/Documents/").Replace("app", string.Empty);
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            //沙箱路径
            postfix = Application.persistentDataPath.Substring(0, Application.persistentDataPath.Length - 5);
            // Example: "/a/b/cdefgh" loses its last 5 characters to give "/a/b/c", is cut at the
            // last '/' to give "/a/b", and becomes "/a/b/Documents/".
            return postfix.Substring(0, postfix.LastIndexOf('/')) + "/Documents/";
        }
        else if (Application.isEditor)
        {
            postfix = AssetDefine.AssetDataLoadPrefix;
        }
        return postfix;
    }

    /// <summary>
    /// Returns the deserialized object, or null when the file is missing, empty, unreadable or
    /// holds a type the binder rejects; every failure is logged or ignored rather than thrown.
    /// iFileType is not used, so the caller must cast the result.
    /// </summary>
    public static object LoadData(Type iFileType, string _filename = "CSData.dat")
    {
        filename = _filename;
        string saveFile = GetDocumentPath() + filename;
        Stream stream = Stream.Null;
        // A missing file is created empty and the stream stays Stream.Null, so the Deserialize
        // below fails and null comes back; the next save writes real data into that file.
        if (!File.Exists(saveFile))
        {
            File.Create(saveFile).Close();
        }
        else
        {
            try
            {
                // If the open fails, the stream stays Stream.Null and the load ends in the same
                // null result.
                stream = File.Open(saveFile, FileMode.Open, FileAccess.Read);
            }
            catch (Exception) { }
        }

        BinaryFormatter bFormatter = new BinaryFormatter();
        // The binder must be set before Deserialize so that only PaintData, TextureData or CSData
        // can be instantiated.
        bFormatter.Binder = new SaveDataBinder();
        object obj = null;
        try
        {
            obj = bFormatter.Deserialize(stream);
        }
        catch (Exception e)
        {
            LogSystem.Log("GH:Failed to deserialize. Reason: " + e.Message);
        }
        finally
        {
            stream.Close();
        }
        stream.Close();
        return obj;
    }

    /// <summary>
    /// FileMode.Create truncates any existing file before writing. A SerializationException is
    /// swallowed, while any other exception propagates after the finally block closes the file.
    /// </summary>
    public static void SaveData(object obj, Type iFileType, string _filename = "CSData.dat")
    {
        filename = _filename;
        string saveFile = GetDocumentPath() + filename;
        FileStream file = new FileStream(saveFile, FileMode.Create);
        //Binary Serializer
        BinaryFormatter bFormatter = new BinaryFormatter();
        try
        {
            bFormatter.Serialize(file, obj);
        }
        catch (SerializationException)
        {
        }
        finally
        {
            file.Close();
        }
        file.Close();
    }

    /// <summary>
    /// Deletes the file named by the last LoadData or SaveData call, not a fixed name.
    /// </summary>
    public static void DeleteData()
    {
        String file = GetDocumentPath() + filename;
        if (File.Exists(file))
            File.Delete(file);
    }
}

public class GameControl : MonoBehaviour
{
    /// <summary>
    /// Set by Start or by the Instance setter; the getter falls back to the GameControl on the
    /// "GameRoot" object.
    /// </summary>
    private static GameControl instance;

    public int selecteChanged;
    public int selectedIndex;//当前选中颜色序号
    public Color selectedColor;//当前选中颜色
    public Material test;
    public Font numfont;
    public GameObject img;
    public GameObject imgRoot;
    public TextureData data;
    /// <summary>
    /// Maps colour index to colour, rebuilt from usedColorsC2S on each Creat; -1 is never a key, so
    /// code reading it must first rule out -1 and -2 cells.
    /// </summary>
    public Dictionary<int, Color> colorlist;

    public Dictionary<int, Color> usedColor = new Dictionary<int, Color>();
    public int selectedColorIndex = -999;//当前选中颜色

    /// <summary>
    /// Per colour index, the number of cells whose answer is that index and that are not yet
    /// painted correctly; a value of 0 means that colour is finished.
    /// </summary>
    public Dictionary<int, int> correctColorCount;//用来记录当前填了多少个某一颜色

    public Camera camera;
    public SpriteRenderer GrayBG;
    public SpriteRenderer colorHelperSpriteRenderer;

    private Vector2 mapsize;
    private List<ColorUnitCreater> creaters = new List<ColorUnitCreater>();
    private List<ColorUnitCreater> created = new List<ColorUnitCreater>();

    /// <summary>
    /// Indexed [column, row]; holds the colour index a player painted, or -2 for an unpainted cell.
    /// </summary>
    private int[,] paintedData;
    /// <summary>
    /// Indexed [column, row]; holds the answer colour index, or -1 for a cell whose answer is
    /// white.
    /// </summary>
    private int[,] correctData;

    /// <summary>
    /// Set by PaintColor and GetTexture2D, and cleared once CheckAndPaint has rebuilt texRender, so
    /// the texture is redrawn only after a change.
    /// </summary>
    private bool needApply = false;
    private string paintHistory = null;

    public ParticleSystem clickParticle;
    private Texture2D texRender;
    private Texture2D grayTexture2D;
    private LoadingPanel loadingPanel;
    /// <summary>
    /// Counts, during Creat, every cell whose answer is not -1; clicks do not change it, and
    /// QuitGame resets it.
    /// </summary>
    private int _totleCorrectCount = 0; //作用户画面监视 已填对的格子
    private ImageInfo info;

    public UserDelegate ontotleCorrectCountChange = new UserDelegate();//委托用来监视是否填完一个颜色

    public static GameControl Instance
    {
        set { instance = value; }
        get
        {
            if (instance == null)
            {
                instance = GameObject.Find("GameRoot").GetComponent<GameControl>();
            }

            return instance;
        }
    }

    public Color TextColorhelper;
    public Color colorhelper = Color.white;
    /// <summary>
    /// Culling masks FixedUpdate switches between: enablegamebox when zoomed in to the cell
    /// objects, disgamebox when zoomed out.
    /// </summary>
    int enablegamebox = 768;
    int disgamebox = 256;

    void Start()
    {
        instance = this;
    }

    /// <summary>
    /// Adds one remaining cell for a colour. When updateUI is true, it also refreshes that colour's
    /// button (button index is colour index minus 1) and fires ontotleCorrectCountChange. When
    /// updateUI is false, as during Creat, it only bumps _totleCorrectCount.
    /// </summary>
    private void AddColorNum(int index, bool updateUI)
    {
        // -1 cells have a white answer and are never counted, so they cannot keep a colour from
        // finishing.
        if (index == -1)
            return;//颜色为白色时不加入判断

        if (correctColorCount.ContainsKey(index))
            correctColorCount[index]++;
        else
            correctColorCount[index] = 1;

        if (updateUI)
        {
            var script = UIManager.GetPanelScript<GamePanel>();
            script.CheckBtnState(index - 1, correctColorCount[index] == 0);
            ontotleCorrectCountChange.ExecuteCalls();
        }
        else
        {
            _totleCorrectCount++;
        }
        DebugcorrectColorCount();
    }

    /// <summary>
    /// Sums the remaining counts across all colours; 0 means every non-white cell is painted
    /// correctly.
    /// </summary>
    public int GetTotleUncorrectColor()
    {
        int count = 0;
        foreach (var item in correctColorCount)
        {
            count += item.Value;
        }
        return count;
    }

    private void DebugcorrectColorCount()
    {
    }

    /// <summary>
    /// Removes one remaining cell for a colour after a correct paint, mirroring AddColorNum. Creat
    /// calls it with updateUI false for saved correct cells, and clicks call it with updateUI true.
    /// </summary>
    private void PlusColorNum(int index, bool updateUI)
    {
        if (correctColorCount.ContainsKey(index))
            correctColorCount[index]--;

        if (updateUI)
        {
            var script = UIManager.GetPanelScript<GamePanel>();
            // The button state is decided by the new count, so the last correct cell of a colour
            // switches its button as finished.
            script.CheckBtnState(index - 1, correctColorCount[index] == 0);
            ontotleCorrectCountChange.ExecuteCalls();
        }
        else
        {
        }
        DebugcorrectColorCount();
    }

    /// <summary>
    /// Must run before Creat's cells are spawned, because ColorUnitCreater.Creat pops its objects
    /// from this SpriRoot pool built from img.
    /// </summary>
    public void InitPrefabpool()
    {
        PoolManagerUtils.CreatePrefabPool(PoolManagerUtils.PoolKey.SpriRoot, img, false, 10000);
    }

    /// <summary>
    /// Example: painting (3,4) with 2 and then (5,1) with 0 yields "3,4,2;5,1,0"; erasing adds an
    /// entry with index -2.
    /// </summary>
    public void AddPaintHistory(int i, int j, int index)
    {
        if (string.IsNullOrEmpty(paintHistory))
        {
            paintHistory = i + "," + j + "," + index;
        }
        else
        {
            paintHistory += ";" + i + "," + j + "," + index;
        }
    }

    /// <summary>
    /// Writes paintedData row by row, so that index b*width+a matches the read order in
    /// initpaintedData. For a 2x2 grid where only column 0 of row 1 is painted with 3,
    /// correctDataChar is "-2;-2;3;-2". The file is named after the current image, so each image
    /// keeps its own save.
    /// </summary>
    public void SavePaintData()
    {
        PaintData info = new PaintData();
        for (int b = 0; b < data.height; b++)
        {
            for (int a = 0; a < data.width; a++)
            {
                if (a == 0 && b == 0)
                {
                    info.correctDataChar += paintedData[a, b];
                }
                else
                {
                    info.correctDataChar += ";" + paintedData[a, b];
                }
            }
        }
        info.painthistory = paintHistory;
        SaveLoad.SaveData(info, typeof(PaintData), this.info.Name);
    }

    /// <summary>
    /// Needs paintedData allocated and info set, so Creat calls it only after GetTextureData and
    /// the array allocation. With no save file, every cell starts at -2 and the history is empty.
    /// </summary>
    private void initpaintedData()
    {
        object saveinfo = SaveLoad.LoadData(typeof(PaintData), info.Name);
        if (saveinfo == null)
        {
            paintHistory = string.Empty;
            for (int i = 0; i < data.height; i++)
            {
                for (int j = 0; j < data.width; j++)
                {
                    paintedData[j, i] = -2;
                }
            }
        }
        else
        {
            PaintData info = (PaintData)saveinfo;
            paintHistory = info.painthistory;
            var small_char = info.correctDataChar.Split(';');

            for (int i = 0; i < data.height; i++)
            {
                for (int j = 0; j < data.width; j++)
                {
                    // Parses entries in row-major order, so a save made for a grid of another size
                    // would map cells wrongly or run past the array.
                    paintedData[j, i] = UtilTools.IntParse(small_char[i * data.width + j], 0);
                }
            }
        }
    }

    /// <summary>
    /// Callers pass the cell's column first, matching the [column, row] layout of paintedData. The
    /// texture is only marked dirty here, and FixedUpdate or GetTexture2D redraws it later.
    /// </summary>
    public void PaintColor(int i, int j, int index)
    {
        AddPaintHistory(i, j, index);
        needApply = true;
        paintedData[i, j] = index;
    }

    /// <summary>
    /// Rebuilds every pixel of texRender from paintedData. Cells with a white answer show white
    /// when unpainted, other unpainted cells show a light gray derived from their answer colour,
    /// and painted cells show their painted colour.
    /// </summary>
    private void CheckAndPaint()
    {
        if (!needApply)
            return;
        for (int i = 0; i < data.height; i++)
        {
            for (int j = 0; j < data.width; j++)
            {
                Color c = Color.white;
                if (correctData[j, i] == -1)
                {
                    if (paintedData[j, i] == -2)
                        texRender.SetPixel(j, i, Color.white);
                    else
                        texRender.SetPixel(j, i, colorlist[paintedData[j, i]]);
                }
                else
                {
                    if (paintedData[j, i] == -2)
                    {
                        // Rec. 601 luma weights, then halved and raised by 0.5 so the gray stays
                        // between 0.5 and 1. Pure red gives 0.299, then 0.1495 + 0.5 = 0.6495.
                        float luminance = (colorlist[correctData[j, i]].r) * 0.299f
                            + (colorlist[correctData[j, i]].g) * 0.587f
                            + (colorlist[correctData[j, i]].b) * 0.114f;
                        luminance = luminance / 2 + 0.5f;
                        Color cs = Color.white;
                        cs.r = luminance;
                        cs.g = luminance;
                        cs.b = luminance;

                        c = cs;
                    }
                    else
                    {
                        c = colorlist[paintedData[j, i]];
                    }

                    texRender.SetPixel(j, i, c);
                }
            }
        }
        // One Apply after all the SetPixel calls uploads the whole frame to the GPU at once.
        texRender.Apply();
        needApply = false;
    }

    public int totleCorrectCount
    {
        get { return _totleCorrectCount; }
        set { _totleCorrectCount = value; }
    }

    /// <summary>
    /// Starts a session for one image. It loads the asset and colour table, sizes the grid and
    /// camera, restores saved paint, and fills both textures and the creators list in a single
    /// pass. The cell objects are spawned later by FixedUpdate, and the colour buttons are
    /// refreshed at the end from correctColorCount.
    /// </summary>
    public void Creat(string imageID)
    {
        // inputInfo and wrongUnit persist across sessions, so they are cleared before the new
        // image's cells start adding to them.
        inputInfo.Clear();//每次进入游戏都要清空一次
        wrongUnit.Clear();
        var script = UIManager.GetPanelScript<GamePanel>();
        loadingPanel = UIManager.GetPanelScript<LoadingPanel>();
        colorlist = new Dictionary<int, Color>();
        data = GetTextureData(imageID);
        // colorlist must be filled before the cell loop, because that loop looks up both answer
        // and painted indices in it.
        var usedcolors = LitJson.JsonMapper.ToObject<List<string>>(data.usedColorsC2S);
        foreach (var item in usedcolors)
        {
            var str = item.Split(':');
            colorlist.Add(UtilTools.IntParse(str[0], 0), UtilTools.ParseColor(str[1]));
        }
        script.SetColors();
        var small_char = data.correctDataChar.Split(';');
        LORMEMEX.Event("size_" + data.width);
        // Both arrays are [width, height], so every access below passes the column j first and the
        // row i second.
        correctData = new int[data.width, data.height];
        paintedData = new int[data.width, data.height];
        mapsize = new Vector2(data.width, data.height);
        CameraMove.Instance.imageSize = data.width;
        imgRoot.GetComponent<RectTransform>().sizeDelta = mapsize;
        // Zoom-out limit scales with width: a 200-cell-wide image gives an orthographic size of 2.
        CameraMove.Instance.maxSize = data.width / 100.0f;
        CameraMove.Instance.cam.transform.position = new Vector3(0, 0, 10);
        CameraMove.Instance.cam.orthographicSize = CameraMove.Instance.maxSize;
        Color cg = Color.white;
        float luminance = 0f;
        // Saved paint is loaded before the loop so that each cell's creator and pixel reflect the
        // restored state.
        initpaintedData();
        texRender = new Texture2D(data.width, data.height, TextureFormat.RGB24, false);
        grayTexture2D = new Texture2D(data.width, data.height, TextureFormat.RGB24, false);
        correctColorCount = new Dictionary<int, int>();
        for (int i = 0; i < data.height; i++)
        {
            for (int j = 0; j < data.width; j++)
            {
                correctData[j, i] = UtilTools.IntParse(small_char[i * data.width + j], 0);
                // Every non-white answer cell is counted as remaining first; cells already painted
                // correctly are subtracted again below.
                AddColorNum(correctData[j, i], false);
                Color tc = Color.white;
                if (correctData[j, i] == -1)
                {
                    if (paintedData[j, i] == -2)
                    {
                        // Centres the grid on the origin: with a width of 4, columns 0 to 3 sit at
                        // -1.5, -0.5, 0.5 and 1.5. Column and row go into the creator's i and j in
                        // that order, so its later PaintColor(i, j, …) call addresses paintedData
                        // correctly.
                        creaters.Add(new ColorUnitCreater(-mapsize.x / 2 + 0.5f + j, -mapsize.y / 2 + 0.5f + i, correctData[j, i],
                       Color.white, img, imgRoot.transform, numfont, test, j, i,
                       false, Color.white));
                        texRender.SetPixel(j, i, Color.white);
                    }
                    else
                    {
                        // A painted white-answer cell is created with hasColor true, which makes
                        // its creator list it in wrongUnit.
                        creaters.Add(new ColorUnitCreater(-mapsize.x / 2 + 0.5f + j, -mapsize.y / 2 + 0.5f + i, correctData[j, i],
                        colorlist[paintedData[j, i]], img, imgRoot.transform, numfont, test, j, i,
                        true, Color.white));
                        texRender.SetPixel(j, i, colorlist[paintedData[j, i]]);
                    }
                    grayTexture2D.SetPixel(j, i, Color.white);
                }
                else
                {
                    luminance = (colorlist[correctData[j, i]].r) * 0.299f
                                                + (colorlist[correctData[j, i]].g) * 0.587f
                                                + (colorlist[correctData[j, i]].b) * 0.114f;
                    luminance = luminance / 2 + 0.5f;
                    cg.r = luminance;
                    cg.g = luminance;
                    cg.b = luminance;
                    // grayTexture2D always shows the unpainted gray look of the answer; it is
                    // handed to GamePanel once loading finishes.
                    grayTexture2D.SetPixel(j, i, cg);

                    if (paintedData[j, i] == -2)
                    {
                        tc = cg;
                        creaters.Add(new ColorUnitCreater(-mapsize.x / 2 + 0.5f + j, -mapsize.y / 2 + 0.5f + i, correctData[j, i],
                        tc, img, imgRoot.transform, numfont, test, j, i,
                        false, colorlist[correctData[j, i]]));
                    }
                    else
                    {
                        // Only a matching paint reduces the remaining count; a wrong saved colour
                        // is drawn half-transparent by the creator and still counts as remaining.
                        if (paintedData[j, i] == correctData[j, i])
                            PlusColorNum(correctData[j, i], false);
                        tc = colorlist[paintedData[j, i]];
                        creaters.Add(new ColorUnitCreater(-mapsize.x / 2 + 0.5f + j, -mapsize.y / 2 + 0.5f + i, correctData[j, i],
                        tc, img, imgRoot.transform, numfont, test, j, i,
                        true, colorlist[correctData[j, i]]));
                    }

                    texRender.SetPixel(j, i, tc);
                }
            }
        }
        texRender.Apply();
        texRender.filterMode = FilterMode.Point;

        // Sprite.Create uses 100 pixels per unit by default and the pivot here is bottom-left, so
        // shifting by half the size in units centres the sprite. A width of 200 becomes 2 units,
        // placed at x = -1.
        GrayBG.transform.position = new Vector3(-texRender.width / 200.0f, -texRender.height / 200.0f, 91f);
        GrayBG.sprite = Sprite.Create(texRender, new Rect(0, 0, texRender.width, texRender.height), Vector2.zero);

        foreach (var item in correctColorCount)
        {
            // Button index is colour index minus 1, the same offset the cells show as their number
            // colorIndex + 1.
            script.CheckBtnState(item.Key - 1, correctColorCount[item.Key] == 0);
        }
    }

    /// <summary>
    /// Also sets the info field that SavePaintData, initpaintedData and OnApplicationPause rely on.
    /// The asset is the image name plus "_" under Resources/Images and must contain a serialized
    /// TextureData.
    /// </summary>
    private TextureData GetTextureData(string imageID)
    {
        info = TemplateManager.GetTemplateData<ImageInfoData>().GetTemplate(imageID);
        TextAsset bindata = Resources.Load("Images/" + info.Name + "_") as TextAsset;
        Stream stream = new MemoryStream(bindata.bytes);
        BinaryFormatter formatter = new BinaryFormatter();
        formatter.Binder = new SaveDataBinder();
        return (TextureData)formatter.Deserialize(stream);
    }

    List<ColorUnitCreater> temp = new List<ColorUnitCreater>();
    int createdCount = 0;
    /// <summary>
    /// Batch size per physics step; the loop below stops after creatCount + 1 creators, so 101
    /// cells spawn per step.
    /// </summary>
    int creatCount = 100;

    /// <summary>
    /// Spawns queued cells in batches until none are left, then finishes loading. Every step it
    /// also adjusts helper alpha, culling mask and texture redraws according to the camera zoom.
    /// </summary>
    public void FixedUpdate()
    {
        if (creaters.Count > 0)
        {
            temp.Clear();
            createdCount = 0;
            for (int i = 0; i < creaters.Count; i++)
            {
                temp.Add(creaters[i].Creat());
                createdCount++;
                if (createdCount > creatCount)
                    break;
            }
            for (int i = 0; i < temp.Count; i++)
            {
                // Spawned creators move from creaters to created, which QuitGame later walks to
                // return objects to the pool.
                creaters.Remove(temp[i]);
                created.Add(temp[i]);
            }
        }
        else
        {
            // This branch runs on every step once the queue is empty while loadingPanel is set, so
            // the GamePanel calls here repeat.
            if (loadingPanel != null)
            {
                loadingPanel.HideSelf();
                var script = UIManager.GetPanelScript<GamePanel>();
                script.buttomColors.SetActive(true);
                script.StartCheckOwnedImage();
                script.SetAniTexture2D(grayTexture2D);
            }
        }

        if (camera.orthographicSize > 0.12 && camera.orthographicSize < 0.2)
        {
            // Fades in linearly between the two zoom limits: at size 0.16, (0.04 / 0.08) * 0.6 +
            // 0.4 = 0.7, and the alpha reaches 1 at 0.12.
            colorhelper.a = (0.2f - camera.orthographicSize) / (0.2f - 0.12f) * 0.6f + 0.4f;
            if (camera.cullingMask != enablegamebox)
                camera.cullingMask = enablegamebox;
            CheckAndPaint();
        }
        else if (camera.orthographicSize <= 0.12)
        {
            // Fully zoomed in, only the cell objects are relied on, so the texture is not redrawn
            // here; pending changes are applied once the camera zooms back out.
            colorhelper.a = 1f;
            if (camera.cullingMask != enablegamebox)
                camera.cullingMask = enablegamebox;
        }
        else
        {
            colorhelper.a = 1f;
            if (camera.cullingMask != disgamebox)
                camera.cullingMask = disgamebox;
            CheckAndPaint();
        }
        // The shared cell material, helper sprite and number font all take the same alpha, so
        // cells and numbers fade together.
        test.color = colorhelper;
        colorHelperSpriteRenderer.color = colorhelper;

        numfont.material.color = colorhelper;
    }

    /// <summary>
    /// Ends the session. Spawned cells are deactivated, their click handlers cleared and returned
    /// to the pool; unspawned creators are dropped; and counters and selection are reset.
    /// paintHistory and the arrays are left as they are until the next Creat.
    /// </summary>
    public void QuitGame()
    {
        creaters.Clear();
        wrongUnit.Clear();
        for (int i = 0; i < created.Count; i++)
        {
            created[i].obj.SetActive(false);
            //Need to clear onpointdown event
            created[i].colorUnit.onPointDown.ClearCalls();
            // Pooled objects are reused by the next Creat, which appends a new onPointDown
            // handler, so clearing first keeps each cell to a single handler.
            PoolManagerUtils.PushPrefab(PoolManagerUtils.PoolKey.SpriRoot, created[i].obj);
        }
        created.Clear();

        totleCorrectCount = 0;
        selectedColorIndex = -999;

        Resources.UnloadUnusedAssets();
    }

    public void RefreshSelectImages()
    {
        for (int i = 0; i < created.Count; i++)
        {
            created[i].CheckSelectedColor();
        }
    }

    /// <summary>
    /// Hands the image height, the recorded history and the colour table to GamePanel for its
    /// replay animation.
    /// </summary>
    public void DrawImage()
    {
        GamePanel script = UIManager.GetPanelScript<GamePanel>();
        if (script != null)
            script.StartAni(data.height, paintHistory, colorlist);
    }

    public void PlayerClickEff(Color color, Vector3 clickPos)
    {
        // The particle is placed at z = 89, in front of GrayBG, which sits at z = 91.
        clickPos.z = 89f;
        clickParticle.transform.position = clickPos;
        clickParticle.startColor = color;
        clickParticle.Play();
    }

    /// <summary>
    /// 判断颜色是否为白色
    /// </summary>
    /// <param name="color"></param>
    /// <returns></returns>
    private static bool isWhite(Color color)
    {
        // Exact comparison of all four channels, so a half-transparent white fill (alpha 0.5) does
        // not count as white.
        return color.r == 1 && color.g == 1 && color.b == 1 && color.a == 1;
    }

    /// <summary>
    /// 提供给提示系统的接口
    /// </summary>
    /// <returns></returns>
    public ColorUnit GetWrongUnit()
    {
        // Cells are added in the order they were painted, so this returns the earliest wrong
        // white-answer cell that is still painted.
        if (wrongUnit.Count == 0)
        {
            return null;
        }
        else
        {
            return wrongUnit[0];//返回第一个
        }
    }

    /// <summary>
    /// Holds everything needed to spawn one cell lazily. After Creat it also holds the cell's live
    /// state: hasColor tracks whether the cell is painted, and the click closure reads and updates
    /// it.
    /// </summary>
    public class ColorUnitCreater
    {
        private bool hasColor;
        private Vector2 position = Vector2.one;

        private GameObject img;
        private Transform imgRoot;
        private Font numfont;
        private Material mat;
        private Color targetColor;
        private int colorIndex;
        private int i;
        private int j;
        private Color correctColor;//正确颜色
        public GameObject obj;
        public ColorUnit colorUnit;

        /// <summary>
        /// _colorIndex is the answer index (-1 for white), _targetColor the colour to show now, and
        /// _correctColor the answer colour, or white for -1 cells. _i and _j receive column and
        /// row.
        /// </summary>
        public ColorUnitCreater(float x, float y, int _colorIndex, Color _targetColor, GameObject _img, Transform _imgRoot, Font _numfont, Material _mat, int _i, int _j, bool _hasColor, Color _correctColor)
        {
            position.x = x;
            position.y = y;
            img = _img;
            imgRoot = _imgRoot;
            colorIndex = _colorIndex;
            mat = _mat;
            numfont = _numfont;
            targetColor = _targetColor;
            i = _i;
            j = _j;
            hasColor = _hasColor;
            correctColor = _correctColor;
        }

        /// <summary>
        /// Takes a pooled object, sets up its look from the painted and answer state, and attaches
        /// the click handler. It returns itself so FixedUpdate can move it to the created list.
        /// </summary>
        public ColorUnitCreater Creat()
        {
            obj = PoolManagerUtils.PopPrefab(PoolManagerUtils.PoolKey.SpriRoot);
            obj.transform.AttachTo(imgRoot.transform, true);
            obj.GetComponent<RectTransform>().anchoredPosition = position;
            obj.SetActive(true);
            colorUnit = obj.GetComponent<ColorUnit>();
            colorUnit.SetTextgray(false);
            colorUnit.NumText.font = numfont;
            colorUnit.ColorImage.material = mat;
            Color cg = Color.white;
            // A restored painted cell whose answer is white is listed as wrong straight away, so
            // the hint system can find it.
            if (hasColor && colorIndex == -1)//如果该块是白色 但已填色和没填色都要添加
            {
                if (!GameControl.Instance.wrongUnit.Contains(colorUnit))
                    GameControl.Instance.wrongUnit.Add(colorUnit);
                GameControl.Instance.wrongUnitChange.ExecuteCalls();
            }
            if (isWhite(targetColor))
            {
                colorUnit.ColorImage.color = Color.white;
                colorUnit.KuangBlack.SetActive(false);
                colorUnit.KuangWhite.SetActive(true);
            }
            else if (hasColor)//当图上颜色与颜色相同时直接填色
            {
                // Colour equality here compares all four channels, so only an exact match of the
                // answer colour counts as correct.
                if (correctColor.Equals(targetColor))
                {
                    colorUnit.ColorImage.color = targetColor;
                    colorUnit.KuangBlack.SetActive(false);
                    colorUnit.NumText.text = (colorIndex + 1).ToString();
                    colorUnit.KuangWhite.SetActive(false);
                }
                else //当图上颜色与颜色不同时填半透明色
                {
                    // targetColor is a field, so the half-transparent alpha stays on this creator
                    // as well as on the image.
                    targetColor.a = 0.5f;
                    colorUnit.ColorImage.color = targetColor;
                    colorUnit.SetTextgray(true);//把文字调为灰色
                    if (!isWhite(correctColor))
                    {//如果不为白色
                        colorUnit.KuangBlack.SetActive(true);
                    }
                    else
                    {
                        colorUnit.KuangBlack.SetActive(false);
                    }
                    colorUnit.NumText.text = (colorIndex + 1).ToString();
                    colorUnit.KuangWhite.SetActive(false);
                }
            }
            else
            {
                // An unpainted cell of the currently selected colour is shown grayed out as soon
                // as it spawns, matching what CheckSelectedColor does for cells that already
                // exist.
                if (GameControl.instance.selectedColorIndex == colorIndex)
                {
                    colorUnit.SetImggray(true);
                    colorUnit.SetTextgray(true);
                }
                else
                {
                    colorUnit.SetImggray(false);
                    colorUnit.SetTextgray(false);
                }
                colorUnit.KuangBlack.SetActive(true);
                colorUnit.NumText.text = (colorIndex + 1).ToString();
                colorUnit.KuangWhite.SetActive(false);
            }

            // Click handling. Repainting with the same RGB is ignored, and clicks are blocked
            // while the replay animation runs. Otherwise selecting white erases and any other
            // colour paints; each path keeps the remaining counts, paintedData and wrongUnit
            // consistent.
            colorUnit.onPointDown.AppendCalls(
                (objs) =>
                {
                    //当图中颜色与当前选择颜色相同时，不改变颜色，并返回，防止图片上色显示与点击进度不符
                    if (hasColor)
                    {
                        // Only RGB is compared, so a cell filled half-transparent with the
                        // selected colour also ignores the click.
                        if (colorUnit.ColorImage.color.r == GameControl.instance.selectedColor.r)
                            if (colorUnit.ColorImage.color.g == GameControl.instance.selectedColor.g)
                                if (colorUnit.ColorImage.color.b == GameControl.instance.selectedColor.b)
                                {
                                    return;
                                }

                    }

                    GamePanel script = UIManager.GetPanelScript<GamePanel>();
                    if (script != null && script.aniRoot.activeSelf == true)
                    {//大图动画播放时不接受点击
                        return;
                    }

                    // Every accepted click is tallied per selected colour before the erase or
                    // paint decision, including erase clicks that return early below.
                    GameControl.instance.AddInputInfo(GameControl.instance.selectedColorIndex);
                    if (isWhite(GameControl.instance.selectedColor))
                    {
                        if (!hasColor)
                        {
                            return;//如果是要擦除，但图片上没颜色，直接返回
                        }
                        if (isWhite(colorUnit.ColorImage.color))
                        {
                            return;//如果是要擦除，但图片上颜色为白色，直接返回
                        }

                        // Erasing a correctly painted cell puts it back into its colour's
                        // remaining count, undoing the PlusColorNum from when it was painted.
                        if (!isWhite(correctColor) && correctColor.Equals(colorUnit.ColorImage.color))
                        {
                            GameControl.Instance.AddColorNum(colorIndex, true);
                        }
                        colorUnit.SetImggray(false);
                        colorUnit.SetTextgray(false);
                        if (isWhite(correctColor))
                        {
                            colorUnit.KuangWhite.SetActive(true);//当正确颜色为白色时，外框为白色
                        }
                        else
                        {
                            colorUnit.KuangBlack.SetActive(true);//当正确颜色不为白色时，外框为黑色
                        }

                        // -2 marks the cell unpainted in paintedData and adds an erase entry to
                        // the history.
                        GameControl.instance.PaintColor(i, j, -2);

                        hasColor = false;
                    }
                    else
                    {//不是擦除，正常填色
                        // A cell with a white answer has a white correctColor, and this branch
                        // never sees white as the selected colour, so such cells always take the
                        // half-transparent path.
                        if (correctColor.Equals(GameControl.instance.selectedColor))
                        {//当图上颜色与颜色相同时直接填色
                            colorUnit.ColorImage.color = GameControl.instance.selectedColor;
                            colorUnit.KuangBlack.SetActive(false);
                            colorUnit.KuangWhite.SetActive(false);

                            GameControl.instance.PaintColor(i, j, GameControl.Instance.selectedColorIndex);
                            // Repainting a correct cell with its own colour is stopped by the RGB
                            // check above, so the count cannot drop twice for one cell.
                            GameControl.Instance.PlusColorNum(colorIndex, true);
                            GameControl.Instance.PlayerClickEff(GameControl.instance.selectedColor, colorUnit.transform.position);

                        }
                        else
                        {//当图上颜色与颜色不同时填半透明色
                            // Overwriting a correct paint with a wrong colour restores the
                            // remaining count before the cell is shown half-transparent.
                            if (colorUnit.ColorImage.color.Equals(correctColor) && !isWhite(correctColor))
                            {
                                GameControl.Instance.AddColorNum(colorIndex, true);
                            }
                            Color cb = GameControl.instance.selectedColor;
                            cb.a = 0.5f;
                            colorUnit.ColorImage.color = cb;
                            colorUnit.SetTextgray(true);//把文字调为灰色

                            if (!isWhite(correctColor))
                            {//如果不为白色
                                colorUnit.KuangBlack.SetActive(true);
                            }
                            colorUnit.KuangWhite.SetActive(false);

                            GameControl.instance.PaintColor(i, j, GameControl.Instance.selectedColorIndex);

                        }
                        // Set after both branches so the wrongUnit bookkeeping below sees the
                        // cell's new state.
                        hasColor = true;
                    }

                    //如果是错误色块（白色部分）则加入，如果已经改变不是白色色块，则删除
                    if (hasColor && colorIndex == -1)
                    {
                        if (!GameControl.Instance.wrongUnit.Contains(colorUnit))
                            GameControl.Instance.wrongUnit.Add(colorUnit);
                        GameControl.Instance.wrongUnitChange.ExecuteCalls();
                    }
                    else if (GameControl.Instance.wrongUnit.Contains(colorUnit) && !hasColor)
                    {
                        // Erasing a listed white-answer cell removes it, and listeners are told
                        // through wrongUnitChange.
                        GameControl.Instance.wrongUnit.Remove(colorUnit);
                        GameControl.Instance.wrongUnitChange.ExecuteCalls();
                    }

                });
            return this;
        }

        /// <summary>
        /// 选中颜色变化时，改变色块颜色
        /// </summary>
        public void CheckSelectedColor()
        {
            // Painted cells keep their fill whatever colour is selected.
            if (hasColor)
                return;
            // Selecting white (the eraser) clears the gray highlight from every unpainted cell.
            if (GameControl.instance.selectedColorIndex == -1)//选中白色时将色块变白色
            {
                colorUnit.ColorImage.DOKill();//多次快速点击时颜色会被DOColor（）中DOKill后停留在中间状态，故用DOKill终止动画
                if (colorUnit.visiable)
                {
                    colorUnit.SetImggray(false);
                    colorUnit.SetTextgray(false);
                }
                else
                {
                    // While the cell is not visible, the wanted colours are stored instead of
                    // applied, presumably for ColorUnit to use when it becomes visible.
                    colorUnit.visiableColor = Color.white;
                    colorUnit.visiableTextColor = Color.black;
                }
                return;
            }
            if (colorIndex == GameControl.instance.selectedColorIndex)
            {
                if (colorUnit.visiable)
                {
                    // Fades the cell to gray over 0.1 seconds; the DOKill calls in the other
                    // branches stop this tween if the selection changes before it ends.
                    colorUnit.ColorImage.DOColor(ColorUnit.imageGray, 0.1f);
                    colorUnit.NumText.color = ColorUnit.textGray;
                }
                else
                {
                    colorUnit.visiableColor = ColorUnit.imageGray;
                    colorUnit.visiableTextColor = ColorUnit.textGray;
                }

            }
            else
            {
                colorUnit.ColorImage.DOKill();//多次快速点击时颜色会被DOColor（）中DOKill后停留在中间状态，故用DOKill终止动画
                if (colorUnit.visiable)
                {
                    colorUnit.SetImggray(false);
                    colorUnit.SetTextgray(false);
                }
                else
                {
                    colorUnit.visiableColor = Color.white;
                    colorUnit.visiableTextColor = Color.black;
                }
            }
        }
    }

    /// <summary>
    /// Counts clicks per selected colour index for GetInputInfo; the -1 index is skipped.
    /// </summary>
    public void AddInputInfo(int colorID)
    {
        if (colorID == -1)
        {
            //-1是标准答案的null色块，不用统计拿少取多
            return;
        }
        else if (inputInfo.ContainsKey(colorID))
        {
            inputInfo[colorID]++;
        }
        else
        {
            inputInfo[colorID] = 1;
        }
    }

    public string GetInputInfo()
    {
        // Serializes the click counts as JSON, keyed by colour index.
        return LitJson.JsonMapper.ToJson(inputInfo);
    }

    private Dictionary<int, int> inputInfo = new Dictionary<int, int>();

    /// <summary>
    /// Fired whenever wrongUnit gains or loses a cell, and also when an already listed cell is
    /// painted again.
    /// </summary>
    public UserDelegate wrongUnitChange = new UserDelegate();

    /// <summary>
    /// Painted cells whose answer is white, in the order they were added; cleared by Creat and
    /// QuitGame.
    /// </summary>
    private List<ColorUnit> wrongUnit = new List<ColorUnit>();

    /// <summary>
    /// Saves on both pause and resume; info is null until the first Creat, so nothing is written
    /// before an image is loaded.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus)
    {
        if (info == null)
        {
            return;
        }
        SavePaintData();
    }

    /// <summary>
    /// Forces a redraw so the returned texture reflects paintedData even while the camera is zoomed
    /// in, where FixedUpdate skips CheckAndPaint.
    /// </summary>
    public Texture2D GetTexture2D()
    {
        needApply = true;
        CheckAndPaint();
        return texRender;
    }
}
