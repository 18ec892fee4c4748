/*
 * Whether a SOLTAZO mission runs normally or against a timer.
 */
namespace SOLTAZO
{
    public enum SOLTAZOTypeMissionMod
    {
        Normal,
        Timed
    }
}
