/*
 * CameraDirector.GetCameraAngle maps a player position to camera angles, an aim distance and a
 * field of view, using one of six modes; ProtocolCore's static Initialize and Terminate return
 * true, and CreateGame returns null. Classic and Advanced blend a bottom and a top tuning set by
 * where Y falls between BottomLine and TopLine, then bend the X angle and the distance by
 * playerPos.X. The four circle modes aim along the direction from the player toward the origin in
 * the XY plane and blend by distance from the origin, up to CircleRange. All tuning lives in
 * public static fields shared by every call, so changing one changes all later results.
 */
using System;
using com.talrerex.HurricaneXOL.Engine;
using Microsoft.Xna.Framework;

namespace com.talrerex.HurricaneXOL.Protocols
{
    /// <summary>
    /// 协议核心类
    /// </summary>
    public class ProtocolCore
    {
        /// <summary>
        /// 初始化协议
        /// </summary>
        /// <returns></returns>
        public static Boolean Initialize()
        {
            return true;
        }
        /// <summary>
        /// 终止协议
        /// </summary>
        /// <returns></returns>
        public static Boolean Terminate()
        {
            return true;
        }
        /// <summary>
        /// 创建引擎逻辑所需接口
        /// </summary>
        /// <returns></returns>
        public IGameArena CreateGame()
        {
            return null;
        }
    }
    /// <summary>
    /// 摄像机导播
    /// </summary>
    public class CameraDirector
    {
        public enum Mode
        {
            Classic,
            Advanced,
            Circle,
            CircleLookUp,
            CircleLookDown,
            CircleWideScreen,
        };

        /// <summary>
        /// Top values apply at or above TopLine and Bottom values at or below BottomLine, with
        /// angles in radians. TopLine must exceed BottomLine, or the weight divides by zero or
        /// leaves the 0..1 range.
        /// </summary>
        public static float TopLine = 8f;
        public static float TopDist = 10f;
        public static float TopAngle = (float)Math.PI * 0.3f;
        public static float TopFov = (float)Math.PI * 0.3333f;
        public static float BottomLine = -8;
        public static float BottomDist = 5;
        public static float BottomAngle = (float)Math.PI / 20f;
        public static float BottomFov = (float)Math.PI * 0.36f;

