/*
 * Keeps an ordered chain of line and curve path parts for a robot route, each joined to the end of
 * the one before it, laid over a background field image that can be loaded, moved, scaled and
 * rotated. OnEnable builds the chain from Types or from a stored save file. Update then keeps the
 * parts joined and rebuilds the export text and the save text every frame. Save, load and export
 * go through file dialogs and remember their paths in PlayerPrefs, as are the trail width, the
 * curve spacing and the field transform. SetActivePath picks the part being edited and, through
 * CamMovement.Move, whether the camera may pan and zoom; changes to Parts are followed by
 * UpdatePos and UpdateUI.
 */
using UnityEngine;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.UI;
using TMPro;
using SimpleFileBrowser;

public class AutoLayoutEditor : MonoBehaviour
{
    /// <summary>
    /// Ordered route: UpdatePos joins the part at index i to the EndPoint of the part at i-1, so
    /// list order is route order.
    /// </summary>
    public List<AutoPart> Parts = new List<AutoPart>();
    /// <summary>
    /// Type codes for the default route built in OnEnable: 0 spawns LinePath, 1 spawns CurvePath,
    /// and any other value spawns nothing.
    /// </summary>
    public List<int> Types = new List<int>();
    private List<int> Lasttype = new List<int>();
    /// <summary>
    /// Index of the part being edited; SwapLayout sets it to -1.
    /// </summary>
    public int ActivePart;
    /// <summary>
    /// Export text: the summed point count on the first line, then each part's OutPutLines. Update
    /// rebuilds it every frame and saveAsOut writes it.
    /// </summary>
    public string TotalOutput;
    /// <summary>
    /// Save-file text read back by LoadLast and Load: the part count, then each part's SaveLines.
    /// Update rebuilds it every frame.
    /// </summary>
    public string SaveOut;

    public Camera Cam;
    public CamMovement Move;

    public GameObject LinePath;
    public GameObject CurvePath;

    [Header("UI Stuff")]
    public GameObject Button;
    public GameObject ContentArea;
    /// <summary>
    /// Vertical offset between buttons in the part list; button i sits at i * Spacing.
    /// </summary>
    public float Spacing;
    private List<GameObject> Buts = new List<GameObject>();
    private bool StartUp;
    public GameObject[] Menus;
    public int ActiveMenu;

    [Header("Properties")]
    public TextMeshProUGUI TypePath;

    public GameObject LineHolder;
    public TextMeshProUGUI Distl;
    public TextMeshProUGUI Rotl;
    public TextMeshProUGUI Actl;
    public TextMeshProUGUI Biasl;
    public TextMeshProUGUI Xl;
    public TextMeshProUGUI Yl;

    public GameObject CurveHolder;
    public TextMeshProUGUI LastActl;


    [Header("Back Feild")]
    public GameObject FeildObject;
    public RawImage Image;
    public InputField XPos, YPos;
    public InputField XScale, YScale;
    public InputField Rot;
    /// <summary>
    /// Fallback field transform, used per axis when PlayerPrefs holds no value for that axis.
    /// </summary>
    public Vector3 PosBase, ScaleBase;
    public float RotBase;

    /// <summary>
    /// Trail width pushed to every part, taken from the WidthBot pref when one is stored.
    /// </summary>
    [Header("Robot path")] public float WidthLine;

    [Header("FTP")]
    public InputField UserName;
    public InputField PassWord, Address, FolderPath;
    private ftp FTPClient;

    [Header("ConfigEdit")]
    public GameObject ConFF;
    public GameObject AutoFF, OtherCamPos, OtherEditor;

