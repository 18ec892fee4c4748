/*
 * Blinks an Image between its starting color and `color`, switching every `timer` seconds for as
 * long as the component is enabled. Nothing blinks if no Image is found on Awake.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ColorBlink : MonoBehaviour
{
	private Image crntImg;

	public Color color;
	private Color clrStart;

	private YieldInstruction wait;
	public float timer = 1f; 

	void Awake()
	{
		crntImg = GetComponent<Image>();
		if(crntImg)
		{
			clrStart = crntImg.color;
		}
	}

	void OnEnable()
	{
		if(crntImg) StartCoroutine( ChangeColor(timer) );
	}

	void OnDisable()
	{
		StopAnimation();
	}

	public void StopAnimation()
	{
		// Stops every coroutine on this component, and the last applied color stays. Re-enabling
		// starts a new cycle that begins with `color`.
		StopAllCoroutines();
	}

	IEnumerator ChangeColor( float time )
	{
		bool showColor = true;
		// The wait object is built once per coroutine and reused each loop, so a change to `timer`
		// takes effect only when the component is enabled again.
		wait = new WaitForSeconds(time);
		while(true)
		{
			yield return wait;
			// showColor starts true, so the first tick after one interval applies `color` and the
			// next one restores clrStart.
			crntImg.color = !showColor? clrStart : color;
			showColor = !showColor;
		}
	}
}
