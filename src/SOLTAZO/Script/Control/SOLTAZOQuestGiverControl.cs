/*
 * Holds one static quest-giver session shared by all givers. Enter accepts a contact only while
 * the state is Exit: it remembers that giver, pauses the game with Time.timeScale 0 and raises
 * Entered. Accept and Cancel restore time scale 1 and return to Exit. OffViewAllQuestGivers is
 * wired to each giver's view; false hides every view and true shows them.
 */
using UnityEngine;
using UnityEngine.Events;
namespace SOLTAZO
{
    public class SOLTAZOQuestGiverControl : MonoBehaviour
    {
        static SOLTAZOQuestGiver questGiver;
        static SOLTAZOQuestGiverControlState state;
        static public event UnityAction<bool> OffViewAllQuestGivers;
        static public event UnityAction<SOLTAZOQuestGiverInfo> Entered;
        static public event UnityAction<SOLTAZOQuestGiverInfo> Change;
        /// <summary>
        /// Static fields and events outlive this component, so they are cleared here; otherwise
        /// handlers from destroyed objects could still be called.
        /// </summary>
        void OnDestroy()
        {
            Change = null;
            Entered = null;
            questGiver = null;
            OffViewAllQuestGivers = null;
            state = SOLTAZOQuestGiverControlState.Exit;
        }
        void Start()
        {
        }
        /// <summary>
        /// Returns false and leaves info untouched when no giver has been entered.
        /// </summary>
        static public bool GetCurrentQuestGiverInfo(ref SOLTAZOQuestGiverInfo info)
        {
            if (questGiver != null)
            {
                info = questGiver.Info;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Expects Enter to have set questGiver first.
        /// </summary>
        static public void AcceptMission()
        {
            Time.timeScale = 1f;
            state = SOLTAZOQuestGiverControlState.Exit;
            questGiver.StartMission();

            if (OffViewAllQuestGivers != null)
                OffViewAllQuestGivers(false);
        }
        static public void CancelMission()
        {
            Time.timeScale = 1f;
            state = SOLTAZOQuestGiverControlState.Exit;
           
           	if (OffViewAllQuestGivers != null)
                OffViewAllQuestGivers(true);
        }
        /// <summary>
        /// Cancels the running mission but leaves the time scale and session state as they are.
        /// </summary>
        static public void SkipMission()
        {
            SOLTAZOMissionControl.CancelMission();
           	if (OffViewAllQuestGivers != null)
                OffViewAllQuestGivers(true);
        }
        static public void RestartMission()
        {
           	if (OffViewAllQuestGivers != null)
            	OffViewAllQuestGivers(false);
        }
        static public void Enter(SOLTAZOQuestGiver quester)
        {
            if (state == SOLTAZOQuestGiverControlState.Exit)
            {
                state = SOLTAZOQuestGiverControlState.Enter;
                questGiver = quester;
                Time.timeScale = 0f;
                if (Entered != null)
                    Entered(quester.Info);
            }
        }
        static public void OnChange(SOLTAZOQuestGiver quester)
        {
            if (Change != null)
                Change(quester.Info);
        }
    }
}
