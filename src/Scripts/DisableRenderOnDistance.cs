/*
 * Turns renderers on or off each frame by comparing the squared distance from the player's
 * controlled object with a stored squared radius. Calc splits the array into a tail of objs.Length
 * mod 20 entries and a head. Update walks the head backwards in unrolled blocks of ten, then a
 * plain loop covers the tail. Each RenderData caches its last written state in isRenderer, so
 * Renderer.enabled is written only when visibility flips.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;

namespace OptimizeOnDistance
{
    public class DisableRenderOnDistance : MonoBehaviour
    {
        [SerializeField]
        private RenderData[] objs;
        /// <summary>
        /// Tail size (objs.Length mod 20) handled by the plain loop, or -1 for an empty array.
        /// </summary>
        private int remainsObjs;
        /// <summary>
        /// Player position and its components, held in fields and reused every frame.
        /// </summary>
        private Vector3 targetPos;
        private Vector3 tmpV3;
        private RenderData currentRod;
        /// <summary>
        /// Index shared by both loops of Update.
        /// </summary>
        private int i;
        private float x;
        private float x1;
        private float y;
        private float y1;
        private float z;
        private float z1;

        private void Start()
        {
            Calc();
        }

        private void Calc()
        {
            // Example: 25 entries give count 1 and remainsObjs 5; 40 entries give remainsObjs 0.
            int count = objs.Length / 20;
            remainsObjs = objs.Length - count * 20;
            if (objs.Length == 0)
            {
                remainsObjs = -1;
            }
        }

        void Update()
        {
            int allObjs = objs.Length;
            int count = allObjs / 20 * 20;
            // Calc runs again when the length falls below the rounded-down multiple of 20 plus the
            // cached tail. Example: with a cached tail of 5 and the length cut from 25 to 23, the
            // check is 23 < 20 + 5.
            if (allObjs < count + remainsObjs)
            {
                Calc();
            }

            i = objs.Length - 1;
            // An empty array has nothing to check.
            if (i == -1)
            {
                return;
            }
            // Without a controlled object there is no position to measure from, so every renderer
            // keeps its current state.
            if (CurrentPlayer.CurrentObjectPlayerControl == null)
            {
                return;
            }
            
            targetPos = CurrentPlayer.CurrentObjectPlayerControl.position;
            x = targetPos.x;
            y = targetPos.y;
            z = targetPos.z;

            // Each pass handles ten entries from the top down. Because objs.Length minus
            // remainsObjs is a multiple of 20, i lands exactly on remainsObjs - 1 when the loop
            // stops. Example: 25 entries with a tail of 5 give passes over 24..15 and 14..5,
            // leaving i = 4.
            while (i > remainsObjs)
            {
                // Post-decrement reads the current index and then moves i down for the next step.
                currentRod = objs[i--];
                // Squared distance avoids a square root. Example: StaticPosition (3, 0, 4) with
                // the player at the origin gives 25. SqrDistance 16 hides the renderer, while
                // SqrDistance 25 keeps it shown, because only strictly greater hides.
                if (((currentRod.StaticPosition.x - x)*(currentRod.StaticPosition.x - x) + (currentRod.StaticPosition.y - y)*(currentRod.StaticPosition.y - y) + (currentRod.StaticPosition.z - z)*(currentRod.StaticPosition.z - z)) > currentRod.SqrDistance)
                {
                    // Writes only on a state change, so Renderer.enabled is not touched every
                    // frame.
                    if (currentRod.isRenderer == 1)
                    {
                        currentRod.isRenderer = 0;
                        currentRod.Renderer.enabled = false;
                    }
                }
                else
                {
                    // At or inside the radius, the renderer is switched back on if the cache says
                    // it is off.
                    if (currentRod.isRenderer == 0)
                    {
                        currentRod.isRenderer = 1;
                        currentRod.Renderer.enabled = true;
                    }
                }

                // Second of ten identical steps; each repeats the test above for the next lower
                // index.
                currentRod = objs[i--];
                if (((currentRod.StaticPosition.x - x) * (currentRod.StaticPosition.x - x) + (currentRod.StaticPosition.y - y) * (currentRod.StaticPosition.y - y) + (currentRod.StaticPosition.z - z) * (currentRod.StaticPosition.z - z)) > currentRod.SqrDistance)
                {
                    if (currentRod.isRenderer == 1)
                    {
                        currentRod.isRenderer = 0;
                        currentRod.Renderer.enabled = false;
                    }
                }
                else
                {
                    if (currentRod.isRenderer == 0)
                    {
                        currentRod.isRenderer = 1;
                        currentRod.Renderer.enabled = true;
                    }
                }

                currentRod = objs[i--];
                if (((currentRod.StaticPosition.x - x) * (currentRod.StaticPosition.x - x) + (currentRod.StaticPosition.y - y) * (currentRod.StaticPosition.y - y) + (currentRod.StaticPosition.z - z) * (currentRod.StaticPosition.z - z)) > currentRod.SqrDistance)
                {
                    if (currentRod.isRenderer == 1)
                    {
                        currentRod.isRenderer = 0;
                        currentRod.Renderer.enabled = false;
                    }
                }
                else
                {
                    if (currentRod.isRenderer == 0)
                    {
                        currentRod.isRenderer = 1;
                        currentRod.Renderer.enabled = true;
                    }
                }

                currentRod = objs[i--];
                if (((currentRod.StaticPosition.x - x) * (currentRod.StaticPosition.x - x) + (currentRod.StaticPosition.y - y) * (currentRod.StaticPosition.y - y) + (currentRod.StaticPosition.z - z) * (currentRod.StaticPosition.z - z)) > currentRod.SqrDistance)
                {
                    if (currentRod.isRenderer == 1)
                    {
                        currentRod.isRenderer = 0;
                        currentRod.Renderer.enabled = false;
                    }
                }
                else
                {
                    if (currentRod.isRenderer == 0)
                    {
                        currentRod.isRenderer = 1;
                        currentRod.Renderer.enabled = true;
                    }
                }

                currentRod = objs[i--];
                if (((currentRod.StaticPosition.x - x) * (currentRod.StaticPosition.x - x) + (currentRod.StaticPosition.y - y) * (currentRod.StaticPosition.y - y) + (currentRod.StaticPosition.z - z) * (currentRod.StaticPosition.z - z)) > currentRod.SqrDistance)
                {
                    if (currentRod.isRenderer == 1)
                    {
                        currentRod.isRenderer = 0;
                        currentRod.Renderer.enabled = false;
                    }
                }
                else
                {
                    if (currentRod.isRenderer == 0)
                    {
                        currentRod.isRenderer = 1;
                        currentRod.Renderer.enabled = true;
                    }
                }

                currentRod = objs[i--];
                if (((currentRod.StaticPosition.x - x) * (currentRod.StaticPosition.x - x) + (currentRod.StaticPosition.y - y) * (currentRod.StaticPosition.y - y) + (currentRod.StaticPosition.z - z) * (currentRod.StaticPosition.z - z)) > currentRod.SqrDistance)
                {
                    if (currentRod.isRenderer == 1)
                    {
                        currentRod.isRenderer = 0;
                        currentRod.Renderer.enabled = false;
                    }
                }
                else
                {
                    if (currentRod.isRenderer == 0)
                    {
                        currentRod.isRenderer = 1;
                        currentRod.Renderer.enabled = true;
                    }
                }

                currentRod = objs[i--];
                if (((currentRod.StaticPosition.x - x) * (currentRod.StaticPosition.x - x) + (currentRod.StaticPosition.y - y) * (currentRod.StaticPosition.y - y) + (currentRod.StaticPosition.z - z) * (currentRod.StaticPosition.z - z)) > currentRod.SqrDistance)
                {
                    if (currentRod.isRenderer == 1)
                    {
                        currentRod.isRenderer = 0;
                        currentRod.Renderer.enabled = false;
                    }
                }
                else
                {
                    if (currentRod.isRenderer == 0)
                    {
                        currentRod.isRenderer = 1;
                        currentRod.Renderer.enabled = true;
                    }
                }

                currentRod = objs[i--];
                if (((currentRod.StaticPosition.x - x) * (currentRod.StaticPosition.x - x) + (currentRod.StaticPosition.y - y) * (currentRod.StaticPosition.y - y) + (currentRod.StaticPosition.z - z) * (currentRod.StaticPosition.z - z)) > currentRod.SqrDistance)
                {
                    if (currentRod.isRenderer == 1)
                    {
                        currentRod.isRenderer = 0;
                        currentRod.Renderer.enabled = false;
                    }
                }
                else
                {
                    if (currentRod.isRenderer == 0)
                    {
                        currentRod.isRenderer = 1;
                        currentRod.Renderer.enabled = true;
                    }
                }

                currentRod = objs[i--];
                if (((currentRod.StaticPosition.x - x) * (currentRod.StaticPosition.x - x) + (currentRod.StaticPosition.y - y) * (currentRod.StaticPosition.y - y) + (currentRod.StaticPosition.z - z) * (currentRod.StaticPosition.z - z)) > currentRod.SqrDistance)
                {
                    if (currentRod.isRenderer == 1)
                    {
                        currentRod.isRenderer = 0;
                        currentRod.Renderer.enabled = false;
                    }
                }
                else
                {
                    if (currentRod.isRenderer == 0)
                    {
                        currentRod.isRenderer = 1;
                        currentRod.Renderer.enabled = true;
                    }
                }

                // Tenth step; after it, i is ten lower than at the top of this pass.
                currentRod = objs[i--];
                if (((currentRod.StaticPosition.x - x) * (currentRod.StaticPosition.x - x) + (currentRod.StaticPosition.y - y) * (currentRod.StaticPosition.y - y) + (currentRod.StaticPosition.z - z) * (currentRod.StaticPosition.z - z)) > currentRod.SqrDistance)
                {
                    if (currentRod.isRenderer == 1)
                    {
                        currentRod.isRenderer = 0;
                        currentRod.Renderer.enabled = false;
                    }
                }
                else
                {
                    if (currentRod.isRenderer == 0)
                    {
                        currentRod.isRenderer = 1;
                        currentRod.Renderer.enabled = true;
                    }
                }
            }

            // Covers indices remainsObjs - 1 down to 0, which the unrolled loop stopped short of;
            // with a tail of 0 it does not run.
            i = remainsObjs - 1;
            while (i >= 0)
            {
                currentRod = objs[i];
                --i;
                // The position is read once into tmpV3. The subtraction order differs from the
                // unrolled steps, but squaring gives the same value.
                tmpV3 = currentRod.StaticPosition;
                if (((x - tmpV3.x)*(x - tmpV3.x) + (y - tmpV3.y)*(y - tmpV3.y) + (z - tmpV3.z)*(z - tmpV3.z)) > currentRod.SqrDistance)
                {
                    // Here the renderer is written before the cache flag, the reverse of the
                    // unrolled steps, with the same result.
                    if (currentRod.isRenderer == 1)
                    {
                        currentRod.Renderer.enabled = false;
                        currentRod.isRenderer = 0;
                    }
                }
                else
                {
                    if (currentRod.isRenderer == 0)
                    {
                        currentRod.Renderer.enabled = true;
                        currentRod.isRenderer = 1;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Per-renderer data: the renderer, a cached on/off flag, a fixed position to measure from and
    /// the squared visibility radius.
    /// </summary>
    [Serializable]
    public class RenderData
    {
        public Renderer Renderer;
        /// <summary>
        /// 1 means the renderer was last left enabled and 0 means disabled; Update writes only
        /// these two values.
        /// </summary>
        public byte isRenderer;
        /// <summary>
        /// Nothing here updates this if the renderer's object moves.
        /// </summary>
        public Vector3 StaticPosition;
        /// <summary>
        /// Square of the visibility radius, e.g. 2500 for a 50-unit radius.
        /// </summary>
        public float SqrDistance;
    }
}
