using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The results card: fills in distance, difficulty and car, renders it to share.png and hides itself.
/// </summary>
public class SharePic : MonoBehaviour {
	public Text distTxt;
	public GameObject[] diffIcons;
	public GameObject[] carIcons;
	public Camera cam;
	public int width = 512, height = 512;

	public string PleaseMakePicForSharing (int dist, int difficult, int car) {
		distTxt.text = dist.ToString ("### ### ### ### ### ##0 M").Trim ();
		ShowOnly (diffIcons, difficult);
		ShowOnly (carIcons, car);

		RenderTexture rt = new RenderTexture (width, height, 24);
		cam.targetTexture = rt;
		cam.Render ();
		RenderTexture.active = rt;
		Texture2D tex = new Texture2D (width, height);
		tex.ReadPixels (new Rect (0, 0, width, height), 0, 0);
		tex.Apply ();
		cam.targetTexture = null;
		RenderTexture.active = null;

		string path = Path.Combine (Application.persistentDataPath, "share.png");
		File.WriteAllBytes (path, tex.EncodeToPNG ());
		gameObject.SetActive (false);
		return path;
	}

	// Only the icon at index stays active; an index past the array's end shows none.
	void ShowOnly (GameObject[] icons, int index) {
		if (icons == null)
			return;
		for (int i = 0; i < icons.Length; i++) {
			if (icons [i])
				icons [i].SetActive (i == index);
		}
	}
}
