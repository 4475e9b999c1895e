/*
 * Drives a path editor: Load pauses time and opens a file dialog, then the chosen text file fills
 * the path's waypoints, the start position and the robot's size before the menus swap and time
 * resumes. Save writes the same layout back, SaveAs and CreateNewFile ask for a path first, and
 * Quit saves before exiting. Each frame the camera rig is rotated, panned and zoomed from mouse
 * input. Helpers find the path midpoint nearest CursorLoc and compare the waypoints either side of
 * an index.
 */
using UnityEngine;
using UnityEngine.UI;
using SimpleFileBrowser;
using System.IO;

using System.Collections.Generic;
using System.Collections;


public class MapMenu : MonoBehaviour
{


	public string TXTPath;
	public PathCurve Path;
	public FollowLine Robot;
	public int MaxPower;


	public GameObject[] MenuCover;
	public GameObject[] GameMenu;
	public Camera camera;
	public GameObject Cam;
	public float Bias;
	public GameObject Cursor;
	public GameObject Feild;
	public Vector3 StartPos;
	public float GridSpacing;
	public Vector3 CursorLoc;
	/// <summary>
	/// Copy of a waypoint array, refilled by CopyArray.
	/// </summary>
	List<Vector4> PWays = new List<Vector4>();
	public int SelectedInd = -1;
	public float Thres;


	private int Index;
	public GameObject StateRobot;
	private int Selection;
	/// <summary>
	/// Marker index last built under StateRobot; Start sets it to -1 so the first UpdateCur always
	/// builds one.
	/// </summary>
	int LastSelection;
	int StartSelcetion;

	void Start()
	{

		LastSelection = -1;
		Load();

	}

	void Update()
	{
		MoveCam();
	}



	IEnumerator SelectFiles()
	{
		// FileBrowser.Success and Result are read only after the dialog closes.
		yield return FileBrowser.WaitForLoadDialog( false, null, "Select TXT Output", "Select" );
		if (FileBrowser.Success)
		{

			TXTPath = FileBrowser.Result;
			Path.Waypoints = ReadTXTFile();
		}
		else
		{
			DebugDisplayManager.Log("Please Select File");
		}


		// The menus swap and time resumes whether or not a file was chosen.
		SetArray(MenuCover, false);
		SetArray(GameMenu, true);
		UpdateCur(Selection, StateRobot.transform.position);
		Time.timeScale = 1;






	}


	void SetArray(GameObject[] Array, bool State)
	{
		for (int i = 0; i < Array.Length; i++)
		{
			Array[i].SetActive(State);

		}
	}
	public void Load()
	{

		Time.timeScale = 0;
		StartCoroutine(SelectFiles());







	}

	Vector4[] ReadTXTFile()
	{

		string[] lines = System.IO.File.ReadAllLines(TXTPath);

		if(lines.Length != 0)
		{
			// Layout: count N, then N groups of four values (x, y, z, w), then start x and y, then
			// bot size x, y, z. The default text gives N = 2, waypoints (0,0,0,1) and (3,0,0,1),
			// start (16.45, 5.6) and size (1,1,1).
			int Count = int.Parse(lines[0]);
			List<Vector4> Points = new List<Vector4>();
			// i takes 1, 5, 9, ... while below N*4, so exactly N waypoints are read.
			for (int i = 1; i < Count * 4; i += 4)
			{
				Points.Add(new Vector4(float.Parse(lines[i]), float.Parse(lines[i + 1]), float.Parse(lines[i + 2]), float.Parse(lines[i + 3])));

			}

			// Only x and y are stored; the start position's z is 0.
			StartPos = new Vector3(float.Parse(lines[Count * 4 + 1]), float.Parse(lines[Count * 4 + 2]));
			Robot.BotSize = new Vector3(float.Parse(lines[Count * 4 + 3]), float.Parse(lines[Count * 4 + 4]), float.Parse(lines[Count * 4 + 5]));

			return Points.ToArray();
		}
		
		// An empty file gets the default layout and is read again; the second read finds it
		// non-empty.
		System.IO.File.WriteAllText(TXTPath, "2\n0\n0\n0\n1\n3\n0\n0\n1\n16.45\n5.6\n1\n1\n1\n");
		return ReadTXTFile();
	}
	
	public void SaveAs()
    {
		Time.timeScale = 0;
		StartCoroutine(SaveNewFile());
	}

	IEnumerator SaveNewFile()
	{
		yield return FileBrowser.WaitForSaveDialog(false, null, "Create TXT Output", "Create");
		if (FileBrowser.Success)
		{

			// .txt is appended to the chosen name; on cancel the earlier path stays and Save
			// writes to it.
			TXTPath = FileBrowser.Result + ".txt";
		}
		Save();
		Time.timeScale = 1;
	}
    public void Save()
	{





		// Nothing is written while no path is set.
		if (TXTPath.Length != 0)
		{



			// Written in the same order ReadTXTFile expects: the count, four lines a waypoint, then
			// start position and bot size.
			string Data = Path.Waypoints.Length + "\n";
			for (int i = 0; i < Path.Waypoints.Length; i++)
				Data += Path.Waypoints[i].x + "\n" + Path.Waypoints[i].y + "\n" + Path.Waypoints[i].z + "\n" + Path.Waypoints[i].w + "\n";
			System.IO.File.WriteAllText(TXTPath, Data + StartPos.x + "\n" + StartPos.y + "\n" + Robot.BotSize.x + "\n" + Robot.BotSize.y + "\n" + Robot.BotSize.z + "\n");


		}

	}
	
	public void CreateNewFile()
    {
		Time.timeScale = 0;
		StartCoroutine(NewFile());

	}
	
