/*
 * Declares the shared types of a structural model: interfaces for elements, finite elements, rigid
 * links and beam attributes built on Rhino geometry, and enums grouped into nested namespaces for
 * elements, section properties, GSA and STRAND7 options, lists and loads. Element and rigid-link
 * contracts extend IStructObj and also require ISerializable and IDisposable. Most enums start at
 * 0, so default(T) gives their first member and stored integers map back by declaration order.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ZenviNia.Structure
{
    namespace Elements
    {
        /// <summary>
        /// y is 0, so an unset ORIENTLOCALAXIS reads as y.
        /// </summary>
        public enum ORIENTLOCALAXIS { y = 0, z = 1 }
        public interface IStructElement : IStructObj, ISerializable, IDisposable
        {
            int PropID { get; }
            int NodeA { get; }
            int NodeB { get; }
        }
        /// <summary>
        /// Adds NodeC and NodeD to the NodeA and NodeB inherited from IStructElement, giving up to
        /// four corner nodes, plus a mesh face.
        /// </summary>
        public interface IStructFiniteElement : IStructElement
        {
            Rhino.Geometry.Mesh Face { get; }
            int NodeC { get; }
            int NodeD { get; }
        }
        public interface IStructRigidLink : IStructObj, ISerializable, IDisposable
        {
            List<Rhino.Geometry.Line> LinkLines { get; }
        }
        /// <summary>
        /// Unlike the element interfaces, this one does not extend IStructObj, and every member is
        /// settable; releases and offsets come in pairs for ends A and B.
        /// </summary>
        public interface IStructBeamAtts
        {
            string Name { get; set; }
            int Group { get; set; }
            StructElementRelease ReleaseA { get; set; }
            StructElementRelease ReleaseB { get; set; }
            Rhino.Geometry.Vector3d OffsetA { get; set; }
            Rhino.Geometry.Vector3d OffsetB { get; set; }
            System.Drawing.Color Color { get; set; }
            bool Dummy { get; set; }
        }
    }
    namespace Props
    {
        /// <summary>
        /// Only DEFAULT has an explicit value; the rest count up by one, so CENTROID is 1 and
        /// BOTRIGHT is 10. Reordering members changes any stored integer.
        /// </summary>
        public enum InsertPoint
        {
            DEFAULT = 0,
            CENTROID,
            TOPLEFT,
            TOPMID,
            TOPRIGHT,
            MIDLEFT,
            MID,
            MIDRIGHT,
            BOTLEFT,
            BOTMID,
            BOTRIGHT
        }
        public enum AreaFunction { SLAB = 0, WALL, SHEET, Other }
    }

    namespace GSA
    {
        public enum ELEMTYPE { BAR = 0, BEAM, CABLE, LINK, SPACER, STRUT, TIE, QUAD4, QUAD8, TRI3, TRI6, MASS, GROUND, SPRING, BRICK8, GRD_SPRING, DAMPER }
        public enum AREATYPE { UNDEF = 0, VOID, ONE_WAY, TWO_WAY, MULTI_WAY }
        /// <summary>
        /// UNDEF is set to 2, the same value it would get implicitly after QUAD_BUILD = 1, so the
        /// values have no gap.
        /// </summary>
        public enum MESHINGOPTION { SIMPLE = 0, QUAD_BUILD, UNDEF = 2 }
        public enum REGIONTYPE { UNDEF = 0, GENERAL, TWOD_MESH, RIGID }
        public enum GSARIGIDLINKTYPE { ALL = 0, XY, YZ, ZX, PIN, XY_PIN, YZ_PIN, ZX_PIN }
        public enum STEPDEFINITION { USE_REGION_STEP_SIZE = 0, STEP_SIZE, NUM_SEGMENTS }
        /// <summary>
        /// YES is 0 in each of these yes/no enums, so their default value is YES.
        /// </summary>
        public enum LINETIEDINT { YES = 0, NO }
        public enum MESHGENCAD { YES = 0, NO }
        public enum MESHGENBANDWIDTH { YES = 0, NO }
        public enum MESHGENSS { YES = 0, NO }
        public enum MESHGENMEMB { YES = 0, NO }
        public enum MESHGenElem { QUAD4 = 0, QUAD8, QUAD9 }
        public enum MESHGENOFFSET { YES = 0, NO }
        public enum MESHGENDENSITY { FINE = 0, DENSE, SPARSE }
        public enum MESHGENSTEP { CONSTANT = 0, LINEAR }
        public enum MESHGENSPEED { FAST = 0, RIGOROUS }
    }
    namespace StructLists
    {
        public enum StructListType { NODE = 0, ELEMENT, MEMBER, CASE, LINE, AREA, REGION }
    }
    namespace StructLoads
    {
        public enum DIRECTION2d { BOTH = 0, X, Y }
        public enum AxisReference { GLOBAL = 0, LOCAL, ELEMENT, AXIS }
        public enum FORMFINDING { FORM_FIND = 0, SOAP_FORM, FORCE_FORM }
        public enum SAVESPACERLOAD { SAVE_SPACER_FORCE_TO_ELEM = 0, SAVE_SPACER_FORCE_TO_SPACER, SAVE_SPACER_FORCE_TO_NONE }
        public enum SOLUTION
        {
            UNDEF = 0, STATIC, MODAL, RITZ, BUCKLING, STATIC_PD, MODAL_PD, RITZ_PD, MASS, STATIC_NL_PD, INFLUENCE
        }
        public enum SOLUTIONRELAX
        {
            UNDEF = 0, STATIC_NL, BUCKLING_NL, FORM_FINDING, BUCKLING_MEMB
        }
    }
    namespace STRAND7
    {
        public enum STRAND7LinkType { MasterSlaveLink = 0, PinnedLink, RigidLink, SectorSymmetryLink, ShrinkLink, TwoPointLink }
        public enum STRAND7LinkPlane { PIN = 0, XY = 1, YZ = 2, XZ = 3, XYZ = 4 }
        public enum STRAND7FixType { Free = 0, Fix = 1, FixNegate = 2 }
        public enum YieldSurfaceType { Rectangular = 0, Elliptical = 1 }
        public enum FrictionModelType { Elastic = 0, Plastic = 1 }
        public enum ContactType
        {
            /// <summary>
            /// No explicit values, so Zero is 0 and Takeup is 3.
            /// </summary>
            Zero, Normal, Tension, Takeup
        }
        public enum TakeupType
        {
            /// <summary>
            /// Tension is 0 here but 2 in ContactType; casting an integer between the two enums
            /// does not keep the name.
            /// </summary>
            Tension = 0, Compression
        }
    }
}
