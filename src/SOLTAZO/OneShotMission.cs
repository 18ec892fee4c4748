/*
 * Contract of a SOLTAZO mission: its info, change notifications, and calls to start and cancel it.
 */
using UnityEngine.Events;

namespace SOLTAZO
{
    public interface OneShotMission
    {
        SOLTAZOMissionInfo Info { get; }
        event UnityAction Change;
        event UnityAction ChangeState;
        void StartMission();
        void CancelMission();
    }
}
