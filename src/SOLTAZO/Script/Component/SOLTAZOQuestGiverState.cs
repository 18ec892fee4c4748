/*
 * States a SOLTAZO quest giver passes through, from init to mission completion.
 */
namespace SOLTAZO
{
    public enum SOLTAZOQuestGiverState
    {
        Init,
        NoReady,
        EmptyMission,
        Ready,
        Wait,
        MissionStart,
        MissionComplete
    }
}
