/*
 * Static message queue shared by all callers: Log appends a line unless an identical one is
 * queued, and EraseMessage removes by index; the display reads the colour and timing.
 */
using System.Collections.Generic;
using UnityEngine;

public static class DebugDisplayManager
{

	public static List<string> Messages = new List<string>();
	public static Color Font;

	public static float DisplayTime = 1;

	public static void Log(string Message)
	{

		if (Messages.Count == 0)
		{

			Messages.Add(Message + "\n");

		}
		else if (!Messages.Contains(Message + "\n"))
		{

			Messages.Add(Message + "\n");

		}

	}

	public static void SetDisplayTime(float T)
	{

		// Zero or negative times are ignored, so the previous DisplayTime stays.
		if(T > 0)
		{


			DisplayTime = T;

		}

	}

	public static void SetColor(Color FontColor)
	{

		Font = FontColor; 

	}

	public static void EraseMessage(int index)
	{

		if(index > -1 && index < Messages.Count)
        {
			Messages.RemoveAt(index);
		}
        

	}


}
