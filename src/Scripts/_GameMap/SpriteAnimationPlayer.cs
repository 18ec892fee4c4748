/*
 * Plays one looping sprite effect chosen by TA. The effects swap sprites on Target, flash colours,
 * or enable or highlight the ListImage renderers in turn. Others move Target around a circle with
 * a travelling highlight, or pulse the scale with the map zoom. PlayAnim starts the coroutine for
 * the current TA by name, and StopAnim stops the one for the current TA, so TA should stay the
 * same while an effect runs. OnEnable starts playback when PlayOnEnable is set, and OnDisable
 * stops it.
 */
using UnityEngine;
using System.Collections;

public class SpriteAnimationPlayer :MonoBehaviour 
{
    #region Vars
    //Сама картинка, которая будет мигать, к примеру
    public SpriteRenderer Target;
    /// <summary>
    /// No and SwipeImageWithDisable have no coroutine in PlayAnim, so choosing them plays nothing.
    /// </summary>
    public enum TypeAnimation {No, SwipeImage, SwipeImageWithDisable, FlashColor, SequentialEnableImage, SequentialFlashColorSomeImage, UniqueAnim1, ShrinkEnlarge}
    //Лист спрайтов, по котор. будет переключаться
    /// <summary>
    /// Анимации, требующие ListSpriteSwipeImage: SwipeImage.
    /// </summary>
    public Sprite[] ListSpriteSwipeImage;
    /// <summary>
    /// Анимации, требующие ListImage: SequentialEnableImage
    /// </summary>
    public SpriteRenderer[] ListImage;

    public float[] PosForUniqueAnim1;
    //Выбранный тип анимации для объекта
    public TypeAnimation TA;



    /// <summary>
    /// Read at the end of each cycle, or each frame in ShrinkEnlarge; when false, a running effect
    /// finishes its current cycle and stops.
    /// </summary>
    public bool Loop = true;

    //Няшная задержка между CoroutineAnim. Можно самому выставлять, но лучше больше 1/30 сек
    public float SpeedBetweenAnim;
    /// <summary>
    /// Wait in seconds between steps within a cycle; SpeedBetweenAnim is the pause at the start of
    /// each cycle.
    /// </summary>
    public float SpeedPlayAnim = 3f;
    //Рандомная скорость
    public bool RandomSpeed;

    /// <summary>
    /// Used only with RandomSpeed: at the start of every cycle, each wait is drawn with
    /// Random.Range from its Min/Max pair.
    /// </summary>
    public float MinSpeedPlayAnim;
    public float MaxSpeedPlayAnim;

    public float MinSpeedBetweenAnim;
    public float MaxSpeedBetweenAnim;
    //Start Animation FlashColor
    public Color BeginColor;
    public Color EndColor;
    //Query optimization
    private YieldInstruction YI_SpeedPlayAnim;
    private YieldInstruction YI_SpeedBetweenAnim;
    //End Query optimization

    public bool PlayOnEnable = true;

    #endregion

    /// <summary>
    /// Only for SequentialFlashColorSomeImage: true jumps back to the first image after the last,
    /// false walks the highlight back down.
    /// </summary>
    public bool CircleAnim = false;

    private bool IsPlaying = false;

    /// <summary>
    /// Restored by StopAnim and at the end of ShrinkEnlarge; ShrinkEnlarge re-reads it when it
    /// starts.
    /// </summary>
    private Vector3 startScale;

    #region Initialize
    //можно сразу выбрать тип анимации в аргументе.
    public SpriteAnimationPlayer(TypeAnimation type = TypeAnimation.No) {
        TA = type;
    }

    void Awake() {
        // Only SwipeImage falls back to this object's SpriteRenderer, and with none found the
        // component removes itself.
        if (TA == TypeAnimation.SwipeImage) {
            if (Target == null) {
                Target = GetComponent<SpriteRenderer>();
            }
            if (Target == null) {
                Destroy(this);
            }
        }
        // With RandomSpeed on, these stay null until a coroutine draws them; UniqueAnim1 never
        // does, so it then yields null and steps once per frame.
        if (RandomSpeed == false) {
            YI_SpeedPlayAnim = new WaitForSeconds(SpeedPlayAnim);
            YI_SpeedBetweenAnim = new WaitForSeconds(SpeedBetweenAnim);
        }
        startScale = transform.localScale;
    }

