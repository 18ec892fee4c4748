/*
 * Rocks a UI Image about z between two angle limits and cycles its sprites while enabled. Each
 * enable resets the rotation captured in Awake and restarts Animate.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ImageRotator : MonoBehaviour
{
    private Image image;
    public Sprite[] AnimationSprites;
    private Quaternion startRotation;

    private float dx;
    private RectTransform imageRect;

    readonly float minDx = 130f;
    readonly float maxDx = 160f;
    YieldInstruction yi;

    void Awake()
    {
        image = GetComponent<Image>();
        imageRect = image.rectTransform;
        startRotation = imageRect.localRotation;
    }

    void OnEnable()
    {
        imageRect.localRotation = startRotation;

        // Started by name, so StopCoroutine with the same string in OnDisable can stop it.
        StartCoroutine("Animate");
    }

    void OnDisable()
    {
        StopCoroutine("Animate");
    }

    IEnumerator Animate()
    {
        dx = imageRect.rotation.eulerAngles.z;

        float startTime = 0;
        float maxTime = 2.5f;
        yi = new WaitForSeconds(Time.deltaTime);
        int curAnimSprite = 0;
        yield return yi;
        while (true)
        {
            
            // maxTime is the per-tick step in degrees. Example: dx 160 plus 2.5 gives 162.5, past
            // 160, so the step turns to -2.5.
            imageRect.Rotate(0, 0, maxTime);
            dx += maxTime;

            if (dx > maxDx || dx < minDx)
            {
                maxTime = -maxTime;
            }

            startTime += Time.deltaTime;

            // The sprite advances once 0.2 s of frame time has built up, wrapping back to index 0.
            if (startTime >= 0.2f)
            {
                ++curAnimSprite;
                if (curAnimSprite >= AnimationSprites.Length)
                {
                    curAnimSprite = 0;
                }
                image.sprite = AnimationSprites[curAnimSprite];
                startTime = 0;
            }

            yield return yi;
        }
    }
}