    void OnEnable()
    {
        ConFF.SetActive(false);
        AutoFF.SetActive(true);
        ActiveMenu = 0;
        ActivePart = 0;
        // Built only while no parts are under this object, so re-enabling it after
        // ConfigBotEditor.SwapLayout keeps the route as it was.
        if (transform.childCount == 0)
        {
        // Types must hold at least one entry here, because its first value is read before the
        // loop; the first part sits at the editor's own position.
        if (Types[0] == 0)
        {
            AutoPart tempClone = Instantiate(LinePath,transform.position,Quaternion.identity).GetComponent<PathCurve>();
            tempClone.ParentEditor = this;
            Parts.Add(tempClone);
        }
        else if (Types[0] == 1)
        {
            AutoPart tempClone = Instantiate(CurvePath,transform.position,Quaternion.identity).GetComponent<PathCreator>();
            tempClone.ParentEditor = this;
            Parts.Add(tempClone);
        }

        // Starts at 1 because each later part is spawned at the EndPoint of the last part made.
        for (int i = 1; i < Types.Count; i++)
        {
            if (Types[i] == 0)
            {
                AutoPart tempClone =  Instantiate(LinePath,Parts[Parts.Count-1].EndPoint,Quaternion.identity).GetComponent<PathCurve>();
                tempClone.ParentEditor = this;
                Parts.Add(tempClone);
            }
            else if (Types[i] == 1)
            {
                AutoPart tempClone =  Instantiate(CurvePath,Parts[Parts.Count-1].EndPoint,Quaternion.identity).GetComponent<PathCreator>();
                tempClone.ParentEditor = this;
                Parts.Add(tempClone);
            }
            Lasttype.Add(Types[i]);
        }

        // A stored save file replaces the parts that were just built from Types.
        LoadLast();
        }
        // Order matters: the parts get the camera and are chained before one is activated, and the
        // list buttons are built from that state.
        UpdateCam();
        UpdatePos();
        SetActivePath(Mathf.Abs(ActivePart));
        UpdateUI();
        // The stored width and spacing are applied only once the parts exist.
        ChangeWidth();
        ChangeSpacing();
        UpdateBase();
    }

    void Update()
    {
        UpdateCam();
        // One-time setup on the first frame, run once when at least one part exists; with an empty
        // list StartUp stays false and this is retried each frame.
        if (!StartUp)
        {
            for (int i = 0; i < Parts.Count; i++)
            {
                UpdateCam();
                UpdatePos();
                SetActivePath(Mathf.Abs(ActivePart));
                UpdateUI();
                UpdateBase();
                StartUp = true;
                LoadImageBase();
                break;
            }
        }

        // Input.anyKey is also true while a mouse button is held, so dragging keeps the chain
        // joined and the width current each frame.
        if (Input.anyKey)
        {
            ChangeWidth(); UpdatePos();
        }

        TotalOutput = CombineAll();
        SaveOut = SaveOutputLines();
    }

    private bool IsInBox(Vector3 Pos, Vector2 CornerLT, Vector2 CornerRB)
    {
        bool PastRB = false, BeforeLT = false;
        if (Pos.x > CornerRB.x && Pos.y > CornerRB.y)
        {
            Debug.Log("RB");
            PastRB = true;
        }
        if (Pos.x < CornerLT.x && Pos.y < CornerLT.y)
        {
            Debug.Log("LT");
            BeforeLT = true;
        }

        return PastRB && BeforeLT;
    }

    string CombineAll()
    {
        // Example: two parts with TotalPoints 10 and 5 give a first line of 15, followed by both
        // parts' OutPutLines in list order.
        string Output = "";
        int Total = 0;
        for (int i = 0; i < Parts.Count; i++)
        {
            Total += Parts[i].TotalPoints;
        }

        Debug.Log(Total);
        Output += Total + "\n";
        for (int i = 0; i < Parts.Count; i++)
        {
            Output += Parts[i].OutPutLines;
        }

        return Output;
    }
    
    string SaveOutputLines()
    {
        string Output = "";
        Output += Parts.Count+"\n";
        for (int i = 0; i < Parts.Count; i++)
        {
            Output += Parts[i].SaveLines;
        }
        return Output;
    }

    public void ChangeWidth(InputField InputTXT)
    {
        // Text that does not parse leaves WidthLine unchanged, but that value is still pushed to
        // every part and stored.
        if (float.TryParse(InputTXT.text, out float test))
        {
            WidthLine = float.Parse(InputTXT.text);
        }

        for (int i = 0; i < Parts.Count; i++)
        {
            Parts[i].WidthTrail = WidthLine;
        }
        PlayerPrefs.SetFloat("WidthBot", WidthLine);
    }

