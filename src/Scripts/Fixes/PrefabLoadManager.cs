/*
 * Unity component whose Start and Update callbacks are empty, so it has no effect.
 */
using UnityEngine;

public class PrefabLoadManager : MonoBehaviour
{
   void Start()
   {
   }

   void Update()
   {
      
   }
}
