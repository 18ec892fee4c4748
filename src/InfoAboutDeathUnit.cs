/*
 * Carries the killer and victim objects of a unit's death to the handlers that receive it.
 */
using UnityEngine;

public class InfoAboutDeathUnit
{
    public GameObject Killer;
    public GameObject Victim;
}
