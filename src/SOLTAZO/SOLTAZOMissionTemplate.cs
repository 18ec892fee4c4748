/*
 * Base for story missions. Assigning State writes it to info, sets StoryQuestController's
 * haveMission, calls AddMission for Start or EndMission for Cancel, Fail and Complete, and then
 * raises ChangeState. Subclasses override the two hooks and call FailMission or CompleteMission.
 * Change is raised through OnChange when mission data such as the timer moves.
 */
using UnityEngine;
using SOLTAZO;
using UnityEngine.Events;

namespace SOLTAZO
{
    public class SOLTAZOMissionTemplate : OneShotMission
    {
        protected SOLTAZOMissionInfo info;

        public event UnityAction Change;
        public event UnityAction ChangeState;

        public SOLTAZOMissionState State
        {
            set
            {
                info.State = value;
                // The setter does not compare with the previous state, so each assignment runs its
                // hook again; a second Fail calls EndMission a second time.
                switch (value)
                {
                    case SOLTAZOMissionState.Cancel:
                        StoryQuestController.I.haveMission = false;
                        EndMission();
                        break;
                    case SOLTAZOMissionState.Start:
                        StoryQuestController.I.haveMission = true;
                        AddMission();
                        break;
                    case SOLTAZOMissionState.Fail:
                        StoryQuestController.I.haveMission = false;
                        EndMission();
                        break;
                    case SOLTAZOMissionState.Complete:
                        StoryQuestController.I.haveMission = false;
                        EndMission();
                        break;

                }
                // Listeners run after the hook, so they see the mission already set up or torn
                // down.
                if (ChangeState != null) ChangeState();
            }
        }

        protected void OnChangeState()
        {
            if (ChangeState != null) ChangeState();
        }

        protected void OnChange()
        {
            if (Change != null) Change();
        }

        public SOLTAZOMissionInfo Info { get { return info; } }

        public void StartMission()
        {
            State = SOLTAZOMissionState.Start;
        }

        public void CancelMission()
        {
            State = SOLTAZOMissionState.Cancel;
        }

        protected virtual void EndMission() { }
        protected virtual void AddMission() { }

        protected void FailMission()
        {
            State = SOLTAZOMissionState.Fail;
        }

        protected void CompleteMission()
        {
            State = SOLTAZOMissionState.Complete;
        }
    }

}