    void OnEnable() {
        if (PlayOnEnable) {
            if (IsPlaying == false) {
                PlayAnim();
            }else {
                StopAnim();
                PlayAnim();
            }
        }
    }

    void OnDisable() {
        if (IsPlaying == true) {
            StopAnim();
        }
    }

    #endregion

    public void PlayAnim() {
        if (TA == TypeAnimation.SwipeImage) {
            StartCoroutine("AnimSwipeImage");
        }
        if (TA == TypeAnimation.SequentialEnableImage) {
            StartCoroutine("AnimSequentialEnableImage");
        }
        if (TA == TypeAnimation.FlashColor) {
            StartCoroutine("AnimImageFlashColor");
        }
        if (TA == TypeAnimation.SequentialFlashColorSomeImage) {
            StartCoroutine("SequentialFlashColorSomeImage");
        }
        if (TA == TypeAnimation.UniqueAnim1) {
            StartCoroutine("UniqueAnim1");
        }
        if (TA == TypeAnimation.ShrinkEnlarge) {
            StartCoroutine("ShrinkEnlarge");
        }
        IsPlaying = true;
    }

    public void StopAnim() {
        if (TA == TypeAnimation.SwipeImage) {
            StopCoroutine("AnimSwipeImage");
        }
        if (TA == TypeAnimation.SequentialEnableImage) {
            StopCoroutine("AnimSequentialEnableImage");
        }
        if (TA == TypeAnimation.FlashColor) {
            StopCoroutine("AnimImageFlashColor");
        }
        if (TA == TypeAnimation.SequentialFlashColorSomeImage) {
            StopCoroutine("SequentialFlashColorSomeImage");
        }
        if (TA == TypeAnimation.UniqueAnim1) {
            StopCoroutine("UniqueAnim1");
        }
        if (TA == TypeAnimation.ShrinkEnlarge) {
            StopCoroutine("ShrinkEnlarge");
            transform.localScale = startScale;
        }
        IsPlaying = false;
    }

    IEnumerator ShrinkEnlarge() {
        startScale = transform.localScale;
        while (Loop == true) {
            // PingPong over 0..0.4 gives a factor of 0.8 to 1.2 and back every 0.8 real seconds;
            // with mapScaleFactor 2 the scale swings between 1.6 and 2.4 times startScale.
            transform.localScale = GameMaps.BigMapControl.I.mapScaleFactor * (0.8f + Mathf.PingPong(Time.realtimeSinceStartup, 0.4f)) * startScale;
            yield return null;
        }
        transform.localScale = startScale;
    }

    /// <summary>
    /// Shows sprite 0 for SpeedBetweenAnim, then each following sprite for SpeedPlayAnim; with 3
    /// sprites, 1 s and 0.2 s, a cycle lasts 1 + 0.2 + 0.2 s.
    /// </summary>
    IEnumerator AnimSwipeImage() //эффект прелистывания картинок
    {
        do {
            if (RandomSpeed == true) {
                YI_SpeedBetweenAnim = new WaitForSeconds(Random.Range(MinSpeedBetweenAnim, MaxSpeedBetweenAnim));
                YI_SpeedPlayAnim = new WaitForSeconds(Random.Range(MinSpeedPlayAnim, MaxSpeedPlayAnim));
            }
            Target.sprite = ListSpriteSwipeImage[0];
            yield return YI_SpeedBetweenAnim;
            for (int i = 1; i < ListSpriteSwipeImage.Length; i++) {
                Target.sprite = ListSpriteSwipeImage[i];
                yield return YI_SpeedPlayAnim;
            }
        }
        while (Loop == true);
    }