	IEnumerator NewFile()
	{
		yield return FileBrowser.WaitForSaveDialog(false, null, "Create TXT Output", "Create");
		if (FileBrowser.Success)
		{

			TXTPath = FileBrowser.Result + ".txt";
		}


		// Writes the same default layout ReadTXTFile uses; NewFile itself does not load it into
		// the path.
		if (FileBrowser.Success && TXTPath.Length != 0)
		{



			System.IO.File.WriteAllText(TXTPath, "2\n0\n0\n0\n1\n3\n0\n0\n1\n16.45\n5.6\n1\n1\n1\n");


		}
			Time.timeScale = 1;

	}
    public void TestRun()
	{

		Robot.StartRun = !Robot.StartRun;

	}

	public void Quit()
	{

		Save();
		Application.Quit();

	}

	public void UpdateXSize(InputField Size)
	{

		// float.Parse throws on non-numeric text; each of these three handlers changes one axis
		// and keeps the other two.
		Robot.BotSize = new Vector3(float.Parse(Size.text), Robot.BotSize.y, Robot.BotSize.z);


	}

	public void UpdateYSize(InputField Size)
	{

		Robot.BotSize = new Vector3(Robot.BotSize.x, float.Parse(Size.text), Robot.BotSize.z);


	}

	public void UpdateZSize(InputField Size)
	{

		Robot.BotSize = new Vector3(Robot.BotSize.x, Robot.BotSize.y, float.Parse(Size.text));


	}

	void MoveCam()
	{

		if (Input.GetButton("Fire2"))
		{


			// While Fire2 is held, the camera pitches on its own axis and its parent yaws, at Bias
			// / 2 per unit of raw mouse movement.
			Cam.transform.Rotate(-Input.GetAxisRaw("Mouse Y") * (Bias / 2), 0, 0);

			Cam.transform.parent.transform.Rotate(0, Input.GetAxisRaw("Mouse X") * (Bias / 2), 0);





		}
		else if (Input.GetButton("Fire3"))
		{


			// While Fire3 is held, the parent pans along its right and the camera's up axis,
			// opposite to the mouse motion.
			Cam.transform.parent.transform.position += Cam.transform.parent.transform.right * -Input.GetAxisRaw("Mouse X") * Time.deltaTime * (Bias / 2);
			Cam.transform.parent.transform.position += Cam.transform.up * -Input.GetAxisRaw("Mouse Y") * Time.deltaTime * (Bias / 2);

		}
		Ray Dir = camera.ScreenPointToRay(Input.mousePosition);
		// Zoom moves the rig along the ray under the mouse; LeftShift triples the rate. E.g. Bias
		// 2, scroll 0.1, deltaTime 0.02 gives 2 * 0.1 * 10 * 0.02 = 0.04 units.
		float Zoom = Bias * Input.GetAxis("Mouse ScrollWheel") * ((Input.GetKey(KeyCode.LeftShift) ? 30 : 10)) * Time.deltaTime;
		Cam.transform.parent.transform.Translate(Dir.direction * Zoom, Space.World);
	}



	void UpdateCur(int State, Vector3 Pos)
    {
       

        // The marker is rebuilt only when State changes; Destroy takes effect at end of frame, so
        // the index loop still reaches every old child.
        if (State != LastSelection)
        {
			for (int i = 0; i < StateRobot.transform.childCount; i++)
			{


				Destroy(StateRobot.transform.GetChild(i).gameObject);
			}
			Instantiate(Path.Marker[State], StateRobot.transform);

            LastSelection = State;

        }



        // Every child, new or old, is moved to Pos on each call.
        for (int i = 0; i < StateRobot.transform.childCount; i++)
		{

			
			StateRobot.transform.GetChild(i).transform.position = Pos;
		}
	}

	/// <summary>
	///  This checks the distance from the points on the paths to a given threshold
	/// </summary>
	/// <param name="Threshold">Max Value For how far the next point is checked</param>
	/// <returns>Return if Marker State or not. Closest returns -1</returns>
	int CheckDistance(float Threshold)
	{


		// Starting at Threshold, only midpoints nearer than it count; NewPoint becomes a Vector3
		// with z 0, so CursorLoc's z adds to the distance.
		float SmallestValue = Threshold;
		int closest = -1;

		for (int i = 0; i < Path.MidPoints.Length; i++)
		{
			Vector2 NewPoint = new Vector2(Path.MidPoints[i].x, Path.MidPoints[i].y);
			if (Vector3.Distance(NewPoint, CursorLoc) < SmallestValue)
			{
				closest = i;
				SmallestValue = Vector3.Distance(NewPoint, CursorLoc);
			}
		}

		if (closest == -1)
		{
			return -1;
		}

		// A midpoint's z holds the value returned; -1 means none lay within Threshold.
		return (int)Path.MidPoints[closest].z;



	}

	void CopyArray(Vector4[] Arr)
	{

		PWays.Clear();
		for (int i = 0; i < Arr.Length; i++)
		{

			PWays.Add(Arr[i]);
		}


	}

	int CheckOrder(int closest)
	{

		// For an interior index, returns 1 if the cursor is nearer the next waypoint, -1 if nearer
		// the previous, and 0 on a tie (w is dropped); the first, last and out-of-range indices
		// return 1.
		if (closest < Path.Waypoints.Length - 1 && closest > 0)
		{


			if (Vector3.Distance(CursorLoc, Path.Waypoints[closest + 1]) < Vector3.Distance(CursorLoc, Path.Waypoints[closest - 1]))
			{


				return 1;


			}
			else if (Vector3.Distance(CursorLoc, Path.Waypoints[closest + 1]) > Vector3.Distance(CursorLoc, Path.Waypoints[closest - 1]))
			{


				return -1;

			}
			return 0;

		}



		return 1;

	}

}
