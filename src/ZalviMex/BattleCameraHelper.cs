/*
 * Static entry points that let battle code move, shake or punch the battle camera without holding
 * a reference. Each method finds a BattleCamera once with FindObjectOfType, caches it and forwards
 * the call, doing nothing when none exists. Two helpers turn shake presets into a direction, a
 * duration and a choice between a DOTween shake and a punch. ShakeCameraByType reads either an
 * explicit direction code or a small directional table. CameraShakeByType maps a wider set of
 * named presets to fixed strengths.
 */
using System.Globalization;
using DG.Tweening;
using UnityEngine;

namespace ZalviMex
{
    public static class BattleCameraHelper
    {
        /// <summary>
        /// Unity's null check also treats a destroyed camera as null, so after the camera is
        /// destroyed the next call searches again.
        /// </summary>
        private static BattleCamera MyCamera;

        public static void PlayMovement(eCameraMovementType inType, Transform inTarget = null)
        {
			if (MyCamera == null)
            {
                MyCamera = GameObject.FindObjectOfType<BattleCamera>();
            }

			if(MyCamera != null)
			{
				MyCamera.PlayMovement(inType, inTarget);
			}
        }

        public static void ShakeCamera(Vector2 inDir, float inDuration, int inVibrato = 10)
        {
            if (MyCamera == null)
            {
                MyCamera = GameObject.FindObjectOfType<BattleCamera>();
            }

            if (MyCamera != null)
            {
                MyCamera.ShakeCamera(inDir, inDuration, inVibrato);
            }
        }

        public static void PunchCamera(Vector2 inDir, float inDuration, int inVibrato = 10, float inElasticity = 1f)
        {
            if (MyCamera == null)
            {
                MyCamera = GameObject.FindObjectOfType<BattleCamera>();
            }

            if (MyCamera != null)
            {
                MyCamera.PunchCamera(inDir, inDuration, inVibrato, inElasticity);
            }
        }

        public static void ShakeCameraByType(string inCode, float inDuration, int inType)
        {
            if (MyCamera == null)
            {
                MyCamera = GameObject.FindObjectOfType<BattleCamera>();
                if (MyCamera == null)
                    return;
            }

            // 0.set shake type
            eCameraShakeType dType = (eCameraShakeType)inType;

            // 1.set punch or shake
            bool isPuch = false;

            // 2.set direction
            Vector2 dir = Vector2.zero;
            // inCode is split on ';' and, with two or more parts, the first two become x and y,
            // e.g. 0.2;-0.1 gives (0.2, -0.1).
            string[] split = inCode.Split(char.Parse(";"));
            // A single value or an empty code leaves bSetCode false, so the type table below picks
            // the direction instead.
            bool bSetCode = false; 
            if (split.Length > 1)
            {
                // The invariant culture makes a dot the decimal separator on any device locale;
                // non-numeric text makes float.Parse throw, and nothing here catches it.
                dir.x = float.Parse(split[0], CultureInfo.InvariantCulture);
                dir.y = float.Parse(split[1], CultureInfo.InvariantCulture);
                bSetCode = true;
            }
 
            // 3.set duration
            if (inDuration == 0)
            {
                // A zero duration falls back to half a second.
                inDuration = 0.5f;
            }

            // An explicit code direction is used as it is: it is not scaled by power and never
            // becomes a punch.
            if (!bSetCode)
            {
                float d = 0.1f;
                float power = 3f;
                switch (dType)
                {
                    case eCameraShakeType.ZeroClock:
                        dir = new Vector2(0f, d);
                        break;
                    case eCameraShakeType.RightUp:
                        dir = new Vector2(d, d);
                        break;
                    case eCameraShakeType.Right:
                        dir = new Vector2(d, 0f);
                        break;
                    case eCameraShakeType.RightDown:
                        dir = new Vector2(d, -d);
                        break;
                    case eCameraShakeType.Down:
                        dir = new Vector2(0f, -d);
                        break;
                    case eCameraShakeType.LeftDown:
                        dir = new Vector2(-d, -d);
                        break;
                    case eCameraShakeType.Left:
                        dir = new Vector2(-d, 0f);
                        break;
                    case eCameraShakeType.LeftUp:
                        dir = new Vector2(-d, d);
                        break;
                    case eCameraShakeType.Punch:
                        isPuch = true;
                        // Only the Punch type switches to a punch, and its direction is random.
                        dir = new Vector2(Random.Range(-d, d), Random.Range(-d, d));
                        break;
                    default:
                        dir = new Vector2(Random.Range(-d, d), Random.Range(-d, d));
                        break;
                }
                // Every table direction is scaled by 3, e.g. RightDown becomes (0.3, -0.3); the
                // random cases fall between -0.3 and 0.3 per axis.
                dir *= power;
            }

            if (isPuch)
            {
                MyCamera.PunchCamera(dir, inDuration, 10, 1f);
            }
            else
            {
                MyCamera.ShakeCamera(dir, inDuration, 10);
            }
        }

