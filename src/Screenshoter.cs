/*
 * Captures the main camera into a new texture; in Update one key saves a capture as a PNG and
 * another invokes the action event. The static capture reads transparency through kInstance, set
 * in Awake, so a Screenshoter must have woken before any capture.
 */
using System;
using UnityEngine;

public class Screenshoter : MonoBehaviour
{

	public static Screenshoter kInstance;

	public KeyCode screenshotKey = KeyCode.S;
	public KeyCode actionKey = KeyCode.A;
	public UnityEngine.Events.UnityEvent action;

	public bool transparency;

	public Screenshoter Instance
	{
		get { return kInstance; }
	}

	void Awake()
	{
		kInstance = this;
	}

	void Update()
	{
		if (Input.GetKeyDown(screenshotKey))
		{
			// A timestamp to the second names the file, so two captures in one second write the
			// same path and the later one replaces the earlier.
			string fileName = Application.dataPath + "/../Screenshots/Screenshot_" + DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss") + ".png"; 
			System.IO.FileInfo file = new System.IO.FileInfo(fileName);
			System.IO.Directory.CreateDirectory(file.Directory.FullName);
			Destroy(Screenshoter.SaveScreenshotToFile(fileName));
																									
		}

		if(Input.GetKeyDown(actionKey))
		{
			action.Invoke();
		}
	}

	public static Texture2D TakeScreenShot()
	{
		return Screenshoter.Screenshot();
	}

	private static Texture2D Screenshot()
	{
		int resWidth = Camera.main.pixelWidth;
		int resHeight = Camera.main.pixelHeight;

		Camera cam = Camera.main;
		RenderTexture rt = new RenderTexture(resWidth, resHeight, 32);
		cam.targetTexture = rt;

		Texture2D tex;

		if(kInstance.transparency)
		{
			tex = new Texture2D(resWidth, resHeight, TextureFormat.ARGB32, false);
		}
		else
		{
			tex = new Texture2D(resWidth, resHeight, TextureFormat.RGB24, false);
		}

		Camera.main.Render();

		// ReadPixels copies from the active render texture; the camera target and active texture
		// are then reset so rendering returns to the screen, and the caller owns the returned
		// texture, as the Destroy in Update shows.
		RenderTexture.active = rt;
		tex.ReadPixels(new Rect(0, 0, resWidth, resHeight), 0, 0);
		tex.Apply();
		cam.targetTexture = null;
		RenderTexture.active = null;
		GameObject.Destroy(rt);

		return tex;

	}

	public static Texture2D SaveScreenshotToFile(string fileName)
	{
		Texture2D ss = Screenshot();
		byte[] bytes = ss.EncodeToPNG();
		System.IO.File.WriteAllBytes(fileName, bytes);
		return ss;
	}

	void LateUpdate()
	{
	}

	void OnPostRender()
	{
	}

}
