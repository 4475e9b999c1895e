using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Main Gps Rout Editor class
/// </summary>
public class PaintLine : MonoBehaviour
{
    public LineRenderer Line; //The Line we draw
    public Camera camera; //Camera that we will be drawing on
    public Mode mode; //The selected tool mode
    public OutputType SaveFiles;
    /// <summary>
    /// This radius is shared by every tool as its reach. The scroll wheel changes it while Z is not
    /// held.
    /// </summary>
    public float EraseRadius; //The Current active radius of the tool and visual gizmo
    public GameObject RadiusSelector; //The visual gizmo of the tool
    public GameObject IndOBJ; //The visual gizmo for the act percent indicators

    [Header("Feild Settings")]
    public RawImage Image; //The Image of the Feild
    public Vector2 Pos; //The Image Pos Vec2
    public Vector2 Size; //The Image Size Vec2
    public TextMeshProUGUI FieldInfo; //The UI Refrence of the Field Info

    private Vector3 MousePos; //The Current Pos of the Mouse
    private Vector3 LastMousePos = Vector3.zero; //The Last Pos of the Mouse
    /// <summary>
    /// Each entry is a full copy of the positions, including action values. Start stores the empty
    /// line as entry 0, so undo can return to it.
    /// </summary>
    private List<List<Vector3>> LineHistory; //The Stored History of Line States
    /// <summary>
    /// This is the index of the entry last shown. UpdateHistory moves it to the newest entry, and
    /// undo steps it back by one.
    /// </summary>
    private int HistPeriod; //The Index Period in the History
    private bool AutoFix; //Does the Tool Automatically Fix the lines that are drawn?
    /// <summary>
    /// These are recreated every frame in KeyShortcuts, one per point with a non-zero action.
    /// </summary>
    private List<GameObject> Inds = new List<GameObject>(); //The runtime obj instances of the Inds
    public List<CemiCurveData> Data = new List<CemiCurveData>(); //The Last Calculated Data of the Line

    /// <summary>
    /// Initialize the Program
    /// </summary>
    private void Start()
    {
        // Set Lists
        LineHistory = new List<List<Vector3>>();

        // Update History so that an empty Line is stored as an index
        UpdateHistory();

        // Load Feild Settings from last use
        LoadFieldSettings();

        // Reset Keys & persistent data
        ResetKeys();
    }

    /// <summary>
    /// Removes the Save Keys for Auto Save and Last Save
    /// </summary>
    private void ResetKeys()
    {
        // Set list of destructable keys
        string[] KeysToDestruct = { "AutoSave", "LastSave" };

        // Iterate keys in array
        for(int i = 0; i < KeysToDestruct.Length; i++)
        {
            // Delete the key if it exists
            if(PlayerPrefs.HasKey (KeysToDestruct[i]))
            {
                // Clearing AutoSave makes the next Ctrl+S open a dialog. Clearing LastSave makes
                // UploadOutput call SaveData first.
                PlayerPrefs.DeleteKey(KeysToDestruct[i]);
            }
        }
    }

    /// <summary>
    /// Update the Window Every Frame
    /// </summary>
    private void Update()
    {
        // Update the Mouse Pos to a world coord
        MousePos = new Vector3(camera.ScreenToWorldPoint(Input.mousePosition).x, camera.ScreenToWorldPoint(Input.mousePosition).y, 0);

        // Run the Mode
        ModeRun();

        // Run Key Shortcuts
        KeyShortcuts();

        // Update the Feild Data, done like this in case it gets too long or edited
        FieldInfo.text = $"Field: Pos[{Image.transform.position.x}, {Image.transform.position.y}], Siz[{Image.transform.localScale.x}, {Image.transform.localScale.y}] Cur Loc:[{MousePos.x}, {MousePos.y}] Mouse Mode:<{mode.ToString()}>";

        // Store Mouse Pos for comperison in next frame
        LastMousePos = MousePos;
    }

    /// <summary>
    /// Run the Mode to Edit the Line
    /// </summary>
    private void ModeRun()
    {
        // If the Camera Controls are not pushed
        if (!Input.GetKey(KeyCode.Z))
        {
            // Switch Current Mode
            switch (mode)
            {
                // Draw Line Function
                case Mode.Draw:
                    DrawLine();
                    break;

                // Erase Line Function
                case Mode.Erase:
                    EraseLine();
                    break;

                // Set Act Func
                case Mode.SetAct:
                    Act();
                    break;

                // Move Points Func
                case Mode.Move:
                    MovePoints();
                    break;

                // Null Meaning Tool off
                case Mode.None:
                    // None leaves the tool idle. SaveData and LoadData switch to it so clicks in
                    // the file dialogs do not edit the line.
                    break;
            }

            // Update Erase Radius through Scroll Wheel
            EraseRadius += Input.GetAxis("Mouse ScrollWheel");

            // Limit
            if (EraseRadius <= 0f)
            {
                // The radius is kept within (0, 5]: zero or negative becomes 0.01, and anything
                // above 5 becomes 5.
                EraseRadius = 0.01f;
            }
            else if (EraseRadius > 5f)
            {
                EraseRadius = 5.0f;
            }

            // Update Gizmo of Tool
            RadiusSelector.transform.localScale = new Vector3(EraseRadius * 100 * 0.12f, EraseRadius * 100 * 0.12f, EraseRadius * 100 * 0.12f);
            // The gizmo scale is the radius × 12, so a radius of 0.5 gives a scale of 6.
            RadiusSelector.transform.position = MousePos;
        }
    }

    /// <summary>
    /// Main Key Shortcuts
    /// </summary>
    private void KeyShortcuts()
    {
        // If the Spacebar or Left Mouse Button is Let Go
        if (Input.GetKeyUp(KeyCode.Space) || Input.GetKeyUp(KeyCode.Mouse0) || ((Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl)) && Input.GetKeyDown(KeyCode.S)))
        {
            // Update the History (Or Save History)
            Debug.Log("Updating History");
            // History is stored when a stroke or key press ends, so one undo reverts a whole
            // stroke. This runs before the AutoFix SmoothLine call later in the same frame, so the
            // stored entry is the unsmoothed line. The smoothed shape is stored only at the next
            // release.
            UpdateHistory();
        }

