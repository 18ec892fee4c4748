using UnityEngine;

public static class ControllerTerrain
{
    const float rayHeight = 1000f;

    // height of the first solid surface right under the point (floor under a character)
    public static float GetHeightByRaycast(ref Vector3 pos)
    {
        RaycastHit hit;
        if (Physics.Raycast(pos + Vector3.up, Vector3.down, out hit, rayHeight, queryTriggerInteraction: QueryTriggerInteraction.Ignore))
            return hit.point.y;
        return pos.y;
    }

    // height of the ground at the point's x, z, whatever the point's y
    public static float GetHeight(ref Vector3 pos)
    {
        RaycastHit hit;
        if (Physics.Raycast(new Vector3(pos.x, rayHeight, pos.z), Vector3.down, out hit, rayHeight * 2f, queryTriggerInteraction: QueryTriggerInteraction.Ignore))
            return hit.point.y;
        return pos.y;
    }
}