    public void ChangeSpacing(InputField InputTXT)
    {
        // Only a positive spacing is taken, and only the active curve gets it at once; the stored
        // value reaches every curve when ChangeSpacing() runs on the next enable.
        if (float.TryParse(InputTXT.text, out float test)&& float.Parse(InputTXT.text)>0)
        {
            PlayerPrefs.SetFloat("BotSpacing", float.Parse(InputTXT.text));
            for (int i = 0; i < Parts.Count; i++)
            {
                if (Parts[i].Type == AutoPart.AutoType.Curve && Parts[i].IsActive)
                {
                    ((PathCreator)Parts[i]).Placer.spacing = float.Parse(InputTXT.text);
                }
            }
        }
    }
    /// <summary>
    /// Reads the stored width back, if there is one, and pushes it to every part; Update runs this
    /// while any key is held.
    /// </summary>
    void ChangeWidth()
    {
        if (PlayerPrefs.HasKey("WidthBot"))
        {
            WidthLine = PlayerPrefs.GetFloat("WidthBot");
        }
        for (int i = 0; i < Parts.Count; i++)
        {
            Parts[i].WidthTrail = WidthLine;
        }
    }
    
    /// <summary>
    /// Gives every curve part the stored spacing; with no stored value, spacings stay as they are.
    /// </summary>
    void ChangeSpacing()
    {
        if (PlayerPrefs.HasKey("BotSpacing"))
        {
            for (int i = 0; i < Parts.Count; i++)
            {
                if (Parts[i].Type == AutoPart.AutoType.Curve)
                {
                    ((PathCreator)Parts[i]).Placer.spacing = PlayerPrefs.GetFloat("BotSpacing");
                }
            }
        }
    }

    public void UploadOutput()
    {
        // As in Save, the empty path left by ClearSaveSetts counts as no export.
        if (PlayerPrefs.GetString("OutPath").Length>1 && Address.text.Length>0)
        {
            string FTPAdress = "ftp://" + Address.text + "/";
            string Name = "";
            string Path = PlayerPrefs.GetString("OutPath");
            // Walks back from the end to the last backslash or slash so Name is just the file name;
            // with neither the whole path is used.
            for (int i = Path.Length-1; i >-1; i--)
            {
                if (Path.ToCharArray()[i]=='\\' || Path.ToCharArray()[i]=='/')
                {
                    break;
                }
                Name = Path.ToCharArray()[i].ToString() + Name;
            }
            Name = FolderPath.text + Name;
            Debug.Log("Address: "+FTPAdress+" | Name: "+Name+" | Path: "+Path);

            // A new client is made for each upload from the typed user name and password, given
            // the remote name and the local path, then dropped.
            FTPClient = new ftp(FTPAdress,UserName.text,PassWord.text);
            FTPClient.upload(Name,Path);
            FTPClient = null;
            
        }
    }

    private void UpdateBase()
    {
        // With a null field, each setter loads its stored value into PosBase, ScaleBase or
        // RotBase, or, when nothing is stored, snaps FeildObject to the base values.
        SetRot(null);
        SetYPos(null);
        SetXPos(null);
        SetYScale(null);
        SetXScale(null);
    }


    void LoadImageBase()
    {
        // Editing and camera movement stay off while the image loads; a stored image path is read
        // at once, otherwise a file dialog is opened.
        SetActivePath(-1);
        if (PlayerPrefs.HasKey("ImagePath"))
        {
            // The 1x1 texture is a placeholder that LoadImage resizes to the image, and the
            // RawImage is then sized to the image's pixel width and height.
            Texture2D tempTexture = new Texture2D(1,1);
            tempTexture.LoadImage(File.ReadAllBytes(PlayerPrefs.GetString("ImagePath")));
            
            Image.texture = tempTexture;
            Image.rectTransform.sizeDelta = new Vector2(tempTexture.width,tempTexture.height);
            SetActivePath(0);
            UpdateBaseLoc();
        }
        else
        {
            StartCoroutine(LoadImageBaseFile());
        }
    }

