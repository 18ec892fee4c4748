using System;
using UnityEngine;

namespace SOLTAZO
{
    // The quest giver's view (a child of SOLTAZOQuestGiver): Enter when the player walks into it
    public class SOLTAZOQuestGiverTrigger : TriggerElement, IContactEnter
    {
        public event Action Enter;

        public SOLTAZOQuestGiverTrigger()
        {
            Conditions = TriggerZone.ConditionsEnterPlayerOrPlayerCar;
        }

        public void Active(bool status)
        {
            if (!status)
                state = TriggerZoneState.Exit;
            gameObject.SetActive(status);
        }

        protected override void EnterToTrigger(GameObject sender)
        {
            if (Enter != null) Enter();
        }
    }
}