    /// <summary>
    /// One image at a time holds BeginColor while the one it just left gets EndColor, moving from
    /// first to last.
    /// </summary>
    IEnumerator SequentialFlashColorSomeImage() { //последовательное мигание объектов
        do {
            if (RandomSpeed == true) {
                YI_SpeedBetweenAnim = new WaitForSeconds(Random.Range(MinSpeedBetweenAnim, MaxSpeedBetweenAnim));
                YI_SpeedPlayAnim = new WaitForSeconds(Random.Range(MinSpeedPlayAnim, MaxSpeedPlayAnim));
            }
            ListImage[0].color = BeginColor;
            yield return YI_SpeedBetweenAnim;
            for (int i = 1; i < ListImage.Length; i++) {
                ListImage[i - 1].color = EndColor;
                ListImage[i].color = BeginColor;
                yield return YI_SpeedPlayAnim;
            }
            // The backward walk ends each cycle with image 0 lit, ready for the next pass.
            if (CircleAnim == false) {
                for (int i = ListImage.Length - 1; i > 0; i--) {
                    ListImage[i].color = EndColor;
                    ListImage[i - 1].color = BeginColor;
                    yield return YI_SpeedPlayAnim;
                }
            }else {
                ListImage[ListImage.Length - 1].color = EndColor;
            }
        }
        while (Loop == true);
    }

    IEnumerator UniqueAnim1() {
        int k = 0; //параметр, отвечает за ход мерцающей точки
        float d = 44f; //растояние до центра
        Transform trans = Target.GetComponent<Transform>(); //перемоащемая точка
        Vector3 nPos = trans.localPosition;
        while (true) {
            // a runs from 135 down to -220 in steps of 5, giving 72 steps clockwise around the
            // local origin at radius d, with one SpeedPlayAnim wait each.
            for (int a = 135; a > -225; a -= 5) { //главный цикл вращения
                //a - угол вращения
                float phit = a * Mathf.Deg2Rad;
                nPos.x = d * Mathf.Cos(phit);
                nPos.y = d * Mathf.Sin(phit);
                // True only at 135, 45, -45 and -135, so the highlight moves to the next ListImage
                // entry four times per turn and darkens the previous one, wrapping from the last.
                if ((a % 90 != 0) && (a % 45 == 0) && (a != 0)) {
                    //этот блок кода отвечает за мерцание
                    if (k > 0) {
                        ListImage[k - 1].color = EndColor;
                    }else {
                        ListImage[ListImage.Length - 1].color = EndColor;
                    }
                    ListImage[k].color = BeginColor;
                    k = (k + 1) % (ListImage.Length); //новое значение к
                }
                trans.localPosition = nPos;
                yield return YI_SpeedPlayAnim;
            }
            if (Loop == false) {
                break;
            }
        }
    }

    IEnumerator AnimImageFlashColor() //простое мигание объекта
    {
        do {
            if (RandomSpeed == true) {
                YI_SpeedBetweenAnim = new WaitForSeconds(Random.Range(MinSpeedBetweenAnim, MaxSpeedBetweenAnim));
                YI_SpeedPlayAnim = new WaitForSeconds(Random.Range(MinSpeedPlayAnim, MaxSpeedPlayAnim));
            }
            // Each cycle waits SpeedBetweenAnim in the current colour, shows EndColor for
            // SpeedPlayAnim, then returns to BeginColor.
            yield return YI_SpeedBetweenAnim;
            Target.color = EndColor;
            yield return YI_SpeedPlayAnim;
            Target.color = BeginColor;
        }
        while (Loop == true);
    }

    IEnumerator AnimSequentialEnableImage() //анимация последовательного включения/выключения набора изображений
    {
        // Image 0 stays enabled throughout; each cycle hides the rest, waits SpeedBetweenAnim,
        // then re-enables them one per SpeedPlayAnim wait.
        ListImage[0].enabled = true;
        do {
            if (RandomSpeed == true) {
                YI_SpeedBetweenAnim = new WaitForSeconds(Random.Range(MinSpeedBetweenAnim, MaxSpeedBetweenAnim));
                YI_SpeedPlayAnim = new WaitForSeconds(Random.Range(MinSpeedPlayAnim, MaxSpeedPlayAnim));
            }

            for (int i = 1; i < ListImage.Length; i++) {
                ListImage[i].enabled = false;
            }
            yield return YI_SpeedBetweenAnim;
            for (int i = 1; i < ListImage.Length; i++) {
                ListImage[i].enabled = true;
                yield return YI_SpeedPlayAnim;
            }
        }
        while (Loop == true);
    }

}
