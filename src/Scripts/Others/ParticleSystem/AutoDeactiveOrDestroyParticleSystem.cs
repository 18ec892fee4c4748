/*
 * Ends a non-looping particle system. When enabled, it starts a countdown from the system's time.
 * Once the countdown is over and no particles remain, it deactivates the GameObject, or destroys
 * it when OnlyDeactivate is false.
 */
using UnityEngine;

/// <summary>
/// стоит на префабах, которые сами умирают (ака не луповые)
/// </summary>
[RequireComponent(typeof(ParticleSystem))]
public class AutoDeactiveOrDestroyParticleSystem : MonoBehaviour
{
    public bool OnlyDeactivate = true;
    private GameObject selfGo;
    private ParticleSystem ps;

    private float timer;

    void Awake()
    {
        selfGo = gameObject;
        ps = GetComponent<ParticleSystem>();
        // A looping system never stops on its own, so the component removes itself and leaves the
        // object alone.
        if (ps.loop)
        {
            Destroy(this);
        }
    }

    void OnEnable()
    {
        // When ps.time is 0, the alive check starts on the first Update.
        timer = ps.time;
    }

	void Update ()
	{
        if (timer <= 0)
        {
            // IsAlive(true) also counts child systems, so the object stays until every child has
            // finished.
            if (!ps.IsAlive(true))
            {
                if (OnlyDeactivate)
                {
                    selfGo.SetActive(false);
                }
                else
                {
                    Destroy(selfGo);
                }
            }
        }
        else
        {
            timer -= Time.deltaTime;
        }
    }
}
