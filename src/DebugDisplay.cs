/*
 * Each frame, joins every queued DebugDisplayManager message into one text box in the manager's
 * colour, and drops the oldest message each time DisplayTime seconds pass.
 */
using UnityEngine;
using TMPro;

public class DebugDisplay : MonoBehaviour
{

	public TextMeshProUGUI Display;

	float TimePassed = 0;

	private void Start()
	{

		DebugDisplayManager.SetColor(Color.red);

	}


	void Update()
	{

		Display.color = DebugDisplayManager.Font;

		string AllMessages = "";

		for (int i = 0; i < DebugDisplayManager.Messages.Count; i++)
		{

			AllMessages += DebugDisplayManager.Messages[i];

		}

		Display.text = AllMessages;

		if(TimePassed >= DebugDisplayManager.DisplayTime)
		{
			
			DebugDisplayManager.EraseMessage(0);
			TimePassed = 0;

		}

		TimePassed += Time.deltaTime;

	}
}
