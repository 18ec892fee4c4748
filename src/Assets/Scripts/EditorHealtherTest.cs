/*
 * Context-menu helpers that deal 200 (Kill) or 10 (Damage) damage to the current player. They go
 * through AboutCar.LifeControl when the controlled object has one, else through
 * CurrentPlayer.Info.LifeControl.
 */
using UnityEngine;
public class EditorHealtherTest : MonoBehaviour 
{
    private void Awake()
    {
        // Removes its own GameObject as soon as it wakes.
        Destroy(gameObject);
    }

    [ContextMenu("Kill")]
    public void KillPlayer()
    {
        AboutCar getCmp=CurrentPlayer.CurrentObjectPlayerControl.GetComponent<AboutCar>();
        if (getCmp)
        {
            getCmp.LifeControl.SetDamage(200);
        }
        else
        {
            CurrentPlayer.Info.LifeControl.TakeDamage(200, false, null);
        }
    }
    [ContextMenu("Damage")]
    public void Takedamage()
    {
        AboutCar getCmp = CurrentPlayer.CurrentObjectPlayerControl.GetComponent<AboutCar>();
        if (getCmp)
        {
            getCmp.LifeControl.SetDamage(10);
        }
        else
        {
            CurrentPlayer.Info.LifeControl.TakeDamage(10, false, null);
        }
    }
  }
