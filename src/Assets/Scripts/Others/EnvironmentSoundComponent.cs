/*
 * Plays a looping ambient clip at volume 0.7 on a source obtained from AudioController in Start.
 * It stops the clip while the player is in a vehicle and resumes it when the player gets out. The
 * vehicle events are subscribed only while the component is enabled.
 */
using UnityEngine;

public class EnvironmentSoundComponent : MonoBehaviour
{
    public AudioClip citySoundsClip;

    private AudioSource m_City;

    void Start()
    {
        AudioController.RegisterFreeSource(out m_City, false);
        m_City.clip = citySoundsClip;
        // A spatial blend of 0 makes the source fully 2D, so the listener's position doesn't
        // change how it sounds.
        m_City.spatialBlend = 0;
        m_City.loop = true;
        m_City.volume = 0.7f;
        m_City.Play();
    }

    private void OnGetInVehicle(VehicleInfo sender)
    {
        m_City.Stop();
    }

    private void OnGetOutOfVehicle(VehicleInfo sender)
    {
        m_City.Play();
    }

    private void OnEnable()
    {
        PlayerController.I.CarControl.InVehicle += OnGetInVehicle;
        PlayerController.I.CarControl.OutVehicle += OnGetOutOfVehicle;
    }

    private void OnDisable()
    {
        PlayerController.I.CarControl.InVehicle -= OnGetInVehicle;
        PlayerController.I.CarControl.OutVehicle -= OnGetOutOfVehicle;
        
    }
}
