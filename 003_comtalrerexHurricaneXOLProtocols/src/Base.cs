using System;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;

namespace com.talrerex.HurricaneXOL.Protocols
{
    /// <summary>
    /// Group of platform cameras.
    /// </summary>
    [Serializable]
    public class PlatformCameraGroup
    {
        /// <summary>
        /// Name of the platform this group applies to.
        /// </summary>
        public string PlatformName
        {
            get;
            set;
        }

        /// <summary>
        /// The solution index, each solution is a set of parameters that
        /// suit the gameplay. The level 1-5 uses solution 0, and 
        /// level 6-10 uses solution 1, etc. Actually the shorter is better
        /// arrangemen.
        /// </summary>
        public int SolutionIndex
        {
            get;
            set;
        }

        /// <summary>
        /// Row number of the cameras.
        /// </summary>
        public int Row;

        /// <summary>
        /// Column number of the cameras.
        /// </summary>
        public int Col;

        /// <summary>
        /// The name of the group.
        /// </summary>
        public string Name;

        /// <summary>
        /// Maximum and minimum information of the area
        /// all cameras cover.
        /// Maximum in (x,y), minimum in (z,w).
        /// </summary>
        public Vector4 Cornor;

        /// <summary>
        /// 每个网格的大小。
        /// </summary>
        [XmlIgnore()]
        public Vector2 GridSize;

        /// <summary>
        /// Arrary of the cameras.
        /// </summary>
        public PlatformCamera[] Cameras
        {
            get;
            set;
        }

        /// <summary>
        /// Returns the name of the group and the number of its cameras.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return string.Format("{0}:{1}", Name, Cameras == null ? 0 : Cameras.Length);
        }
    }

    /// <summary>
    /// Definition of a free camera group. Has an xml file.
    /// </summary>
    [Serializable]
    public class FreeModeCameraGroup
    {
        /// <summary>
        /// The name of the group.
        /// </summary>
        public string Name
        {
            get;
            set;
        }

        /// <summary>
        /// Name of the platform this camera group applies to.
        /// </summary>
        public string PlatformName
        {
            get;
            set;
        }

        /// <summary>
        /// The solution index, each solution is a set of parameters that
        /// suit the gameplay. The level 1-5 uses solution 0, and 
        /// level 6-10 uses solution 1, etc. Actually the shorter is better
        /// arrangemen.
        /// </summary>
        public int SolutionIndex
        {
            get;
            set;
        }

        /// <summary>
        /// Array of cameras.
        /// </summary>
        public PlatformCamera[] Cameras
        {
            get;
            set;
        }

        /// <summary>
        /// Array of regions.
        /// </summary>
        public FreeCameraRegion[] Regions
        {
            get;
            set;
        }

        public FreeModeCameraGroup() { }

        /// <param name="regions"></param>
        /// <param name="cameras"></param>
        public FreeModeCameraGroup(FreeCameraRegion[] regions, PlatformCamera[] cameras)
        {
            Regions = regions;
            Cameras = cameras;
        }

        /// <summary>
        /// Returns the name of the group and the number of its cameras.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return string.Format("{0}:{1}", Name, Cameras == null ? 0 : Cameras.Length);
        }
    }

    /// <summary>
    /// FreeCameraRegion, each region is spanned by the cameras at its corners.
    /// </summary>
    [Serializable]
    public class FreeCameraRegion
    {
        public bool IsTriangle;

        /// <summary>
        /// Camera index of the cornor 00.
        /// </summary>
        public int Cornor00
        {
            get;
            set;
        }

        /// <summary>
        /// Camera index of the cornor 01.
        /// </summary>
        public int Cornor01
        {
            get;
            set;
        }

        /// <summary>
        /// Camera index of the cornor 10.
        /// </summary>
        public int Cornor10
        {
            get;
            set;
        }

        /// <summary>
        /// Camera index of the cornor 11.
        /// </summary>
        public int Cornor11
        {
            get;
            set;
        }

        [XmlIgnore()]
        public bool IsATriangle
        {
            get { return IsTriangle; }
        }
    }

    /// <summary>
    /// Data structure for platform camera.
    /// For 3-dimentional space.
    /// </summary>
    [Serializable]
    public class PlatformCamera
    {
        /// <summary>
        /// Name of the platform.
        /// </summary>
        [XmlIgnore()]
        public string PlatformName
        {
            get;
            set;
        }

        /// <summary>
        /// Position of the camera.
        /// </summary>
        [XmlIgnore()]
        public Vector3 CamPosition
        {
            get { return Position; }
            set { Position = value; }
        }

        /// <summary>
        /// Camera's direction
        /// </summary>
        [XmlIgnore()]
        public Vector3 CamDirection
        {
            get { return Direction; }
            set { Direction = value; }
        }

        /// <summary>
        /// Camera's up axis.
        /// </summary>
        [XmlIgnore()]
        public Vector3 CamUp
        {
            get { return Up; }
            set { Up = value; }
        }

        /// <summary>
        /// Camera's origin. The x and y indicates the camera's position on the 
        /// platform, so are the z and w.
        /// </summary>
        public Vector4 Origin
        {
            get;
            set;
        }

        /// <summary>
        /// Position of the target.
        /// </summary>
        [XmlIgnore()]
        public Vector3 TargetPos
        {
            get { return Target; }
            set { Target = value; }
        }

        /// <summary>
        /// Field of view.
        /// </summary>
        [XmlIgnore()]
        public float FovY
        {
            get { return Fov; }
            set { Fov = value; }
        }

        /// <summary>
        /// Camera's position vector.
        /// </summary>
        public Vector3 Position;

        /// <summary>
        /// Camera's direction vector.
        /// </summary>
        public Vector3 Direction;

        /// <summary>
        /// Camera's up axis vector.
        /// </summary>
        public Vector3 Up;

        /// <summary>
        /// Camera's target position vector.
        /// </summary>
        public Vector3 Target;

        /// <summary>
        /// Camera's field of view.
        /// </summary>
        public float Fov;

        /// <summary>
        /// The row number of this camera in the grid.
        /// </summary>
        public int Row
        {
            get;
            set;
        }

        /// <summary>
        /// The column number of this camera in the grid.
        /// </summary>
        public int Col
        {
            get;
            set;
        }

        /// <summary>
        /// Index of the platform camera.
        /// </summary>
        public int Index
        {
            get;
            set;
        }

        /// <summary>
        /// Overriden functions.
        /// Returns the string repesentation of a camera.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return string.Format("{0}:{1}:({2},{3})", PlatformName, Index, Row, Col);
        }
    }
}
