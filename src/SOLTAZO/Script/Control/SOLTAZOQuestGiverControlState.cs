namespace SOLTAZO
{
    // Exit is the default: a quest giver can be entered from the start
    public enum SOLTAZOQuestGiverControlState
    {
        Exit,
        /// <summary>
        /// Enter is 1, so a cast int other than 0 or 1 matches neither member.
        /// </summary>
        Enter
    }
}
