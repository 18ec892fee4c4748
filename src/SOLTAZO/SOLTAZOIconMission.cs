namespace SOLTAZO
{
    // int = index in IconsData.Icons
    public enum SOLTAZOIconMission
    {
        /// <summary>
        /// Order must match IconsData.Icons, since GetTaskInfo passes the value on as an int.
        /// </summary>
        Kill = 0,
        Car = 1,
        Cops = 2
    }
}
