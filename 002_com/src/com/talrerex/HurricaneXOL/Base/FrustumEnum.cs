/*
 * Names the six faces and eight corners of a frustum, with the four back corners listed before the
 * four front ones. Also lists the three results of testing against a plane.
 */
namespace com.talrerex.HurricaneXOL.Base
{
    public enum FrustumFace
    {
        FF_Front,
        FF_Back,
        FF_Left,
        FF_Right,
        FF_Top,
        FF_Bottom
    }

    public enum FrustumPoint
    {
        FP_BackRT,
        FP_BackLT,
        FP_BackLB,
        FP_BackRB,
        FP_FrontRT,
        FP_FrontLT,
        FP_FrontLB,
        FP_FrontRB,
    }

    public enum PlaneClipCode
    {
        Positive = 0,
        Negative = 1,
        Intersect = 2
    }
}