        // If Ctrl + S is down, Save
        if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
            if (Input.GetKeyDown(KeyCode.S))
                KeySave();
        if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
            if (Input.GetKeyDown(KeyCode.B))
                UploadOutput();
        // Ctrl+N forgets both save paths for this session.
        if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
            if (Input.GetKeyDown(KeyCode.N))
                ResetKeys();
        if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
            if (Input.GetKeyDown(KeyCode.O))
                LoadData();

        // If Auto Fix is Enabled, Run Simplify + Smooth On Mouse Up
        if (Input.GetKeyUp(KeyCode.Mouse0) && AutoFix)
            SmoothLine();
        
        // If Middle Mouse is Down, Move Camera
        if (Input.GetKey(KeyCode.Mouse2))
            camera.transform.position += (LastMousePos - MousePos) / 2;
        
        // If Camera Controls are Down, Update the Orthographic Size
        if (Input.GetKey(KeyCode.Z))
            camera.orthographicSize -= Input.GetAxis("Mouse ScrollWheel");

        // Update Inds by removing old ones
        for (int i = 0; i < Inds.Count; i++)
            Destroy(Inds[i]);
        Inds.Clear();
        
        // Create new Inds Based on Location
        for (int i = 0; i < Line.positionCount; i++)
        {
            // Check if should have Inds
            if (Line.GetPosition(i).z != 0)
            {
                // Instanciate and setup at XY Var
                GameObject obj = Instantiate(IndOBJ, XYPos(i), Quaternion.identity);
                
                // Set the Ind Ref of Line
                obj.GetComponent<ActInd>().ParentLine = Line;
                
                // Open Text for Updates
                obj.GetComponent<ActInd>().Text.text = (Line.GetPosition(i).z * 100).ToString();
                
                // Add to list
                Inds.Add(obj);
            }
        }

