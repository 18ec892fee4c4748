/*
 * Plays one looping UI effect chosen by TA: cycling sprites, flashing between two colors, or
 * pulsing the scale. PlayAnim builds the wait instructions from the fixed speeds unless
 * RandomSpeed is set, then starts the matching coroutine by name. StopAnim stops all three
 * coroutines by name and restores the saved scale. With PlayOnEnable the effect restarts on each
 * enable and stops on disable. Types other than SwipeImage, FlashColor and ShrinkEnlarge start
 * nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class AnimationsInCanvas : MonoBehaviour
{
    //Картинка на канвасе, которая будет мигать, к примеру
    public Image Target;
    public enum TypeAnimation {No, SwipeImage, SwipeImageWithDisable, FlashColor, SequentialEnableImage, SequentialFlashColorSomeImage, UniqueAnim1, ShrinkEnlarge}
    //Лист спрайтов, по котор. будет переключаться
    public Sprite[] ListSpriteSwipeImage;
    //Выбранный тип анимации для объекта
    public TypeAnimation TA;

    public bool Loop = true;

    public float SpeedBetweenAnim;
    public float SpeedPlayAnim = 3f;
    //Рандомная скорость
    public bool RandomSpeed;

    public float MinSpeedPlayAnim;
    public float MaxSpeedPlayAnim;

    public float MinSpeedBetweenAnim;
    public float MaxSpeedBetweenAnim;
    //Start Animation FlashColor
    public Color BeginColor;
    public Color EndColor;

    protected YieldInstruction YI_SpeedPlayAnim;
    protected YieldInstruction YI_SpeedBetweenAnim;

    public bool PlayOnEnable = true;

    private bool IsPlaying = false;
    private Vector3 startScale;

    void Awake() {
        if (Target == null) {
            Target = GetComponent<Image>();
        }
        // Saved once, so StopAnim and ShrinkEnlarge can return to the scale the object had at
        // Awake.
        startScale = transform.localScale;
    }

    void OnEnable() {
        if (PlayOnEnable) {
            if (IsPlaying == true) {
                StopAnim();
            }
            PlayAnim();
        }
    }

    void OnDisable() {
        if (IsPlaying == true) {
            StopAnim();
        }
    }

    public void PlayAnim() {
        if (RandomSpeed == false) {
            // Built here only for fixed speeds; with RandomSpeed the coroutines pick new random
            // waits at the start of each pass.
            YI_SpeedPlayAnim = new WaitForSeconds(SpeedPlayAnim);
            YI_SpeedBetweenAnim = new WaitForSeconds(SpeedBetweenAnim);
        }
        if (TA == TypeAnimation.SwipeImage) {
            StartCoroutine("AnimSwipeImage");
        }
        if (TA == TypeAnimation.FlashColor) {
            StartCoroutine("AnimImageFlashColor");
        }
        if (TA == TypeAnimation.ShrinkEnlarge) {
            StartCoroutine("ShrinkEnlarge");
        }
        IsPlaying = true;
    }

    public void StopAnim() {
        StopCoroutine("AnimSwipeImage");
        StopCoroutine("AnimImageFlashColor");
        StopCoroutine("ShrinkEnlarge");
        if (IsPlaying == true) {
            transform.localScale = startScale;
        }
        IsPlaying = false;
    }

    IEnumerator ShrinkEnlarge() {
        while (Loop == true) {
            // PingPong over 0.4 gives a factor between 0.8 and 1.2. E.g. at 0.4 s of real time the
            // factor is 1.2, and at 0.8 s it is back to 0.8. Real time keeps the pulse running
            // when timeScale is zero.
            transform.localScale = (0.8f + Mathf.PingPong(Time.realtimeSinceStartup, 0.4f)) * startScale;
            yield return null;
        }
        transform.localScale = startScale;
    }

    protected virtual IEnumerator AnimSwipeImage() //эффект прелистывания картинок
    {
        do {
            if (RandomSpeed == true) {
                YI_SpeedBetweenAnim = new WaitForSeconds(Random.Range(MinSpeedBetweenAnim, MaxSpeedBetweenAnim));
                YI_SpeedPlayAnim = new WaitForSeconds(Random.Range(MinSpeedPlayAnim, MaxSpeedPlayAnim));
            }
            // Sprite 0 is held for the between wait, then sprites 1 onward each for the play wait;
            // e.g. with three sprites, one pass shows 0, 1, 2.
            Target.sprite = ListSpriteSwipeImage[0];
            yield return YI_SpeedBetweenAnim;
            for (int i = 1; i < ListSpriteSwipeImage.Length; i++) {
                Target.sprite = ListSpriteSwipeImage[i];
                yield return YI_SpeedPlayAnim;
            }
        }
        while (Loop == true);
    }

    protected virtual IEnumerator AnimImageFlashColor() //простое мигание объекта
    {
        do {
            if (RandomSpeed == true) {
                YI_SpeedBetweenAnim = new WaitForSeconds(Random.Range(MinSpeedBetweenAnim, MaxSpeedBetweenAnim));
                YI_SpeedPlayAnim = new WaitForSeconds(Random.Range(MinSpeedPlayAnim, MaxSpeedPlayAnim));
            }
            // Each pass waits the between time on the current color, shows EndColor for the play
            // time, then returns to BeginColor.
            yield return YI_SpeedBetweenAnim;
            Target.color = EndColor;
            yield return YI_SpeedPlayAnim;
            Target.color = BeginColor;
        }
        while (Loop == true);
    }
}