    public void LoadImageNewFile()
    {
        SetActivePath(-1);
        StartCoroutine(LoadImageBaseFile());
    }

    /// <summary>
    /// ImagePath is stored only after a successful pick, yet editing resumes and the field is
    /// placed whether or not a file was chosen.
    /// </summary>
    IEnumerator LoadImageBaseFile()
    {
        yield return FileBrowser.WaitForLoadDialog(false,"", "Load Feild Image", "Select");
        if (FileBrowser.Success && FileBrowser.Result.Length>0)
        {
            Texture2D tempTexture = new Texture2D(1,1);
            tempTexture.LoadImage(File.ReadAllBytes(FileBrowser.Result));
            
            Image.texture = tempTexture;
            Image.rectTransform.sizeDelta = new Vector2(tempTexture.width,tempTexture.height);
            PlayerPrefs.SetString("ImagePath",FileBrowser.Result);
        }
                
        SetActivePath(0);
        UpdateBaseLoc();
    }

    void UpdateBaseLoc()
    {
        // Takes up the stored edits first, so the field is not moved back to old base values.
        UpdateBase();
        FeildObject.transform.position = PosBase;
        FeildObject.transform.localScale = ScaleBase;
        FeildObject.transform.eulerAngles = new Vector3(0,0,RotBase);
    }

    /// <summary>
    /// With a field, a parsed value is stored and moves FeildObject at once without changing
    /// PosBase; text that does not parse is ignored.
    /// </summary>
    public void SetXPos(InputField InputTxt)
    {
        if (InputTxt!=null)
        {
            if (float.TryParse(InputTxt.text, out float test))
            {
                PlayerPrefs.SetFloat("XPos",float.Parse(InputTxt.text));
                FeildObject.transform.position = new Vector3(float.Parse(InputTxt.text),FeildObject.transform.position.y,FeildObject.transform.position.z);            }
        }
        else
        {
            // A stored value only updates PosBase; UpdateBaseLoc then applies it to FeildObject.
            if (PlayerPrefs.HasKey("XPos"))
            {
                PosBase = new Vector3(PlayerPrefs.GetFloat("XPos"),PosBase.y,PosBase.z);
            }
            else
            {
                FeildObject.transform.position = PosBase;
            }
        }
    }
    public void SetYPos(InputField InputTxt)
    {
        if (InputTxt!=null)
        {
            if (float.TryParse(InputTxt.text, out float test))
            {
                PlayerPrefs.SetFloat("YPos",float.Parse(InputTxt.text));
                FeildObject.transform.position = new Vector3(FeildObject.transform.position.x,float.Parse(InputTxt.text),FeildObject.transform.position.z);            }
        }
        else
        {
            if (PlayerPrefs.HasKey("YPos"))
            {
                PosBase = new Vector3(PosBase.x,PlayerPrefs.GetFloat("YPos"),PosBase.z);
            }
            else
            {
                FeildObject.transform.position = PosBase;
            }
        }
    }
    public void SetXScale(InputField InputTxt)
    {
        if (InputTxt!=null)
        {
            if (float.TryParse(InputTxt.text, out float test))
            {
                PlayerPrefs.SetFloat("XScale",float.Parse(InputTxt.text));
                FeildObject.transform.localScale = new Vector3(float.Parse(InputTxt.text),FeildObject.transform.localScale.y,FeildObject.transform.localScale.z);            }
        }
        else
        {
            if (PlayerPrefs.HasKey("XScale"))
            {
                ScaleBase = new Vector3(PlayerPrefs.GetFloat("XScale"),ScaleBase.y,ScaleBase.z);
            }
            else
            {
                FeildObject.transform.localScale = ScaleBase;
            }
        }
    }
    public void SetYScale(InputField InputTxt)
    {
        if (InputTxt!=null)
        {
            if (float.TryParse(InputTxt.text, out float test))
            {
                PlayerPrefs.SetFloat("YScale",float.Parse(InputTxt.text));
                FeildObject.transform.localScale = new Vector3(FeildObject.transform.localScale.x,float.Parse(InputTxt.text),FeildObject.transform.localScale.z);            }
        }
        else
        {
            if (PlayerPrefs.HasKey("YScale"))
            {
                ScaleBase = new Vector3(ScaleBase.x,PlayerPrefs.GetFloat("YScale"),ScaleBase.z);
            }
            else
            {
                FeildObject.transform.localScale = ScaleBase;
            }
        }
    }
    /// <summary>
    /// The rotation is about Z only, so a typed value replaces the whole euler rotation.
    /// </summary>
    public void SetRot(InputField InputTxt)
    {
        if (InputTxt!=null)
        {
            if (float.TryParse(InputTxt.text, out float test))
            {
                PlayerPrefs.SetFloat("Rot",float.Parse(InputTxt.text));
                FeildObject.transform.eulerAngles = new Vector3(0,0,float.Parse(InputTxt.text));
            }
        }
        else
        {
            if (PlayerPrefs.HasKey("Rot"))
            {
                RotBase = PlayerPrefs.GetFloat("Rot");

            }
            else
            {
                FeildObject.transform.eulerAngles = new Vector3(0,0,RotBase);
            }
        }
    }

