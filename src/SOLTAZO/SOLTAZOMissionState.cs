/*
 * Life stages of a SOLTAZO mission, from ready through its outcomes.
 */
namespace SOLTAZO
{
    public enum SOLTAZOMissionState
    {
        Ready,
        Start,
        Complete,
        Fail,
        Cancel
    }
}
