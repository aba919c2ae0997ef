/*
 * Declares the common light contract and its categories. A light reports a category and a type
 * handle, and tests whether it affects a sphere or a box. It holds a transform and a color, writes
 * its vector, color and near/far range into caller variables, has a shadow switch, and gives a
 * 64-bit code.
 */
using com.talrerex.HurricaneXOL.Base;
using Microsoft.Xna.Framework;

namespace com.talrerex.HurricaneXOL.Engine
{
    /// <summary>
    /// Environment 本身的结构很特别，单独划分
    /// </summary>
    public enum LightCategory
    {
        Directional,
        Point,
        Spot,
        Environment,
    }

    public interface ILight
    {
        void Update(float deltaTime);

        LightCategory GetCategory();
        int GetDetailedTypeHandle();

        bool GetSphere(out Sphere sphere);
        bool IsAffact(Sphere sphere);
        bool IsAffact(AABB aabb);

        void SetTransform(Matrix transform);
        Matrix GetTransform();

        void SetColor(ref Vector3 color);

        /// <summary>
        /// These getters fill variables passed by reference instead of returning values.
        /// </summary>
        void GetLightVector(ref Vector4 vec);
        void GetLightColor(ref Vector4 color);
        void GetLightRange(ref float nearRange, ref float farRange);

        bool EnableShadow { get; set; }

        ulong GetLightCode();
    }
}