    /// <summary>
    /// An Index of -1 deselects every part and stops camera movement; an index that is too large is
    /// clamped, so Index 7 with three parts activates part 2.
    /// </summary>
    public void SetActivePath(int Index)
    {
        if (Index > -1)
        {
            int Clamped = Index;
            if (Index >= Parts.Count)
            {
                Clamped = Parts.Count-1;
            }
            for (int i = 0; i < Parts.Count; i++)
            {
                Parts[i].IsActive = false;
            }

            // Throws when Parts is empty, since Clamped would be -1.
            Parts[Clamped].IsActive = true;
            ActivePart = Clamped;
            // The type label and the Line or Curve property panel follow the chosen part's Type.
            if (Parts[Clamped].Type == AutoPart.AutoType.Line)
            {
                TypePath.text = "<Line>";
                LineHolder.SetActive(true);
                CurveHolder.SetActive(false);
            }
            else
            {
                TypePath.text = "<Curve>";
                LineHolder.SetActive(false);
                CurveHolder.SetActive(true);
            }
            
            Move.Move = true;
        }
        else
        {
            for (int i = 0; i < Parts.Count; i++)
            {
                Parts[i].IsActive = false;
            }
            Move.Move = false;
        }
        // Ends by chaining the parts again, so every caller also leaves the parts joined.
        UpdatePos();
    }

    private void UpdateCam()
    {
        for (int i = 0; i < Parts.Count; i++)
        {
            // Every part gets the editor camera; Update repeats this each frame, so parts added
            // since then also get it.
            Parts[i].camera = Cam;
        }
    }
    private void UpdatePos()
    {
        // The whole chain is redone once per part, and each pass also makes Parts[i] a child of
        // the editor, which the childCount check in OnEnable relies on.
        for (int i = 0; i < Parts.Count; i++)
        {
            // The first part is pinned to the editor's position; the inner loop then chains every
            // later part to its predecessor's EndPoint, each EndPoint moving with its part.
            Parts[0].EndPoint += transform.position - Parts[0].transform.position;
            Parts[0].transform.position = transform.position;Parts[0].ParentEditor = this;Parts[0].Index = 0;
            Parts[i].transform.parent = transform;
            for (int j = 1; j < Parts.Count; j++)
            {
                // Index and ParentEditor are set again here, so parts that were added or moved
                // without them are brought up to date.
                Parts[j].Index = j;
                Parts[j].ParentEditor = this;
                // EndPoint moves by the same offset as its part, so the part keeps its length and
                // shape. Example: with the editor at (0,0), part 0 at (1,0) with EndPoint (5,0)
                // moves to (0,0) with EndPoint (4,0), and part 1 then starts at (4,0).
                Parts[j].EndPoint += Parts[j-1].EndPoint - Parts[j].transform.position;
                Parts[j].transform.position = Parts[j-1].EndPoint;

            }
        }
    }

