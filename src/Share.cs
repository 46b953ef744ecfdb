/*
 * Shares the screenshot currently shown by BrickManager's displayer: it writes the texture as a
 * PNG under the persistent data path, opens the native share sheet with the given text, then logs
 * the share to Fabric Answers and Unity Analytics with player, coin and score details.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using System.IO;
using TMPro;
using CloudOnce;

public class Share : MonoBehaviour
{
	public string imageFileName = "image";

	public string defaultTitle = string.Empty;
	public string defaultText = string.Empty;
	public string defaultSubject = string.Empty;

	public void SharePictureWithText(string text)
	{
		string path = Application.persistentDataPath + "/" + imageFileName;
		if (File.Exists(path))
		{
			File.Delete(path);
		}

		// The cast needs the displayed texture to be a Texture2D, where PNG encoding is defined;
		// any other texture type throws InvalidCastException.
		this.SaveImage(
			(Texture2D)BrickManager.Instance.screenshotDisplayer.screeshot.texture,
			path);

		new NativeShare()
				.AddFile(path)
				.SetText(text)
				.SetTitle("Stack Bricks")
			.SetSubject("Proove of Success")
			.Share();

		Fabric.Answers.Answers.LogShare(
			"AndroidShare",
			"GameSucessScreenshot",
			"image",
			null,
			new Dictionary<string, object>
			{
				{"playerID", Cloud.PlayerID},
				{"coins", CoinAttractor.Instance.Coins },
				{"adFreeVersion", CloudVariables.AdFreeVersion},
				{"sessionTime", Time.time },
				{"gameTime", Game.Instance.GameTime },
				{"lastScore", BrickManager.Instance.lastAttemptMarkerLine.Score },
				{"bestScore", BrickManager.Instance.yourBestMarkerLine.Score }
				});

		// Unlike the Answers payload, gameTime here is Time.time, the seconds since startup.
		Analytics.CustomEvent("ShareScreenshot",
				new Dictionary<string, object>
				{
						{"playerID", Cloud.PlayerID},
						{"adFreeVersion", CloudVariables.AdFreeVersion},
						{"gameTime", Time.time},
						{"best", BrickManager.Instance.yourBestMarkerLine.Score }
			});
	}

	private void SaveImage(Texture2D screenshot, string path)
	{
		byte[] screenshotBytes = screenshot.EncodeToPNG();

		File.WriteAllBytes(path, screenshotBytes);
	}
}
