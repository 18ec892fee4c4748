using UnityEngine;

public class PoliceShootingEffect : MonoBehaviour 
{
    public Transform What;
    public GameObject PiuPiuGO;
    public AudioSource AS;
    public ParticleSystem PS;

    int i_as;

    void OnEnable ()
    {
        i_as = AudioController.RegisterSource(AS, false);
        timer = Random.Range(1f,2f);
    }
    void OnDisable ()
    {
        AudioController.UnRegisterSource(i_as);
    }

    public void PiuPiu ()
    {
    }

    float timerBetween = 0f;
    float timer = 0f;
    int countPiu = 0;
    void Update ()
    {
        if (countPiu > 0f)
        {
            if (timerBetween <= 0)
            {
                countPiu --;
                AS.PlayOneShot(AS.clip, 1f);
                QuestTutorP1.I.SetVisualHit(What.position);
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
                countPiu = Random.Range(1,3);
            }
            else
            {
                timer -= TimeManager.TimeDeltaTime;
            }
        }
    }
}