    /// <summary>
    /// Old buttons are destroyed and one is made per part; each button's Index ties its up, down,
    /// select and remove actions to that list slot.
    /// </summary>
    public void UpdateUI()
    {
        for (int i = 0; i < Buts.Count; i++)
        {
            Destroy(Buts[i]);
        }
        Buts.Clear();
        for (int i = 0; i < Parts.Count; i++)
        {
            GameObject tempClone = Instantiate(Button, ContentArea.transform);
            tempClone.transform.localPosition = new Vector3(0, i * Spacing, 0);
            tempClone.GetComponent<ButtonScripts>().Edit = this;
            tempClone.GetComponent<ButtonScripts>().Type.text = "Type: "+(Parts[i].Type==AutoPart.AutoType.Curve? "<CURVE>" : "<LINE>");
            tempClone.GetComponent<ButtonScripts>().Active.text = Parts[i].IsActive ? "Active" : "In Active";
            tempClone.GetComponent<ButtonScripts>().Index = i;
            Buts.Add(tempClone);
        }
    }

    public void UpdateMenuUI()
    {
        for (int i = 0; i < Menus.Length; i++)
        {
            Menus[i].SetActive(false);
        }
        // ActiveMenu must be a valid index into Menus.
        Menus[ActiveMenu].SetActive(true);
    }

    public void UpdateMenuTo(int Menu)
    {
        ActiveMenu = Menu;
        UpdateMenuUI();
    }

    /// <summary>
    /// Deletes every stored setting, including the save, output and image paths, the width, the
    /// spacing and the field transform, then quits.
    /// </summary>
    public void ResetPref()
    {
        PlayerPrefs.DeleteAll();
        Application.Quit();
    }
    public void LoadFile()
    {
        SetActivePath(-1);
        StartCoroutine(Load());
    }

    void LoadLast()
    {
        // As in Save, the empty path left by ClearSaveSetts counts as no stored path.
        if (PlayerPrefs.GetString("SavePath").Length>1)
        {
            Types.Clear();
            string[] Lines = File.ReadAllLines(PlayerPrefs.GetString("SavePath"));

            for (int i = 0; i < Parts.Count; i++)
            {
                Destroy(Parts[i].transform.gameObject);
            }

            Parts.Clear();
            
            int PartCount = int.Parse(Lines[0]);
            int Block = 1;
            for (int i = 0; i < PartCount; i++)
            {
                float Type = float.Parse(Lines[Block + 1]);
                float Tolearance = float.Parse(Lines[Block + 2]);
                float PointCount = float.Parse(Lines[Block]);
                float BlockLines = PointCount * 4 + 3;
                List<Vector4> Points = new List<Vector4>();
                List<Vector3> AutoPoints = new List<Vector3>();
                for (int j = 0; j < PointCount * 4; j+=4)
                {
                    float X = float.Parse(Lines[Block + 3 + j]);
                    float Y = float.Parse(Lines[Block + 3 + j + 1]);
                    float B = float.Parse(Lines[Block + 3 + j + 2]);
                    float R = float.Parse(Lines[Block + 3 + j + 3]);
                    Points.Add(new Vector4(X, Y, B, R));
                    AutoPoints.Add(new Vector3(X,Y,0));
                }

                // A type other than 0 or 1 adds no part, but its block is still skipped.
                if (Type == 0)
                {
                    // New parts are spawned at the editor's position and moved into place later by
                    // UpdatePos.
                    PathCurve Part = Instantiate(LinePath,transform.position,Quaternion.identity).GetComponent<PathCurve>();
                    Part.Waypoints = Points.ToArray();
                    Part.ParentEditor = this;
                    Part.Type = AutoPart.AutoType.Line;
                    Parts.Add(Part);
                }
                else if (Type == 1)
                {
                    PathCreator Part = Instantiate(CurvePath,transform.position,Quaternion.identity).GetComponent<PathCreator>();
                    Part.ParentEditor = this;
                    // A curve gets only X and Y as positions in TemPoints, plus the block's third
                    // line as its Placer spacing; a line keeps all four values in Waypoints.
                    Part.TemPoints = AutoPoints;
                    Part.Placer.spacing = Tolearance;
                    Part.Type = AutoPart.AutoType.Curve;
                    Parts.Add(Part);
                }
                
                
                Block += (int)BlockLines;
            }

        }
    }

