/*
 * Plays police gunfire in bursts: after a random 1–2 second pause it fires 1 or 2 shots, each
 * replaying the clip and the particle system and placing a bullet hit at HitPoint through
 * QuestTutorP1.I, so that instance must exist while this runs.
 */
using UnityEngine;

public class PoliceShootingEffect : MonoBehaviour 
{
    public Transform HitPoint;
    public GameObject PiuPiuGO;
    public AudioSource AS;
    public ParticleSystem PS;

    int audioSourceID;

    void OnEnable ()
    {
        // The id is kept so OnDisable can unregister the same source; the first pause is rolled
        // again on each enable.
        audioSourceID = AudioController.RegisterSource(AS, false);
        timer = Random.Range(1f,2f);
    }
    void OnDisable ()
    {
        AudioController.UnRegisterSource(audioSourceID);
    }

    public void PiuPiu ()
    {
    }

    float timerBetween = 0f;
    float timer = 0f;
    int shotsLeft = 0;
    void Update ()
    {
        if (shotsLeft > 0f)
        {
            if (timerBetween <= 0)
            {
                shotsLeft --;
                AS.PlayOneShot(AS.clip, 1f);
                QuestTutorP1.I.SetVisualHit(HitPoint.position);
                PS.Stop();
                PS.Play(true);
                timerBetween = PS.duration + Random.Range(0.05f, 0.01f);
            }
            else
            {
                timerBetween -= TimeManager.TimeDeltaTime;
            }
        }
        else
        {
            if (timer <= 0f)
            {
                timer = Random.Range(1f,2f);
                shotsLeft = Random.Range(1,3);
            }
            else
            {
                timer -= TimeManager.TimeDeltaTime;
            }
        }
    }
}
