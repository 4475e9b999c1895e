using UnityEngine;
using UnityEngine.UI;

public class PowerStatus : MonoBehaviour
{

	public int PowerLevel;
	public Sprite[] States;
	public Image Display;
	public GameObject Container;



	// Update is called once per frame, and by PathCurve on each marker it spawns
	public void Update()
    {



		// Levels at or above the sprite count show the last sprite; a negative level is not
		// guarded.
		Display.sprite = PowerLevel >= States.Length ? States[States.Length - 1] : States[PowerLevel];
		// Abs of z keeps the look direction from flipping to face away when the camera turns
		// round.
		Vector3 CameraDirection = new Vector3(Camera.main.transform.right.x, Camera.main.transform.right.y, Mathf.Abs(Camera.main.transform.right.z));
		Container.transform.rotation = Quaternion.LookRotation(CameraDirection);
	}


}