    IEnumerator Load()
    {
        yield return FileBrowser.WaitForLoadDialog(false,"", "Load Path File", "Load");


        // A cancelled dialog keeps the current parts; either way part 0 is then made active and
        // the buttons are rebuilt.
        if (FileBrowser.Success && FileBrowser.Result.Length>0)
        {
            Types.Clear();
            string[] Lines = File.ReadAllLines(FileBrowser.Result);

            for (int i = 0; i < Parts.Count; i++)
            {
                Destroy(Parts[i].transform.gameObject);
            }

            Parts.Clear();
            
            int PartCount = int.Parse(Lines[0]);
            int Block = 1;
            for (int i = 0; i < PartCount; i++)
            {
                float Type = float.Parse(Lines[Block + 1]);
                float Tolearance = float.Parse(Lines[Block + 2]);
                float PointCount = float.Parse(Lines[Block]);
                float BlockLines = PointCount * 4 + 3;
                List<Vector4> Points = new List<Vector4>();
                List<Vector3> AutoPoints = new List<Vector3>();
                for (int j = 0; j < PointCount * 4; j+=4)
                {
                    float X = float.Parse(Lines[Block + 3 + j]);
                    float Y = float.Parse(Lines[Block + 3 + j + 1]);
                    float B = float.Parse(Lines[Block + 3 + j + 2]);
                    float R = float.Parse(Lines[Block + 3 + j + 3]);
                    Points.Add(new Vector4(X, Y, B, R));
                    AutoPoints.Add(new Vector3(X,Y,0));
                    
                }
                    
                if (Type == 0)
                {
                    PathCurve Part = Instantiate(LinePath,transform.position,Quaternion.identity).GetComponent<PathCurve>();
                    Part.Waypoints = Points.ToArray();
                    Part.ParentEditor = this;
                    Parts.Add(Part);
                }
                else if (Type == 1)
                {
                    PathCreator Part = Instantiate(CurvePath,transform.position,Quaternion.identity).GetComponent<PathCreator>();
                    Part.ParentEditor = this;
                    Part.TemPoints = AutoPoints;
                    Part.Placer.spacing = Tolearance;
                    Parts.Add(Part);
                }

                Block += (int) BlockLines;
            }

        }


        SetActivePath(0);
        UpdateUI();

    }

    /// <summary>
    /// Writes SaveOut, the text built on the last Update, to the remembered path; with no path, it
    /// falls back to Save As.
    /// </summary>
    public void Save()
    {
        SetActivePath(-1);
        if (PlayerPrefs.GetString("SavePath").Length>1)
        {
            File.WriteAllText(PlayerPrefs.GetString("SavePath"),SaveOut);
            SetActivePath(0);
        }
        else
        {
            StartCoroutine(saveAs());
        }
    }
    
    public void SaveAs()
    {
        SetActivePath(-1);
        StartCoroutine(saveAs());
    }
    IEnumerator saveAs()
    {
        yield return FileBrowser.WaitForSaveDialog(false,"","Save Path File As", "Save");
        if (FileBrowser.Success && FileBrowser.Result.Length>0)
        {
            // The chosen name gets .txt appended, so route becomes route.txt, and that full path
            // is remembered for Save.
            File.WriteAllText(FileBrowser.Result+".txt",SaveOut);
            PlayerPrefs.SetString("SavePath",FileBrowser.Result+".txt");
        }
        
        // Editing resumes even when the dialog was cancelled.
        SetActivePath(0);
    }
    
    public void SaveOutput()
    {
        SetActivePath(-1);
        StartCoroutine(saveAsOut());
    }
    IEnumerator saveAsOut()
    {
        yield return FileBrowser.WaitForSaveDialog(false,"","Save Output File As", "Save");
        if (FileBrowser.Success && FileBrowser.Result.Length>0)
        {
            // The output path stored here names the file that UploadOutput sends.
            File.WriteAllText(FileBrowser.Result+".txt",TotalOutput);
            PlayerPrefs.SetString("OutPath",FileBrowser.Result+".txt");

        }
        
        SetActivePath(0);
    }

