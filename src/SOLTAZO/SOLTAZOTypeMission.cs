namespace SOLTAZO
{
    // KillingPeople and CrushTruck ints pick the kill test (SOLTAZOMissionGeneration.GetConditionsPeopleKilling)
    public enum SOLTAZOTypeMission
    {
        KillingPeople = 0,
        CrushTruck = 1,
        /// <summary>
        /// The rest take 2 to 5 in order, so inserting one shifts them.
        /// </summary>
        StealingCars,
        Survival,
        Courier,
        Rampage
    }
}
