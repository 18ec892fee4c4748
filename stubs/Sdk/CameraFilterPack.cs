// Stand-in for the Camera Filter Pack image effect TV_80: a component with `enabled`; filters nothing.
using UnityEngine;

public class CameraFilterPack_TV_80 : MonoBehaviour
{
}