    public void ClearSaveSetts()
    {
        // The keys are set to empty strings rather than deleted.
        PlayerPrefs.SetString("SavePath","");
        PlayerPrefs.SetString("OutPath","");

    }

    /// <summary>
    /// Swaps list positions, then brings positions and indices up to date at once.
    /// </summary>
    public void Switch(int CurrentIndex, int NewIndex)
    {
        AutoPart temp = Parts[CurrentIndex];
        Parts[CurrentIndex] = Parts[NewIndex];
        Parts[NewIndex] = temp;
        UpdatePos();
    }

    public void AddCurve()
    {
        // With part 0 active, the curve is appended at the end. With the last part active, it is
        // appended and spawned at the end of the part before it. With a middle part active, it is
        // inserted at that slot and the active part moves one later. Other values, such as an
        // ActivePart past the end, append a curve at the editor's position.
        if (ActivePart == 0)
        {
            Parts.Add(Instantiate(CurvePath,transform.position,Quaternion.identity).GetComponent<PathCreator>());

        } else if (ActivePart == Parts.Count-1)
        {
            Parts.Add(Instantiate(CurvePath, Parts[ActivePart - 1].EndPoint, Quaternion.identity).GetComponent<PathCreator>());
        }
        else if (ActivePart > 0 && ActivePart<Parts.Count-1)
        {
            Parts.Insert(ActivePart,Instantiate(CurvePath, Parts[ActivePart - 1].EndPoint, Quaternion.identity).GetComponent<PathCreator>());
        }
        else
        {
            PathCreator Part = Instantiate(CurvePath,transform.position,Quaternion.identity).GetComponent<PathCreator>();
            Part.ParentEditor = this;
            Parts.Add(Part);
        }

        // UpdatePos moves the new part to its place in the chain and sets its Index and
        // ParentEditor.
        UpdatePos();
        UpdateUI();
    }
    /// <summary>
    /// Picks the slot from ActivePart just as AddCurve does, but adds a line part.
    /// </summary>
    public void AddLine()
    {
        if (ActivePart == 0)
        {
            Parts.Add(Instantiate(LinePath,transform.position,Quaternion.identity).GetComponent<PathCurve>());

        } else if (ActivePart == Parts.Count-1)
        {
            Parts.Add(Instantiate(LinePath, Parts[ActivePart - 1].EndPoint, Quaternion.identity).GetComponent<PathCurve>());
        }
        else if (ActivePart > 0 && ActivePart<Parts.Count-1)
        {
            Parts.Insert(ActivePart,Instantiate(LinePath, Parts[ActivePart - 1].EndPoint, Quaternion.identity).GetComponent<PathCurve>());
        }
        else
        {
            PathCurve Part = Instantiate(LinePath,transform.position,Quaternion.identity).GetComponent<PathCurve>();
            Part.ParentEditor = this;
            Parts.Add(Part);
        }

        UpdatePos();
        UpdateUI();
    }

    /// <summary>
    /// Index must be a valid slot; the part's object is destroyed and the rest of the chain closes
    /// up behind it.
    /// </summary>
    public void RemovePath(int Index)
    {
        
        Destroy(Parts[Index].transform.gameObject);
        Parts.RemoveAt(Index);
        UpdatePos();
        UpdateUI();
    }

    /// <summary>
    /// Hands the view to OtherEditor: the camera moves to OtherCamPos and turns perspective, and
    /// camera movement and the selection are cleared. The parts stay as children of this object, so
    /// the next OnEnable keeps them.
    /// </summary>
    public void SwapLayout()
    {
        Cam.gameObject.transform.position = OtherCamPos.transform.position;
        Cam.gameObject.transform.rotation = OtherCamPos.transform.rotation;
        Cam.orthographic = false;
        Move.Move = false;
        ActivePart = -1;
        ConFF.SetActive(true);
        AutoFF.SetActive(false);
        OtherEditor.SetActive(true);
        gameObject.SetActive(false);
    }
}
