// Stand-in for Unity's Animator: keeps parameters (name and hash share a slot), layer weights and the last state played, plays nothing; written from this project's callers.
// Root motion (deltaPosition, as Unity gives it with or without applyRootMotion) is plain: along the body's forward, the "Forward" parameter times RootMotionSpeed per second.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum HumanBodyBones
    {
        Head = 10,
        RightUpperArm = 14,
        RightHand = 18
    }

    public struct AnimatorStateInfo
    {
        internal int stateHash;
        internal string stateName;
        internal float normalized;
        internal float stateLength;
        internal float stateSpeed;

        public bool IsName(string name)
        {
            if (name == null || stateName == null)
                return false;
            int dot = name.LastIndexOf('.');
            return Animator.StringToHash(name) == stateHash || (dot >= 0 && Animator.StringToHash(name.Substring(dot + 1)) == stateHash);
        }

        public float normalizedTime
        {
            get { return normalized; }
        }

        public float length
        {
            get { return stateLength; }
        }

        public float speed
        {
            get { return stateSpeed; }
        }

        public bool loop
        {
            // Always false in this stub; in Unity it tells whether the state's motion is set to
            // loop.
            get { return false; }
        }
    }

    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        public RuntimeAnimatorController runtimeAnimatorController;

        public AnimatorOverrideController()
        {
        }

        public AnimatorOverrideController(RuntimeAnimatorController controller)
        {
            runtimeAnimatorController = controller;
        }
    }

    public class StateMachineBehaviour : Object
    {

        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }
    }

    public class Animator : Behaviour
    {
        // Every state lasts this many seconds (there are no clips): normalizedTime reaches 1 after it.
        public const float StateLength = 1f;

        class StateRecord
        {
            public int hash;
            public string name;
            public float startTime;
        }

        Dictionary<int, float> floats = new Dictionary<int, float>();
        Dictionary<int, bool> bools = new Dictionary<int, bool>();
        Dictionary<int, int> ints = new Dictionary<int, int>();
        Dictionary<int, float> layerWeights = new Dictionary<int, float>();
        Dictionary<int, StateRecord> states = new Dictionary<int, StateRecord>();
        public RuntimeAnimatorController runtimeAnimatorController;
        public float speed = 1f;
        public bool applyRootMotion;

        // A stable FNV-1a hash: the same name gives the same int in every run.
        public static int StringToHash(string name)
        {
            unchecked
            {
                uint h = 2166136261;
                foreach (char c in name ?? "")
                {
                    h ^= c;
                    h *= 16777619;
                }
                return (int)h;
            }
        }

        public bool isInitialized
        {
            // Always true here, even with no controller set; in Unity it stays false until the
            // Animator has been set up with a controller.
            get { return true; }
        }

        public const float RootMotionSpeed = 5f;

        public Vector3 deltaPosition
        {
            get { return transform.forward * (GetFloat("Forward") * RootMotionSpeed * Time.deltaTime); }
        }

        public void SetFloat(string name, float value)
        {
            floats[StringToHash(name)] = value;
        }

        public void SetFloat(int id, float value)
        {
            floats[id] = value;
        }

        public void SetFloat(string name, float value, float dampTime, float deltaTime)
        {
            // dampTime and deltaTime are ignored, so the value is set at once; Unity moves the
            // parameter toward the value gradually over dampTime.
            SetFloat(name, value);
        }

        public void SetFloat(int id, float value, float dampTime, float deltaTime)
        {
            SetFloat(id, value);
        }

        public float GetFloat(string name)
        {
            return GetFloat(StringToHash(name));
        }

        public float GetFloat(int id)
        {
            return floats.TryGetValue(id, out float v) ? v : 0f;
        }

        public void SetBool(string name, bool value)
        {
            bools[StringToHash(name)] = value;
        }

        public void SetBool(int id, bool value)
        {
            bools[id] = value;
        }

        public bool GetBool(string name)
        {
            return GetBool(StringToHash(name));
        }

        public bool GetBool(int id)
        {
            return bools.TryGetValue(id, out bool v) && v;
        }

        public void SetInteger(string name, int value)
        {
            ints[StringToHash(name)] = value;
        }

        public void SetInteger(int id, int value)
        {
            ints[id] = value;
        }

        public int GetInteger(string name)
        {
            return GetInteger(StringToHash(name));
        }

        public int GetInteger(int id)
        {
            return ints.TryGetValue(id, out int v) ? v : 0;
        }

        // A trigger is a bool that stays set until ResetTrigger (no transition consumes it here).
        public void SetTrigger(string name)
        {
            SetBool(name, true);
        }

        public void SetTrigger(int id)
        {
            SetBool(id, true);
        }

        public void SetLayerWeight(int layerIndex, float weight)
        {
            layerWeights[layerIndex] = weight;
        }

        void Enter(int hash, string name, int layer, float normalizedTime)
        {
            // A negative layer goes to layer 0 here; in Unity, -1 means the first layer that holds
            // the named state.
            if (layer < 0)
                layer = 0;
            if (float.IsNegativeInfinity(normalizedTime) || float.IsNaN(normalizedTime))
                normalizedTime = 0f;
            float elapsed = normalizedTime * StateLength / (speed != 0f ? speed : 1f);
            states[layer] = new StateRecord { hash = hash, name = name ?? "", startTime = Time.time - elapsed };
        }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            Enter(StringToHash(stateName), stateName, layer, normalizedTime);
        }

        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            Enter(stateNameHash, null, layer, normalizedTime);
        }

        public void PlayInFixedTime(string stateName, int layer = -1, float fixedTime = float.NegativeInfinity)
        {
            Enter(StringToHash(stateName), stateName, layer, float.IsNegativeInfinity(fixedTime) ? 0f : fixedTime / StateLength);
        }

        public void PlayInFixedTime(int stateNameHash, int layer = -1, float fixedTime = float.NegativeInfinity)
        {
            Enter(stateNameHash, null, layer, float.IsNegativeInfinity(fixedTime) ? 0f : fixedTime / StateLength);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            var info = new AnimatorStateInfo { stateLength = StateLength, stateSpeed = speed };
            if (states.TryGetValue(layerIndex < 0 ? 0 : layerIndex, out StateRecord s))
            {
                info.stateHash = s.hash;
                info.stateName = s.name;
                info.normalized = (Time.time - s.startTime) * speed / StateLength;
            }
            return info;
        }

        public Transform GetBoneTransform(HumanBodyBones humanBoneId)
        {
            string bone = humanBoneId.ToString();
            Transform suffixed = null;
            foreach (Transform t in GetComponentsInChildren<Transform>(true))
            {
                if (t.name == bone)
                    return t;
                if (suffixed == null && t.name.EndsWith(":" + bone))
                    suffixed = t;
            }
            // With no matching bone this stub returns the Animator's own transform; Unity returns
            // null for a missing bone or a non-humanoid rig.
            return suffixed != null ? suffixed : transform;
        }
    }
}
