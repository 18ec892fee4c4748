using UnityEngine;
using UnityEngine.Events;

public class ImageViewer:MonoBehaviour
{
	public static ImageViewer I;

	public event UnityAction OnBeginImageShow;
	public event UnityAction OnImageWasShown;

	public RectTransform[] Places;
	RectTransform image;
	float tmpTimer;
	bool isShowing;

	/// <summary>
	/// This overload is ignored while an image is shown. A negative time keeps Update off, so the
	/// image stays until DestroyImage is called.
	/// </summary>
	public void ShowImage (string nameImage, float time, ImageViewerPlace place = ImageViewerPlace.BeforeGamePanel)
	{
		if (!isShowing) {
			if (time < 0) {
				enabled = false;
			} else {
				enabled = true;
				tmpTimer = time;
			}
			Vector2 pos = Vector2.zero;
			CreateImage (nameImage, ref pos, place);
			if (OnBeginImageShow != null)
				OnBeginImageShow ();
		}
	}

	public void ShowImage (string nameImage, Vector2 pos, float time, ImageViewerPlace place = ImageViewerPlace.BeforeGamePanel)
	{
		// Unlike the first overload, this one runs even while an image is shown; CreateImage then
		// destroys the old image in favour of the new one.
		enabled = !(time < 0);
		tmpTimer = time;
		CreateImage (nameImage, ref pos, place);
		if (OnBeginImageShow != null)
			OnBeginImageShow ();
	}

	public void ShowImage (string nameImage, Vector2 pos, float time, Vector3 localScale, ImageViewerPlace place = ImageViewerPlace.BeforeGamePanel)
	{
		enabled = !(time < 0);
		tmpTimer = time;
		CreateImage (nameImage, ref pos, ref localScale, place);
		if (OnBeginImageShow != null)
			OnBeginImageShow ();
	}

	public void ShowImage (RectTransform img, Vector2 pos, float time, Vector3 localScale, ImageViewerPlace place = ImageViewerPlace.BeforeGamePanel)
	{
		if (img == null)
			return;
		enabled = !(time < 0);
		tmpTimer = time;
		CreateImage (img, ref pos, ref localScale, place);
		if (OnBeginImageShow != null)
			OnBeginImageShow ();
	}

	public void DestroyImage ()
	{
		if (isShowing) {
			enabled = false;
			// isShowing is cleared before the event, so a listener that reads GetImage or
			// IsShowing sees null or false.
			isShowing = false;
			if (OnImageWasShown != null)
				OnImageWasShown ();
			Destroy (image.gameObject);
		}
	}

	public void SetImagePosition (Vector2 pos)
	{
		if (isShowing) {
			// The position is local to the chosen Places parent, with z set to 0.
			image.localPosition = new Vector3 (pos.x, pos.y, 0);
		}
	}


	//Properties
	public bool IsShowing {
		get {
			return isShowing;
		}
	}

	public GameObject GetImage {
		get { 
			return isShowing ? image.gameObject : null;
		}
	}

	void Awake ()
	{
		I = this;
		// The component stays disabled until a ShowImage call with a time of zero or more enables
		// the countdown.
		enabled = false;
	}

	void Update ()
	{
		if (isShowing) {
			// Counts down with TimeManager's delta. A time of 0 is destroyed on the first Update
			// after showing.
			if (tmpTimer > 0) {
				tmpTimer -= TimeManager.TimeDeltaTime;
			} else {
				DestroyImage ();
			}
		} else {
			// Turns itself off once nothing is shown, so Update stops running until the next timed
			// show.
			enabled = false;
		}
	}

	private void CreateImage (string nameImage, ref Vector2 pos, ImageViewerPlace place)
	{
		Vector3 v = Vector3.one;
		CreateImage (nameImage, ref pos, ref v, place);
	}

	private void CreateImage (string nameImage, ref Vector2 pos, ref Vector3 localScale, ImageViewerPlace place)
	{

		GameObject obj = Object.Instantiate (PrefabsData.Get (nameImage)) as GameObject;
		RectTransform img = obj.GetComponent<RectTransform> ();//uses name of prefab like prefab
		if (img != null) {
			CreateImage (img, ref pos, ref localScale, place);
		} else {
			if (obj != null)
				Destroy (obj);
			// When the prefab has no RectTransform, the instance is destroyed and the countdown
			// stops, and whatever image was already showing stays.
			enabled = false;
		}
	}

	private void CreateImage (RectTransform img, ref Vector2 pos, ref Vector3 localScale, ImageViewerPlace place)
	{
		// The enum value is the index into Places, so BeforeGamePanel (0) needs at least one
		// entry.
		img.SetParent (Places [(int)place]);
		img.localScale = localScale;
		img.localPosition = new Vector3 (pos.x, pos.y, 0);

		// The old image is destroyed only when it differs, so re-showing the same RectTransform
		// only moves and rescales it.
		if (isShowing && image != img)
			Destroy (image.gameObject);
		image = img;
		isShowing = true;

	}
}
