/*
 * Overrides the sprite-swipe and colour-flash coroutines so they keep running while the game is
 * paused. The time scale is read once at the start. If it was zero, waits are done by polling real
 * time, because scaled waits would never finish while the game is paused.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Events;

public class TutorialAnimations : AnimationsInCanvas {

	protected override IEnumerator AnimSwipeImage() {
        // oldTimeScale is captured once, so changing the time scale later does not switch this
        // coroutine between scaled and real-time waits.
        float oldTimeScale = Time.timeScale, betweenTime = 0f, playTime = 0f;
		while (true) {
			// An empty sprite list ends the coroutine.
			if (ListSpriteSwipeImage.Length == 0) {
				break;
			}
			if (RandomSpeed) {
				betweenTime = Random.Range(MinSpeedBetweenAnim, MaxSpeedBetweenAnim);
                playTime = Random.Range(MinSpeedPlayAnim, MaxSpeedPlayAnim);
                // Scaled waits are multiplied by the time scale so they last the same real time.
                // At scale 0.5, a 2-second gap becomes WaitForSeconds(1), which takes 2 real
                // seconds.
                YI_SpeedBetweenAnim = new WaitForSeconds(betweenTime * oldTimeScale);
                YI_SpeedPlayAnim = new WaitForSeconds(playTime * oldTimeScale);
			}
			// The first sprite is shown during the gap between plays, and the rest are played in
			// order.
			Target.sprite = ListSpriteSwipeImage[0];

            if (oldTimeScale > 0.0f) {
                yield return YI_SpeedBetweenAnim;
            }else {
				// Polls real time frame by frame, using the fixed gap or the random gap just
				// chosen.
				float t1 = Time.realtimeSinceStartup + (!RandomSpeed ? SpeedBetweenAnim : betweenTime);
				while (Time.realtimeSinceStartup < t1) {
					yield return null;
				}
			}
			for (int a = 1; a < ListSpriteSwipeImage.Length; a++) {
				Target.sprite = ListSpriteSwipeImage[a];

                if (oldTimeScale > 0.0f) {
                    yield return YI_SpeedPlayAnim;
                }else {
					float t1 = Time.realtimeSinceStartup + (!RandomSpeed ? SpeedPlayAnim : playTime);
					while (Time.realtimeSinceStartup < t1) {
						yield return null;
					}
				}
			}
			// Without Loop, the coroutine stops after one pass.
			if (!Loop) {
				break;
			}
		}
	}
	protected override IEnumerator AnimImageFlashColor() {
        float oldTimeScale = Time.timeScale, betweenTime = 0f, playTime = 0f;
		// Repeats until the coroutine is stopped, switching to EndColor after each gap and back to
		// BeginColor after each play.
		while (true) {
            if (RandomSpeed) {
                // These random waits are not multiplied by the time scale.
                YI_SpeedBetweenAnim = new WaitForSeconds(betweenTime = Random.Range(MinSpeedBetweenAnim, MaxSpeedBetweenAnim));
                YI_SpeedPlayAnim = new WaitForSeconds(playTime = Random.Range(MinSpeedPlayAnim, MaxSpeedPlayAnim));
            }

            if (oldTimeScale > 0.0f) {
                yield return YI_SpeedBetweenAnim;
            }else {
				float t1 = Time.realtimeSinceStartup + (!RandomSpeed ? SpeedBetweenAnim : betweenTime);
				while (Time.realtimeSinceStartup < t1) {
					yield return null;
				}
			}

            Target.color = EndColor;

            if (oldTimeScale > 0.0f) {
                yield return YI_SpeedPlayAnim;
            }else {
				float t1 = Time.realtimeSinceStartup + (!RandomSpeed ? SpeedPlayAnim : playTime);
				while (Time.realtimeSinceStartup < t1) {
					yield return null;
				}
			}

            Target.color = BeginColor;
		}
	}
}