        public static void CameraShakeByType(eCameraShakeType inType)
        {
            // None is rejected before the camera lookup, so it never reaches the default branch
            // below.
            if (inType == eCameraShakeType.None)
                return;

            if (MyCamera == null)
            {
                MyCamera = GameObject.FindObjectOfType<BattleCamera>();
                if (MyCamera == null)
                    return;
            }

            bool isPunch = false;
            Vector2 dir;
            float duration;
            switch (inType)
            {
                // The UpDown, LeftRight and Slanting presets are punches; their Small variants
                // last 0.5 seconds and their Normal and Big variants 1 second.
                case eCameraShakeType.UpDownSmall:
                    isPunch = true;
                    dir = new Vector2(0f, 0.5f);
                    duration = 0.5f;
                    break;
                case eCameraShakeType.UpDownNormal:
                    isPunch = true;
                    dir = new Vector2(0f, 1f);
                    duration = 1f;
                    break;
                case eCameraShakeType.UpDownBig:
                    isPunch = true;
                    dir = new Vector2(0f, 2f);
                    duration = 1f;
                    break;
                case eCameraShakeType.LeftRightSmall:
                    isPunch = true;
                    dir = new Vector2(0.5f, 0f);
                    duration = 0.5f;
                    break;
                case eCameraShakeType.LeftRightNormal:
                    isPunch = true;
                    dir = new Vector2(1f, 0f);
                    duration = 1f;
                    break;
                case eCameraShakeType.LeftRightBig:
                    isPunch = true;
                    dir = new Vector2(2f, 0f);
                    duration = 1f;
                    break;
                case eCameraShakeType.SlantingSmall:
                    isPunch = true;
                    dir = new Vector2(0.5f, 0.5f);
                    duration = 0.5f;
                    break;
                case eCameraShakeType.SlantingNormal:
                    isPunch = true;
                    dir = new Vector2(1f, 0.5f);
                    duration = 1f;
                    break;
                case eCameraShakeType.SlantingBig:
                    isPunch = true;
                    dir = new Vector2(2f, 0.5f);
                    duration = 1f;
                    break;
                // The only preset in this table that shakes, rather than punches, with a fixed
                // direction.
                case eCameraShakeType.ShakeRandomBig:
                    dir = new Vector2(2f, 2f);
                    duration = 1f;
                    break;
                case eCameraShakeType.ZeroClock:
                case eCameraShakeType.RightUp:
                case eCameraShakeType.Right:
                case eCameraShakeType.RightDown:
                case eCameraShakeType.Down:
                case eCameraShakeType.LeftDown:
                case eCameraShakeType.Left:
                case eCameraShakeType.LeftUp:
                case eCameraShakeType.ShakeRandom:
                case eCameraShakeType.Punch:
                case eCameraShakeType.None:
                default:
                    // All other types, including the directional ones that ShakeCameraByType
                    // handles, get a random shake of up to 0.5 per axis for 0.3 seconds.
                    float d = 0.5f;
                    dir = new Vector2(Random.Range(-d, d), Random.Range(-d, d));
                    duration = 0.3f;
                    break;
            }

            // Vibrato is always 10 and elasticity 1 here.
            if (isPunch)
                MyCamera.PunchCamera(dir, duration, 10, 1f);
            else
                MyCamera.ShakeCamera(dir, duration, 10);
        }
    }
}
