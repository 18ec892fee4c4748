/*
 * Bends bones toward cutscene targets after the animation has run. The setter methods store the
 * targets and switch each effect on only when its target is non-null. In LateUpdate, after the
 * Animator has posed the skeleton, the head is turned to face lookTarget. The right upper arm is
 * slerped toward handTarget and the hand toward handLookTarget, both by handWeight.
 */
using UnityEngine;

// IK персонажа: правая рука тянется к объекту, голова смотрит на объект (катсцены).
[RequireComponent(typeof(CharAbout))]
public class CharIKControl : MonoBehaviour
{
    Animator anim;
    Transform handTarget, handLookTarget, lookTarget;
    float handWeight;
    bool moveHand, look;

    void Awake()
    {
        anim = GetComponent<Animator>();
    }

    public void MoveRightHandToNewObject(Transform target, Transform lookAt, int weight)
    {
        handTarget = target;
        handLookTarget = lookAt;
        // weight is an int, so the blend is 0 (no effect) or at least 1; Slerp clamps the factor
        // to 1, so any positive weight snaps the bones fully onto their targets.
        handWeight = weight;
        OnMoveRightHandToObject(true);
    }

    public void SetLookAtToNewObject(Transform target)
    {
        lookTarget = target;
        LookToObject(true);
    }

    public void OnMoveRightHandToObject(bool state)
    {
        moveHand = state && handTarget != null;
    }

    public void LookToObject(bool state)
    {
        look = state && lookTarget != null;
    }

    // После анимации доворачиваем кости к целям
    void LateUpdate()
    {
        if (look && lookTarget != null)
        {
            Transform head = anim.GetBoneTransform(HumanBodyBones.Head);
            if (head != null)
                head.LookAt(lookTarget);
        }
        if (moveHand && handTarget != null)
        {
            Transform arm = anim.GetBoneTransform(HumanBodyBones.RightUpperArm);
            if (arm != null)
                arm.rotation = Quaternion.Slerp(arm.rotation, Quaternion.LookRotation(handTarget.position - arm.position), handWeight);
            Transform hand = anim.GetBoneTransform(HumanBodyBones.RightHand);
            if (hand != null && handLookTarget != null)
                hand.rotation = Quaternion.Slerp(hand.rotation, Quaternion.LookRotation(handLookTarget.position - hand.position), handWeight);
        }
    }
}
