using UnityEngine;

/// <summary>
/// будет дезактивировать систему партиклов, только если она стала лупной и закончилась
/// и нельзя сетать луп, если мы поставили его в false и частицы начали гаснуть
/// </summary>
public class AutoDeactiveLoopParticleSystem : MonoBehaviour
{
    private GameObject selfGo;
    private ParticleSystem ps;

    private float timer;
    private bool loop = true;

    /// <summary>
    /// Without a ParticleSystem the whole GameObject is destroyed.
    /// </summary>
    void Awake()
    {
        selfGo = gameObject;
        ps = GetComponent<ParticleSystem>();
        if (ps == null)
        {
            Destroy (gameObject);
        }
    }

    public bool Loop
    {
        set
        {
            if (loop != value)
            {
                loop = value;
                ps.loop = value;
            }
            // Setting Loop to true, even if it already is, resets the countdown to the system's
            // current time. The countdown only runs while loop is false.
            if (value)
            {
                timer = ps.time;
            }
        }
    }

    void OnDisable()
    {
        // The component is put back to looping when disabled, so the next enable starts looping
        // again.
        loop = true;
        ps.loop = true;
        timer = ps.time;
    }

	void Update ()
	{
        if (loop)
        {
            return;
        }
        if (timer <= 0)
        {
            // After the countdown, the object is deactivated once no particles, children included,
            // are alive.
            if (!ps.IsAlive(true))
            {
                selfGo.SetActive(false);
            }
        }
        else
        {
            timer -= Time.deltaTime;
        }
    }
}