        // Undo Key
        if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
            if (Input.GetKeyDown(KeyCode.Z))
                UndoThing();
    }

    /// <summary>
    /// Undo Attempt
    /// </summary>
    public void UndoThing()
    {
        // UpdateHistory never drops later entries. After undoing, the next release appends a new
        // entry at the end, and the following undo goes back to the former newest state, not to
        // the undone one. SetHistory ignores indexes outside the list.
        HistPeriod--;
        SetHistory(HistPeriod);
    }

    /// <summary>
    /// Set the Mode Based on the Mode Enum
    /// </summary>
    /// <param name="mode">Mode that should be set</param>
    public void SetMode(int mode)
    {
        // The UI integer maps through Mode's explicit values, from 0 for Draw to 4 for None.
        this.mode = (Mode)mode;
    }

    /// <summary>
    /// Draw Line Function
    /// </summary>
    private void DrawLine()
    {
        // Check to see if we should make a new point
        bool NewPoint = false;
        // A point is appended only while the cursor is within EraseRadius of the last point, or
        // when the line is empty. With the button held this adds one point per frame, so holding
        // still stacks points that GetPoints later drops as duplicates.
        if (Line.positionCount != 0 && Vector3.Distance(MousePos, XYPos(Line.positionCount - 1)) < EraseRadius)
            NewPoint = true;

        // Left Mouse Down and create a new point
        if (Input.GetKey(KeyCode.Mouse0))
            if (NewPoint || Line.positionCount == 0)
            {
                Line.positionCount += 1;
                // MousePos always has z = 0, so new points start with no action.
                Line.SetPosition(Line.positionCount - 1, MousePos);
            }
    }

    /// <summary>
    /// Erase Function
    /// </summary>
    private void EraseLine()
    {
        int ClosestPoint = -1; //The Closest Point that we are currently above
        // Starting at EraseRadius limits the search to points inside the tool circle. ClosestPoint
        // stays -1 when no point is inside.
        float ClosestDistance = EraseRadius;

        // Look for closest point
        for (int i = 0; i < Line.positionCount; i++)
        {
            float CurDistance = Vector3.Distance(MousePos, XYPos(i));
            if (CurDistance < ClosestDistance)
            {
                ClosestDistance = CurDistance;
                ClosestPoint = i;
            }
        }

        // If Left Mouse Button, then erase point and those after it
        if (Input.GetKey(KeyCode.Mouse0))
            if (Line.positionCount > 0 && ClosestPoint >= 0)
            {
                // Move points starting at index to the point front of them
                for (int i = ClosestPoint; i < Line.positionCount - 1; i++)
                    Line.SetPosition(i, Line.GetPosition(i + 1));

                // Remove last index
                Line.positionCount -= 1;
            }
    }

    /// <summary>
    /// Setting the Act Values Function
    /// </summary>
    private void Act()
    {
        // Get Points
        int ClosestPoint = -1; //The Closest Point to the mouse
        float ClosestDistance = EraseRadius; //The Distance of the Closest Point
        // This is captured before the search below narrows ClosestDistance, so the second scan
        // still uses the full tool radius.
        float ActRadius = ClosestDistance;
        for (int i = 0; i < Line.positionCount; i++)
        {
            float CurDistance = Vector3.Distance(MousePos, XYPos(i));
            if (CurDistance < ClosestDistance)
            {
                ClosestDistance = CurDistance;
                ClosestPoint = i;
            }
        }

        // Check that point exists
        if (ClosestPoint >= 0)
        {
            // Attempt to see if its the only point within range
            bool OnlyPointInRange = true;
            // Among the points in range, those with a non-zero action decide the target. If
            // exactly one has an action, it is chosen over the nearest point. If two or more do,
            // no edit happens. If none do, the nearest point found above is used.
            int num = 0;
            for (int i = 0; i < Line.positionCount; i++)
                if (Vector3.Distance(MousePos, XYPos(i)) < ActRadius)
                    if (Line.GetPosition(i).z != 0)
                    {
                        if (num == 0)
                        {
                            num++;
                            ClosestPoint = i;
                        }
                        else
                        {
                            ClosestPoint = -1;
                            OnlyPointInRange = false;
                            break;
                        }
                    }

            // GetKeyDown fires once per press, so each left click raises the action by 0.01 and
            // each right click lowers it by 0.01. The indicator shows z × 100, so a z of 0.25
            // reads as 25.
            if (OnlyPointInRange)
            {
                // Adjust based on mouse button input
                if (Input.GetKeyDown(KeyCode.Mouse0))
                    Line.SetPosition(ClosestPoint, new Vector3(Line.GetPosition(ClosestPoint).x, Line.GetPosition(ClosestPoint).y, Line.GetPosition(ClosestPoint).z + 0.01f));
                else if (Input.GetKeyDown(KeyCode.Mouse1))
                    Line.SetPosition(ClosestPoint, new Vector3(Line.GetPosition(ClosestPoint).x, Line.GetPosition(ClosestPoint).y, Line.GetPosition(ClosestPoint).z - 0.01f));
            }
        }
    }

    /// <summary>
    /// Moving Points Around
    /// </summary>
    private void MovePoints()
    {
        // The Left mouse button is down
        if (Input.GetKey(KeyCode.Mouse0))
        {
            // Every point within EraseRadius is shifted by the same offset, so the group's average
            // lands on the cursor. Example: points (0,0) and (2,0) with the cursor at (1,1)
            // average to (1,0), so both move up by 1. The offset has z = 0, so action values stay
            // as they are.
            List<int> Affected = new List<int>();         // Get Array of All the points affected by the current pos
            float ActRadius = EraseRadius;

            // Get points within
            for (int i = 0; i < Line.positionCount; i++)
                if (Vector3.Distance(MousePos, XYPos(i)) < ActRadius)
                    Affected.Add(i);

            // Get Average Pos
            Vector3 Average = Vector3.zero;
            for (int i = 0; i < Affected.Count; i++)
                Average += XYPos(Affected[i]);
            // With no point in range this divides by zero and gives NaN, but the move loop then
            // runs zero times, so nothing changes.
            Average /= Affected.Count;

            // Get Direction from current Location
            Vector3 dist = MousePos - Average;

            // Move all Points by dist
            for (int i = 0; i < Affected.Count; i++)
                Line.SetPosition(Affected[i], Line.GetPosition(Affected[i]) + dist);
        }
    }

    /// <summary>
    /// Add a new History index
    /// </summary>
    /// <param name="Line">The Positions on Line</param>
    private void AddHistory(Vector3[] Line)
    {
        // Create New List and populate with entries in Line array
        List<Vector3> NewItem = new List<Vector3>();
        // Copying element by element keeps the stored entry independent of the array passed in.
        for (int i = 0; i < Line.Length; i++)
            NewItem.Add(Line[i]);

        // Add to full list
        LineHistory.Add(NewItem);
    }

    /// <summary>
    /// Get the Positions of the Line
    /// </summary>
    /// <returns>Vector3[] representing points on line</returns>
    private Vector3[] GetPositionsOnLine()
    {
        // New array for points
        Vector3[] vecs = new Vector3[Line.positionCount];
        
        // Populate
        for (int i = 0; i < vecs.Length; i++)
            vecs[i] = Line.GetPosition(i);
        
        // Return in array
        return vecs;
    }

    /// <summary>
    /// Update History to the most recent index
    /// </summary>
    private void UpdateHistory()
    {
        AddHistory(GetPositionsOnLine());
        HistPeriod = LineHistory.Count - 1;
    }

    /// <summary>
    /// Set the History to a certain index
    /// </summary>
    /// <param name="Index">The history index we want to call</param>
    private void SetHistory(int Index)
    {
        // Set Values if index is in range
        if (Index >= 0 && Index < LineHistory.Count)
        {
            // ToArray hands the line a copy, so later edits leave the stored entry unchanged.
            Line.positionCount = LineHistory[Index].Count;
            Line.SetPositions(LineHistory[Index].ToArray());
        }
    }

    /// <summary>
    /// Represent Line Positons as Vector 2s
    /// </summary>
    /// <param name="index">Line index to convert</param>
    /// <returns>Vector3 of Pos relative to Z Pos</returns>
    private Vector3 XYPos(int index)
    {
        // z holds the action fraction, not depth. Dropping it keeps every distance check in the
        // drawing plane, so a point's action never changes its reach.
        return new Vector3(Line.GetPosition(index).x, Line.GetPosition(index).y, 0);
    }

    /// <summary>
    /// Set the Size X of the Field
    /// </summary>
    /// <param name="Input">The Text Input as Input Field</param>
    public void SetSizeX(InputField Input)
    {
        // Update Settings Save before changing
        PlayerPrefs.SetFloat("SizX", (float.TryParse(Input.text, out float result) == true) ? float.Parse(Input.text) : 1f);

        // Update Value
        Image.transform.localScale = new Vector3((float.TryParse(Input.text, out float result2) == true) ? float.Parse(Input.text) : 1f, Image.transform.localScale.y, Image.transform.localScale.z);
    }

    /// <summary>
    /// Set the Size Y of the Field
    /// </summary>
    /// <param name="Input">The Text Input as Input Field</param>
    public void SetSizeY(InputField Input)
    {
        // Update Settings Save before changing
        PlayerPrefs.SetFloat("SizY", (float.TryParse(Input.text, out float result) == true) ? float.Parse(Input.text) : 1f);
        
        // Update Value
        Image.transform.localScale = new Vector3(Image.transform.localScale.x, (float.TryParse(Input.text, out float result2) == true) ? float.Parse(Input.text) : 1f, Image.transform.localScale.z);
    }

    /// <summary>
    /// Set the X Pos of the Field
    /// </summary>
    /// <param name="Input">The Text Input as Input Field</param>
    public void SetPosX(InputField Input)
    {
        // Update Settings Save before changing
        PlayerPrefs.SetFloat("PosX", (float.TryParse(Input.text, out float result) == true) ? float.Parse(Input.text) : 1f);
        
        // Update Value
        Image.transform.position = new Vector3((float.TryParse(Input.text, out float result2) == true) ? float.Parse(Input.text) : 1f, Image.transform.position.y, Image.transform.position.z);
    }

    /// <summary>
    /// Set the Y Pos of the Field
    /// </summary>
    /// <param name="Input">The Text Input as Input Field</param>
    public void SetPosY(InputField Input)
    {
        // Update Settings Save before changing
        PlayerPrefs.SetFloat("PosY", (float.TryParse(Input.text, out float result) == true) ? float.Parse(Input.text) : 1f);
        
        // Update Value
        Image.transform.position = new Vector3(Image.transform.position.x, (float.TryParse(Input.text, out float result2) == true) ? float.Parse(Input.text) : 1f, Image.transform.position.z);
    }

    /// <summary>
    /// Select an Image as the Field
    /// </summary>
    public void SelectImage()
    {
        // Load Image
        StartCoroutine(LoadImageBaseFile());
    }

    /// <summary>
    /// Get the Directory of the Image File
    /// </summary>
    /// <returns>IEnumerator to Select dialog</returns>
    IEnumerator LoadImageBaseFile()
    {
        // Empty path means no directory, Get Dialog
        yield return SimpleFileBrowser.FileBrowser.WaitForLoadDialog(false, "", "Load Feild Image", "Select");

        // Check for Success
        if (SimpleFileBrowser.FileBrowser.Success && SimpleFileBrowser.FileBrowser.Result.Length > 0)
        {
            // Store File as Bytes and Read in as Texture
            byte[] bytes = File.ReadAllBytes(SimpleFileBrowser.FileBrowser.Result);
            // The 1×1 size is only initial; LoadImage resizes the texture to the decoded image.
            Texture2D texture = new Texture2D(1, 1);
            texture.LoadImage(bytes);

            // Update Image + Sizes
            Image.texture = texture;
            // Sizing to the pixel dimensions makes one image pixel one UI unit before localScale
            // is applied.
            Image.rectTransform.sizeDelta = new Vector2(texture.width, texture.height);

            // Save Field Path in Prefs
            PlayerPrefs.SetString("ImagePath", SimpleFileBrowser.FileBrowser.Result);
        }
    }

    /// <summary>
    /// Load Saved Settings
    /// </summary>
    private void LoadFieldSettings()
    {
        // Set Image
        if (PlayerPrefs.HasKey("ImagePath") && File.Exists(PlayerPrefs.GetString("ImagePath")))
        {
            // Only the texture is restored here; position and scale come from their own keys
            // below.
            byte[] bytes = File.ReadAllBytes(PlayerPrefs.GetString("ImagePath"));
            Texture2D texture = new Texture2D(1, 1);
            texture.LoadImage(bytes);
            Image.texture = texture;
        }

        // Set Pos Y
        if (PlayerPrefs.HasKey("PosY"))
            Image.transform.position = new Vector3(Image.transform.position.x, PlayerPrefs.GetFloat("PosY"), Image.transform.position.z);
        
        // Set Pos X
        if (PlayerPrefs.HasKey("PosX"))
            Image.transform.position = new Vector3(PlayerPrefs.GetFloat("PosX"), Image.transform.position.y, Image.transform.position.z);
        
        // Set Size Y
        if (PlayerPrefs.HasKey("SizY"))
            Image.transform.localScale = new Vector3(Image.transform.localScale.x, PlayerPrefs.GetFloat("SizY"), Image.transform.localScale.z);
        
        // Set Size X
        if (PlayerPrefs.HasKey("SizX"))
            Image.transform.localScale = new Vector3(PlayerPrefs.GetFloat("SizX"), Image.transform.localScale.y, Image.transform.localScale.z);
    }

    /// <summary>
    /// Show Menu Object
    /// </summary>
    /// <param name="Menu">UI Gameobject we want to show</param>
    public void ActivateMenu(GameObject Menu)
    {
        Menu.SetActive(true);
    }

    /// <summary>
    /// Hide Menu Object
    /// </summary>
    /// <param name="Menu">UI Gameobject we want to hide</param>
    public void DeactivateMenu(GameObject Menu)
    {
        Menu.SetActive(false);
    }

    /// <summary>
    /// The FTP Server IP
    /// </summary>
    private string FTPIP;

    /// <summary>
    /// Client Set the FTP IP
    /// </summary>
    /// <param name="Input">The Input Text</param>
    public void SetIP(InputField Input)
    {
        // This is held only in memory and read when UploadOutput creates the client.
        FTPIP = Input.text;
    }

    /// <summary>
    /// The FTP Server User
    /// </summary>
    private string FTPUser;

    /// <summary>
    /// Client Set the FTP Uer
    /// </summary>
    /// <param name="Input">The Input Text</param>
    public void SetUser(InputField Input)
    {
        FTPUser = Input.text;
    }

    /// <summary>
    /// The FTP Server Pass
    /// </summary>
    private string FTPPass;
    
    /// <summary>
    /// Client Set the FTP Pass
    /// </summary>
    /// <param name="Input">The Input Text</param>
    public void SetPass(InputField Input)
    {
        FTPPass = Input.text;
    }

    /// <summary>
    /// FTP Server that we will send Data to
    /// </summary>
    private ftp FTPClient;

    /// <summary>
    /// Set by UploadOutput when it has to save first
    /// </summary>
    private bool UploadAfterSave;

    /// <summary>
    /// Send the Line Data via FTP
    /// </summary>
    public void UploadOutput()
    {
        // If we don't have a last save, then save first; SaveFile uploads once it is written
        if (!PlayerPrefs.HasKey("LastSave"))
        {
            UploadAfterSave = true;
            SaveData();
            return;
        }
        
        // Get File Name of what we want to upload
        string FileName = "";
        
        // Iterate through selection
        for (int i = SimpleFileBrowser.FileBrowser.Result.Length - 1; i >= 0; i--)
        {
            // If we reach a \ then finish
            if (SimpleFileBrowser.FileBrowser.Result.ToCharArray()[i] == '\\')
                break;
            
            // Add char to string
            FileName = SimpleFileBrowser.FileBrowser.Result.ToCharArray()[i] + FileName;
        }

        // Open new ftp server pass in
        FTPClient = new ftp(FTPIP, FTPUser, FTPPass);
        
        // Upload
        FTPClient.upload(FileName, PlayerPrefs.GetString("LastSave"));
        
        // Close Server
        FTPClient = null;
    }

    /// <summary>
    /// Set the Data we want to save
    /// </summary>
    /// <param name="Setting">The Index in the OutputType Enum</param>
    public void SetOutputSetting(int Setting)
    {
        // The UI integer maps through OutputType's explicit values, 0 for Raw and 1 for CircleCal.
        SaveFiles = (OutputType)Setting;
    }

    /// <summary>
    /// Keyboard Shorcut Save
    /// </summary>
    private void KeySave()
    {
        // Save in Previous Location if possible, otherwise ask
        if (PlayerPrefs.HasKey("AutoSave"))
        {
            // Save
            File.WriteAllText(PlayerPrefs.GetString("AutoSave") + "_XYAct.txt", SaveOut(true));
            // Ctrl+S reuses the path from the last save dialog and writes the raw "_XYAct.txt"
            // file and the arc ".txt" file side by side.
            File.WriteAllText(PlayerPrefs.GetString("AutoSave") + ".txt", SaveOut(false));
        }
        else
            SaveData();
    }

    /// <summary>
    /// Save the Data as Selected DIR
    /// </summary>
    public void SaveData()
    {
        // Dissable Erase Tool
        mode = Mode.None;

        // Start the Couritine to make the Save
        StartCoroutine(SaveFile());
    }

    /// <summary>
    /// Save the line data as a file
    /// </summary>
    /// <returns>IEnumerator to the Save Screen</returns>
    IEnumerator SaveFile()
    {
        // This save uploads too if UploadOutput asked for it
        bool Upload = UploadAfterSave;
        UploadAfterSave = false;

        // Empty path means no directory, Save Dialog
        yield return SimpleFileBrowser.FileBrowser.WaitForSaveDialog(false, "", "Save Path", "Save");

        // Check for Succsess and selected file
        if (SimpleFileBrowser.FileBrowser.Success && SimpleFileBrowser.FileBrowser.Result.Length > 0)
        {
            // Should save
            SaveCheck();

            // Save in Prefs as Auto Save path
            PlayerPrefs.SetString("AutoSave", SimpleFileBrowser.FileBrowser.Result);

            // Upload the file just written
            if (Upload)
                UploadOutput();
        }
    }

    /// <summary>
    /// Save the Line Data in the Correct Format
    /// </summary>
    private void SaveCheck()
    {
        // Save Opened File Route
        File.WriteAllText(SimpleFileBrowser.FileBrowser.Result + "_XYAct.txt", SaveOut(true));
        // LastSave is set twice. The second write leaves it on the ".txt" arc file, and that path
        // is what UploadOutput passes to the upload.
        PlayerPrefs.SetString("LastSave", SimpleFileBrowser.FileBrowser.Result + "_XYAct.txt");

        File.WriteAllText(SimpleFileBrowser.FileBrowser.Result + ".txt", SaveOut(false));
        PlayerPrefs.SetString("LastSave", SimpleFileBrowser.FileBrowser.Result + ".txt");
    }

    /// <summary>
    /// Save with Raw Data and Processed data
    /// </summary>
    /// <returns>The data to write</returns>
    private string SaveOut(bool Raw)
    {
        // Declare Write Handle
        string WriteOut = Line.positionCount.ToString() + " \n";
        
        // Save Raw Data
        if (Raw == true)
            for (int i = 0; i < Line.positionCount; i++)
            {
                // The raw block is positionCount followed by x, y and z of each point on separate
                // lines, the layout LoadIn reads back. Point i (from 1) sits on lines 3i - 2 to
                // 3i, so 2 points give 7 lines. Numbers are written and parsed with the current
                // culture.
                WriteOut += Line.GetPosition(i).x + " \n";
                WriteOut += Line.GetPosition(i).y + " \n";
                WriteOut += Line.GetPosition(i).z + " \n";
            }
        
        // Calculate Data before
        else
        {
            // The count written above is positionCount, which generally differs from the number of
            // arc entries.
            GenerateCircleData();
            // Save Cal LastData
            for (int i = 0; i < Data.Count; i++)
            {
                WriteOut += Data[i].GetAllData() + " \n";
            }
        }

        // Add White Space
        WriteOut += "\n" + Line.positionCount.ToString() + " ";

        // If saving Raw data
        if (Raw == true)
            for (int i = 0; i < Line.positionCount; i++)
            {
                // A second copy of the same values follows on one space-separated line after a
                // blank line. LoadIn reads only the first block.
                WriteOut += Line.GetPosition(i).x + " ";
                WriteOut += Line.GetPosition(i).y + " ";
                WriteOut += Line.GetPosition(i).z + " ";
            }
        else
        // Generate cal data in new line
        {
            // Data is rebuilt here with the same result as above, since the line has not changed
            // in between.
            GenerateCircleData();
            // Save Cal Data
            for (int i = 0; i < Data.Count; i++)
            {
                WriteOut += Data[i].GetAllDataLine() + " ";
            }
        }

        return WriteOut;
    }

    /// <summary>
    /// Ask to Select a point file
    /// </summary>
    public void LoadData()
    {
        // Dissable Erase Tool
        mode = Mode.None;

        // Start the Couritine to make the Load
        StartCoroutine(LoadFile());
    }

    /// <summary>
    /// Get the Path to Load from
    /// </summary>
    /// <returns>IEnumerator to show the load dialog</returns>
    IEnumerator LoadFile()
    {
        // Empty path means no directory, Load Dialog
        yield return SimpleFileBrowser.FileBrowser.WaitForLoadDialog(false, "", "Load _XYAct.txt Path", "Load");

        // Check for Succsess and selected file
        if (SimpleFileBrowser.FileBrowser.Success && SimpleFileBrowser.FileBrowser.Result.Length > 0)
        {
            // Load here
            LoadIn(File.ReadAllLines(SimpleFileBrowser.FileBrowser.Result));
        }
    }

    /// <summary>
    /// Load Data into the system
    /// </summary>
    /// <param name="Data">String Data to load</param>
    private void LoadIn(string[] Data)
    {
        /*
         * Format:
         *      COUNT
         *      X1
         *      Y1
         *      Z1
         *      X2
         *      Y2
         *      Z2
         *      X3
         *      Y3
         *      Z3
         *      ...
        */

        // Get and Set Length
        Line.positionCount = int.Parse(Data[0]);

        // Get Vectors
        for (int i = 1; i <= Line.positionCount; i++)
        {
            // Create Vec3 From three sets of data
            Vector3 Vec = new Vector3(float.Parse(Data[(i * 3) - 2]), float.Parse(Data[(i * 3) - 1]), float.Parse(Data[(i * 3)]));

            // Set Pos
            Line.SetPosition(i - 1, Vec);
        }
    }

    /// <summary>
    /// Get circles and acts
    /// </summary>
    private void GenerateCircleData()
    {
        GenerateDataPoints();
    }

    /// <summary>
    /// Calculate the curve data from the points of the line
    /// </summary>
    private void GenerateDataPoints()
    {
        // Get Points
        Vector3[] Points = GetPoints();

        // If division
        Data = new List<CemiCurveData>();
        // Each arc is built from three consecutive points v, v + 1 and v + 2, with v + 3 used only
        // to pick the turn direction. The loop steps by 2, so neighbouring arcs share an end
        // point, and it stops once v + 3 is past the end. For example, 6 points give arcs over 0–2
        // and 2–4. The angle comes from the chord length d and radius r by the law of cosines, cos
        // θ = (2r² − d²) / (2r²), converted to degrees. For example, r = 1 and d = √2 give 90.
        // Acos returns NaN when rounding pushes that value outside [-1, 1].
        for (int v = 0; v < Points.Length; v += 2)
        {
            // Create Data
            if (v + 3 < Points.Length)
            {
                //Get Circle Data
                CData CircleData = findCircle(Points[v].x, Points[v].y, Points[v + 1].x, Points[v + 1].y, Points[v + 2].x, Points[v + 2].y);

                // Get Angle
                CemiCurveData Arc = new CemiCurveData((AngleFromCirclePoints(Points[v], Points[v + 2], (float)CircleData.Radius) *

                // Get Relative dir
                // & Add Act amount
                    Relative(Points[v], CircleData.Center, Points[v + 3])), (float)CircleData.Radius, Points[v + 2].z);

                // When the middle point carries an action, the arc is split there into two arcs on
                // the same circle, so that action is emitted at its own point. Otherwise a single
                // arc carries only the end point's action.
                if (Points[v + 1].z != 0)
                {
                    // Both halves take their sign from the same point v + 3 as the whole arc, so
                    // they always turn the same way.
                    float Angle1 = AngleFromCirclePoints(Points[v], Points[v + 1], (float)CircleData.Radius) * Relative(Points[v], CircleData.Center, Points[v + 3]);
                    float Angle2 = AngleFromCirclePoints(Points[v + 1], Points[v + 2], (float)CircleData.Radius) * Relative(Points[v], CircleData.Center, Points[v + 3]);

                    CemiCurveData FirstHalf = new CemiCurveData(Angle1, (float)CircleData.Radius, Points[v + 1].z);
                    CemiCurveData SecondHalf = new CemiCurveData(Angle2, (float)CircleData.Radius, Points[v + 2].z);

                    Data.Add(FirstHalf);
                    Data.Add(SecondHalf);
                }
                else
                    Data.Add(Arc);
            }
        }
    }

    /// <summary>
    /// Drawing gizmos in the scene view
    /// </summary>
    private void OnDrawGizmos()
    {
        // Get Points
        Vector3[] Points = GetPoints();

        // If division
        Data = new List<CemiCurveData>();
        // This mirrors GenerateDataPoints and also replaces Data, so drawing gizmos in the editor
        // rewrites it.
        for (int v = 0; v < Points.Length; v += 2)
        {
            // Draw Radi
            if (v + 3 < Points.Length)
            {
                //Get Circle Data
                CData CircleData = findCircle(Points[v].x, Points[v].y, Points[v + 1].x, Points[v + 1].y, Points[v + 2].x, Points[v + 2].y);

                // Get Angle
                float Angle = AngleFromCirclePoints(Points[v], Points[v + 2], (float)CircleData.Radius) *

                // Get Relative dir
                    Relative(Points[v], CircleData.Center, Points[v + 3]);

                // Add Data
                CemiCurveData Arc = new CemiCurveData(Angle, (float)CircleData.Radius, Points[v + 2].z);

                if (Points[v + 1].z != 0)
                {
                    float Angle1 = AngleFromCirclePoints(Points[v], Points[v + 1], (float)CircleData.Radius) * Relative(Points[v], CircleData.Center, Points[v + 3]);
                    float Angle2 = AngleFromCirclePoints(Points[v + 1], Points[v + 2], (float)CircleData.Radius) * Relative(Points[v], CircleData.Center, Points[v + 3]);

                    CemiCurveData FirstHalf = new CemiCurveData(Angle1, (float)CircleData.Radius, Points[v + 1].z);
                    CemiCurveData SecondHalf = new CemiCurveData(Angle2, (float)CircleData.Radius, Points[v + 2].z);

                    Data.Add(FirstHalf);
                    Data.Add(SecondHalf);
                }
                else
                    Data.Add(Arc);

                // Get Color
                if (Angle > 0)
                    Gizmos.color = Color.green;
                else
                    Gizmos.color = Color.red;

                // Update Color based on Radius
                if (!(double.IsInfinity(CircleData.Radius) || double.IsNaN(CircleData.Radius)))
                {
                    // A finite radius draws the two radii to the arc ends. Collinear points give
                    // an infinite or NaN radius, so a straight yellow chord is drawn instead.
                    Gizmos.color = Color.blue;
                    // The Angle lines
                    Gizmos.DrawLine(CircleData.Center, Points[v + 0]);
                    Gizmos.DrawLine(CircleData.Center, Points[v + 2]);
                }
                else
                {
                    Gizmos.color = Color.yellow;
                    Gizmos.DrawLine(Points[v + 2], Points[v + 0]);
                }
            }
        }
    }

    /// <summary>
    /// Get the Points of the Line
    /// </summary>
    /// <returns>Vector3[] of all unique points, each with its action in z</returns>
    private Vector3[] GetPoints()
    {
        // Get Lines
        List<Vector3> PointList = new List<Vector3>();

        // Iterate from start to end of points and remove overlaps
        if(Line.positionCount > 0)
        {
            // Consecutive points closer than 0.001 to the last kept point are dropped, because
            // coincident points would make findCircle's denominators zero.
            PointList.Add(Line.GetPosition(0));
            for (int i = 1; i < Line.positionCount; i++)
                // Distance Overlap Check
                if (Vector2.Distance(PointList[PointList.Count - 1], new Vector2(Line.GetPosition(i).x, Line.GetPosition(i).y)) > 0.001f)
                    PointList.Add(Line.GetPosition(i));
        }

        Debug.Log("Length: " + PointList.Count.ToString());

        // Return in array
        return PointList.ToArray();
    }
    
    /// <summary>
    /// Get Angle from 2 points and their circle cal
    /// </summary>
    /// <param name="P1">Point 1</param>
    /// <param name="P2">Point 2</param>
    /// <param name="Radius">The Radius of Circle</param>
    /// <returns>Angle in Degrees</returns>
    private float AngleFromCirclePoints(Vector2 P1, Vector2 P2, float Radius)
    {
        // Get Distance
        float dist = Vector2.Distance(P1, P2);
        
        // Formel found on https://www.cuemath.com/measurement/arc-length/ Arc Length
        float val = (2 * Mathf.Pow(Radius, 2) - Mathf.Abs(Mathf.Pow(dist, 2))) / (2 * Mathf.Pow(Radius, 2));
        
        // Inverse Cos to get angle
        return Mathf.Rad2Deg * Mathf.Acos(val);
    }

    /// <summary>
    /// Get the Relative side points are from another
    /// </summary>
    /// <param name="P1">Point 1</param>
    /// <param name="P2">Point 2</param>
    /// <param name="P3">Point which we check with</param>
    /// <returns>Sign of int</returns>
    private float Relative(Vector2 P1, Vector2 P2, Vector2 P3)
    {
        // This is the sign of the 2D cross product (P2 - P1) × (P3 - P1), positive when P3 lies
        // left of the direction P1→P2. Mathf.Sign returns 1 for zero, so a point exactly on that
        // line counts as positive. Example: P1 (0,0), P2 (1,0) and P3 (0,1) give 1.
        return Mathf.Sign((P2.x - P1.x) * (P3.y - P1.y) - (P2.y - P1.y) * (P3.x - P1.x));
    }

    // Formel https://www.geeksforgeeks.org/equation-of-circle-when-three-points-on-the-circle-are-given/
    /// <summary>
    /// Find circle data from 3 points on line
    /// </summary>
    /// <param name="x1">Points X1</param>
    /// <param name="y1">Points Y1</param>
    /// <param name="x2">Points X2</param>
    /// <param name="y2">Points Y2</param>
    /// <param name="x3">Points X3</param>
    /// <param name="y3">Points Y3</param>
    /// <returns>Circle Data in CData</returns>
    CData findCircle(float x1, float y1, float x2, float y2, float x3, float y3)
    {
        // This solves the circle x² + y² + 2gx + 2fy + c = 0 through the three points, giving
        // centre (-g, -f) and radius sqrt(g² + f² - c). Collinear points make both denominators
        // zero, so the centre and radius come out infinite or NaN. Example: (1,0), (0,1) and
        // (-1,0) give g = 0, f = 0 and c = -1, so the centre is (0,0) and the radius is 1.
        float x12 = x1 - x2;
        float x13 = x1 - x3;

        float y12 = y1 - y2;
        float y13 = y1 - y3;

        float y31 = y3 - y1;
        float y21 = y2 - y1;

        float x31 = x3 - x1;
        float x21 = x2 - x1;

        // x1^2 - x3^2
        float sx13 = Mathf.Pow(x1, 2) - Mathf.Pow(x3, 2);

        // y1^2 - y3^2
        float sy13 = Mathf.Pow(y1, 2) - Mathf.Pow(y3, 2);

        float sx21 = Mathf.Pow(x2, 2) - Mathf.Pow(x1, 2);
        float sy21 = Mathf.Pow(y2, 2) - Mathf.Pow(y1, 2);

        // Calculate
        float f = ((sx13) * (x12)
                + (sy13) * (x12)
                + (sx21) * (x13)
                + (sy21) * (x13))
                / (2 * ((y31) * (x12) - (y21) * (x13)));
        float g = ((sx13) * (y12)
                + (sy13) * (y12)
                + (sx21) * (y13)
                + (sy21) * (y13))
                / (2 * ((x31) * (y12) - (x21) * (y13)));

        // c comes from requiring the first point to satisfy the circle equation once g and f are
        // known.
        float c = -Mathf.Pow(x1, 2) - Mathf.Pow(y1, 2) - 2 * g * x1 - 2 * f * y1;

        // Calculate Pos
        float p = -g;
        float q = -f;

        // Calculate Radius
        double Radius = Mathf.Sqrt(p * p + q * q - c);

        return new CData(new Vector2(p, q), Radius);
    }

    /// <summary>
    /// Simplify the Line while keeping the act points
    /// </summary>
    public void SimplifyLine()
    {
        // Get Required Points
        List<Vector3> RequiredPoints = new List<Vector3>();
        // Points with an action are collected before z is cleared, then reinserted by TransferActs
        // after simplification.
        for (int i = 0; i < Line.positionCount; i++)
            if (Line.GetPosition(i).z != 0)
                RequiredPoints.Add(Line.GetPosition(i));
        
        // Get Array of Positions
        Vector3[] LinePoints = new Vector3[Line.positionCount];
        Line.GetPositions(LinePoints);
        // Remove Z so out of scope
        for (int i = 0; i < LinePoints.Length; i++)
            LinePoints[i].z = 0;

        // Simplify Lines
        List<Vector3> SimLines = new List<Vector3>();
        // The tolerance is 0.5 world units. The output is reversed below if it runs end to start
        // compared with the original first point.
        LineUtility.Simplify(LinePoints.ToList(), 0.5f, SimLines);

        // Set pos
        Line.positionCount = SimLines.Count + RequiredPoints.Count;
        
        // Check Direction
        if (SimLines.Count > 0 && Vector3.Distance(SimLines[SimLines.Count - 1], LinePoints[0]) < Vector3.Distance(SimLines[0], LinePoints[0]))
            SimLines.Reverse();
        
        // Set positions
        Line.SetPositions(SimLines.ToArray());

        // Pass act points across
        TransferActs(RequiredPoints, 0.5f);
    }

    /// <summary>
    /// Adjust points to add acts back in
    /// </summary>
    /// <param name="RequiredPoints">The Required Points to add</param>
    /// <param name="thres">The Threashold of Offset</param>
    private void TransferActs(List<Vector3> RequiredPoints, float thres)
    {
        // Get Points of line
        Vector3[] LinePoints = new Vector3[Line.positionCount];
        // Each required point is searched for from the first segment.
        CurrentSection = 0;
        
        // Cycle required points
        for (int i = 0; i < RequiredPoints.Count; i++)
        {
            // Positions are re-read on every pass because each InsertPoint changes the line.
            Line.GetPositions(LinePoints);
            // Inbetween returns the index after the start of the first matching segment, so the
            // point lands between that segment's two ends. After every full miss the threshold
            // doubles (0.5, 1, 2, 4 …), so a far point still finds a segment.
            InsertPoint(RequiredPoints[i], Inbetween(LinePoints, RequiredPoints[i], thres, 2));
        }
    }

    /// <summary>
    /// Find point on line that intersects
    /// </summary>
    /// <param name="SimpleLine">The Simplified Line</param>
    /// <param name="ComplexLinePoint">The Required Point</param>
    /// <param name="thres">Limitation for search</param>
    /// <param name="inc">Increase rate of loosening of search</param>
    /// <returns>Index of point</returns>
    private int Inbetween(Vector3[] SimpleLine, Vector3 ComplexLinePoint, float thres, float inc)
    {
        // Check Each Line Pos
        for (int i = CurrentSection; i < SimpleLine.Length - 1; i++)
            //Look for Collision
            if(IsInLine(SimpleLine[i], SimpleLine[i + 1], ComplexLinePoint, thres, 100))
                return i + 1;

        // If not found, increase threasholds and look again
        return Inbetween(SimpleLine, ComplexLinePoint, thres * inc, inc);
    }

    /// <summary>
    /// Is point on line between A and B
    /// </summary>
    /// <param name="PointA">Line start</param>
    /// <param name="PointB">Line end</param>
    /// <param name="PointCheck">Point To Check if is on line</param>
    /// <param name="thres">Limitation for search</param>
    /// <param name="ratio">Percentage along line</param>
    /// <returns>Bool if true or false</returns>
    private bool IsInLine(Vector3 PointA, Vector3 PointB, Vector3 PointCheck, float thres, float ratio)
    {
        // Check line at percentages
        for (int i = 1; i < ratio; i++)
            // Get is dist is close to being on line
            if (Vector3.Distance(PointA + ((PointB - PointA).normalized * (Vector3.Distance(PointA, PointB) / ratio * i)), PointCheck) < thres)
                return true;
        // This is reached when none of the 99 samples, taken at 1% to 99% along the segment with
        // the ends excluded, lies within thres. On a segment of length 10 the samples are 0.1
        // apart.
        return false;
    }

    /// <summary>
    /// Index of starting index to look at to save processing mid processing
    /// </summary>
    private int CurrentSection;

    /// <summary>
    /// Complicate Line Function, adds a midpoint between each pair of points
    /// </summary>
    public void ComplicateLine()
    {
        // Get Points
        Vector3[] LinePoints = new Vector3[Line.positionCount];
        Line.GetPositions(LinePoints);

        // Get Smoothed Lines
        List<Vector3> ComplicatedPoints = new List<Vector3>();
        
        // Run Through Line and Add points
        for (int i = 0; i < LinePoints.Length - 1; i++)
        {
            // Add Vertex
            ComplicatedPoints.Add(LinePoints[i]);

            // Get Between Points
            Vector3 ActualDir = (new Vector3(LinePoints[i].x, LinePoints[i].y) - new Vector3(LinePoints[i + 1].x, LinePoints[i + 1].y)).normalized;

            // This adds the midpoint of each pair with z = 0, so actions stay only on the original
            // points. n points become 2n - 1. For example, (0,0) and (2,2) gain (1,1).
            ComplicatedPoints.Add(new Vector3(LinePoints[i].x, LinePoints[i].y) - (ActualDir * (Vector3.Distance(new Vector3(LinePoints[i].x, LinePoints[i].y), new Vector3(LinePoints[i + 1].x, LinePoints[i + 1].y)) / 2)));
        }

        // Add Last point
        if (LinePoints.Length > 0)
            ComplicatedPoints.Add(LinePoints[LinePoints.Length - 1]);

        // Set pos
        Line.positionCount = ComplicatedPoints.Count;

        //Set Points
        Line.SetPositions(ComplicatedPoints.ToArray());
    }

    /// <summary>
    /// Simplify + Smooth The Line
    /// </summary>
    public void SmoothLine()
    {
        // Each step clears z for its own processing and then reinserts the action points, so
        // neither step loses them.
        SimplifyLine();
        Smooth();
    }

    /// <summary>
    /// Set AutoFixing
    /// </summary>
    public void AutoSet()
    {
        // When this is on, every left-mouse release runs SmoothLine.
        AutoFix = !AutoFix;
    }

    /// <summary>
    /// General Line Smoothing
    /// </summary>
    private void Smooth()
    {
        // Get Required Points
        List<Vector3> RequiredPoints = new List<Vector3>();
        for (int i = 0; i < Line.positionCount; i++)
            if (Line.GetPosition(i).z != 0)
                RequiredPoints.Add(Line.GetPosition(i));

        // Get All Points
        Vector3[] LinePoints = new Vector3[Line.positionCount];
        Line.GetPositions(LinePoints);
        
        // Remove Z so out of scope
        for (int i = 0; i < LinePoints.Length; i++)
            LinePoints[i].z = 0;

        // Smooth Line
        List<Vector3> SimLines = LineSmoother.SmoothLine(LinePoints, 0.15f).ToList();
        // Actions are reattached here starting from a threshold of 0.1, against 0.5 in
        // SimplifyLine.
        Line.positionCount = SimLines.Count + RequiredPoints.Count;
        
        // Check Direction
        if (SimLines.Count > 0 && Vector3.Distance(SimLines[SimLines.Count - 1], LinePoints[0]) < Vector3.Distance(SimLines[0], LinePoints[0]))
            SimLines.Reverse();
        
        // Set Points
        Line.SetPositions(SimLines.ToArray());

        // Pass Acts Across
        TransferActs(RequiredPoints, 0.1f);
    }

    /// <summary>
    /// Insert a new point element into the Line
    /// </summary>
    /// <param name="Point">The Vector to insert</param>
    /// <param name="index">Index to insert Vector at</param>
    private void InsertPoint(Vector3 Point, int index)
    {
        // Get Point Array
        Vector3[] Points = new Vector3[Line.positionCount];
        // A negative index drops the point, and an index at or past the end appends it.
        Line.GetPositions(Points);
        
        // Conver Array to List
        List<Vector3> FixedPoints = Points.ToList();
        
        // Insert into List
        if (index >= 0)
            if (index < FixedPoints.Count)
                FixedPoints.Insert(index, Point);
            else
                FixedPoints.Add(Point);
        
        // Set Line
        Line.SetPositions(FixedPoints.ToArray());
    }

    /// <summary>
    /// The values are explicit because SetMode casts UI integers; changing them changes which tool
    /// each button selects.
    /// </summary>
    public enum Mode
    {
        Draw = 0,
        Erase = 1,
        SetAct = 2,
        Move = 3,
        None = 4
    }

    /// <summary>
    /// The values are explicit because SetOutputSetting casts UI integers.
    /// </summary>
    public enum OutputType
    {
        Raw = 0,
        CircleCal = 1
    }
}