        /// <summary>
        /// CircleRange must be positive. Points at or beyond it get weight 0, and the origin gets
        /// weight 1.
        /// </summary>
        public static float CircleRange = 12f;
        public static float CircleTopFov = (float)Math.PI * 0.3f;
        public static float CircleBottomFov = (float)Math.PI *0.27f;
        /// <summary>
        /// 分析当前位置，确定摄像机角度与拍摄距离
        /// </summary>
        /// <param name="playerPos"></param>
        /// <param name="angles"></param>
        /// <param name="aimDist"></param>
        public static void GetCameraAngle(Mode mode, Vector3 playerPos, out Vector3 angles, out float aimDist, out float fov)
        {
            // An out value must be assigned on every path. Every mode leaves Z at 0.
            angles = Vector3.Zero;
            switch (mode)
            {
                case Mode.Classic:
                    {
                        float y = playerPos.Y;
                        y = MathHelper.Max(BottomLine, y);
                        y = MathHelper.Min(TopLine, y);
                        // Y is clamped first, so weight stays in 0..1. For example, Y = 0 gives
                        // (0+8)/16 = 0.5, so angles.Y = 0.15π + 0.025π = 0.175π, aimDist = 7.5 and
                        // fov = (0.3333π + 0.36π)/2.
                        float weight = (y - BottomLine) / (TopLine - BottomLine);
                        angles.Y = TopAngle * weight + BottomAngle * (1 - weight);
                        angles.X = (float)Math.PI * 0.5f;
                        angles.Z = 0f;
                        aimDist = TopDist * weight + BottomDist * (1 - weight);
                        fov = TopFov * weight + BottomFov * (1 - weight);

                        // The 0.5π set above is replaced here. With X = 7, tmpangle = 0.2, and at
                        // weight 0.5 angles.X = (0.5 + 0.2·0.5)π = 0.6π. The offset fades to
                        // nothing as weight reaches 1.
                        float tmpangle = playerPos.X / 35f;
                        angles.X = (0.5f + tmpangle * (1 - weight)) * (float)Math.PI;
                        // Continuing the example, the factor is max(0.25, 1 − 0.5·0.2·3) = 0.7, so
                        // aimDist = 7.5·0.7 = 5.25. The 0.25 floor keeps the distance at no less
                        // than a quarter of the blended value.
                        aimDist = aimDist * Math.Max(0.25f, 1 - (1 - weight) * Math.Abs(tmpangle) * 3f);
                    }
                    break;
                case Mode.Advanced:
                    {
                        float y = playerPos.Y;
                        y = MathHelper.Max(BottomLine, y);
                        y = MathHelper.Min(TopLine, y);
                        float weight = (y - BottomLine) / (TopLine - BottomLine);
                        angles.Y = TopAngle * 0.6f * weight + BottomAngle * (1 - weight) * 1.5f;
                        angles.X = (float)Math.PI * 0.5f;
                        angles.Z = 0f;
                        aimDist = TopDist * weight + BottomDist * (1 - weight);
                        fov = TopFov * weight + BottomFov * (1 - weight);

                        // Angle, distance and fov above use the original weight. From here weight
                        // measures distance from 0.3, which is Y = −3.2, where the X offset has
                        // its full effect.
                        weight = Math.Abs(weight - 0.3f);

                        float tmpangle = playerPos.X / 37f;
                        // The sign is the opposite of Classic. At Y = −3.2 (weight 0) with X =
                        // 7.4, tmpangle = 0.2, so angles.X = 0.3π.
                        angles.X = (0.5f - tmpangle * (1 - weight)) * (float)Math.PI;
                        // The distance grows with the X offset and is capped at 1.5 times. In the
                        // same example, min(1.5, 1 + 0.2·0.3) = 1.06.
                        aimDist = aimDist * Math.Min(1.5f, 1f + (1 - weight) * Math.Abs(tmpangle) * 0.3f); 
                    }
                    break;
                case Mode.Circle:
                    {
                        // Atan2 of the negated position gives the angle of the vector from the
                        // player to the origin. A player at (0, 6) gives −π/2.
                        angles.X = (float)Math.Atan2(-playerPos.Y, -playerPos.X);
                        angles.Z = 0;

                        Vector2 pt = new Vector2(playerPos.X, playerPos.Y);
                        float lenRange = Math.Min(CircleRange, pt.Length());
                        // Player (0, 6): lenRange = 6 and weight = 0.5. So fov = 0.285π·0.3 =
                        // 0.0855π and aimDist = 7.5·5.2 = 39.
                        float weight = 1 - lenRange / CircleRange;
                        angles.Y = (TopAngle * 0.6f * weight + BottomAngle * (1 - weight) * 1.5f) * 0.7f;
                        fov = CircleTopFov * weight + CircleBottomFov * (1 - weight);
                        fov = fov * 0.3f;

                        aimDist = (TopDist * weight + BottomDist * (1 - weight)) * 5.2f;

                    }
                    break;
                case Mode.CircleLookUp:
                    {
                        angles.X = (float)Math.Atan2(-playerPos.Y, -playerPos.X);
                        angles.Z = 0;

                        Vector2 pt = new Vector2(playerPos.X, playerPos.Y);
                        float lenRange = Math.Min(CircleRange, pt.Length());
                        float weight = 1 - lenRange / CircleRange;
                        // Z shifts angles.Y here, and a higher Z lowers it by 0.2 per unit. No
                        // clamp is applied.
                        angles.Y = (TopAngle * 0.6f * weight + BottomAngle * (1 - weight) * 1.5f) * 0.7f + playerPos.Z * -0.2f;
                        fov = CircleTopFov * weight + CircleBottomFov * (1 - weight);
                        fov = fov * 0.35f;

                        aimDist = (TopDist * weight + BottomDist * (1 - weight)) * 4.8f;
                    }
                    break;
                case Mode.CircleLookDown:
                    {
                        angles.X = (float)Math.Atan2(-playerPos.Y, -playerPos.X);
                        angles.Z = 0;

                        Vector2 pt = new Vector2(playerPos.X, playerPos.Y);
                        float lenRange = Math.Min(CircleRange, pt.Length());
                        float weight = 1 - lenRange / CircleRange;
                        // Z raises angles.Y by 0.15 per unit, limited above by the π/4 cap below.
                        // There is no lower limit.
                        angles.Y = (TopAngle * 0.6f * weight + BottomAngle * (1 - weight) * 1.5f) * 0.2f + playerPos.Z * 0.15f;
                        if (angles.Y > MathHelper.PiOver4)
                        {
                            angles.Y = MathHelper.PiOver4;
                        }
                        fov = CircleTopFov * weight + CircleBottomFov * (1 - weight);
                        fov = fov * 0.4f;

                        aimDist = (TopDist * weight + BottomDist * (1 - weight)) * 4f;
                    }
                    break;
                case Mode.CircleWideScreen:
                    {
                        angles.X = (float)Math.Atan2(-playerPos.Y, -playerPos.X);
                        angles.Z = 0;

                        Vector2 pt = new Vector2(playerPos.X, playerPos.Y);
                        float lenRange = Math.Min(CircleRange, pt.Length());
                        float weight = 1 - lenRange / CircleRange;
                        angles.Y = (TopAngle * 0.6f * weight + BottomAngle * (1 - weight) * 1.5f) * 0.3f;
                        fov = CircleTopFov * weight + CircleBottomFov * (1 - weight);
                        fov = fov * 0.5f;
                        aimDist = (TopDist * weight + BottomDist * (1 - weight)) * 4.1f;
                    }
                    break;
                default:
                    // Reached only for a value outside the six named modes, such as an integer
                    // cast to Mode.
                    throw new Exception("unsupported mode!");
            }//switch
        }//GetCameraAngle()
    }//CameraDirector
}
