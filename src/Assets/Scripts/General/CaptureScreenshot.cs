/*
 * Pressing Home saves a screenshot at supersize scale under the first screenshot_NNNN.png name not
 * found in the folder above Assets (or the data folder's parent).
 */
using UnityEngine;
using System.IO;

public class CaptureScreenshot : MonoBehaviour
{
	public int supersize = 1;

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Home))
		{
			int fileNameIndex = 0;
			var path = Application.dataPath;
			path = path.IndexOf("Assets") >= 0 ? path.Substring(0, path.IndexOf("Assets")) : Path.GetDirectoryName(path) + "/";

			string fileName = "screenshot_" + fileNameIndex.ToString("0000") + ".png";

			// Counts up from 0000 until a free name is found.
			while (File.Exists(path + fileName))
			{
				fileNameIndex++;
				fileName = "screenshot_" + fileNameIndex.ToString("0000") + ".png";
			}

			Debug.Log("Capture Screenshot: " + path + fileName);

			Application.CaptureScreenshot(fileName, supersize);
		}
	}
}
