using UnityEngine;
public class EditorHealtherTest : MonoBehaviour 
{
    private void Awake()
    {
        Destroy(gameObject);
    }

    [ContextMenu("Kill")]
    public void KillPlayer()
    {
        AboutCar getCmp=PlScrN.CurrentObjectPlayerControl.GetComponent<AboutCar>();
        if (getCmp)
        {
            getCmp.LifeControl.SetDamage(200);
        }
        else
        {
            PlScrN.Info.LifeControl.TakeDamage(200, false, null);
        }
    }
    [ContextMenu("Damage")]
    public void Takedamage()
    {
        AboutCar getCmp = PlScrN.CurrentObjectPlayerControl.GetComponent<AboutCar>();
        if (getCmp)
        {
            getCmp.LifeControl.SetDamage(10);
        }
        else
        {
            PlScrN.Info.LifeControl.TakeDamage(10, false, null);
        }
    }
  }
