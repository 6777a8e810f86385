/*
 * Declares the result codes and the contract of a 3D rendering device. Named objects are built
 * from model groups and drawn whole or by group subset, beside immediate lines, points,
 * rectangles, sprites and box frames, with view, world and mouse-ray or frustum queries.
 */
using TELSABEX;
using System.Drawing;

namespace DorvoTor
{
    public enum ReturnCode
    {
        Success = 0,
        /// <summary>
        /// Codes after Success count up from 1 in declaration order, ending with NameConflict at
        /// 10.
        /// </summary>
        GenericFailure,
        InvalidData,
        OutOfMemory,
        DeviceLost,
        NameNotFound,
        InvalidParameters,
        CannotLock,
        CannotGetSurface,
        InvalidObjectType,
        NameConflict,
        /// <summary>
        /// Ok is an alias of Success, so both equal zero.
        /// </summary>
        Ok = Success
    };

    interface BaseDevice3D
    {
        /// <summary>
        /// CreateObject, RenderObject, RenderSubset and SetActiveEffect are the members that report
        /// a ReturnCode.
        /// </summary>
        ReturnCode CreateObject(string objName, TELSABEX.Model.Group group);
        void CreateReferenceObject(string objName, TELSABEX.Model mdl);
        void DrawLine(Vector3D pt1, Vector3D pt2, uint color);
        void DrawPoint(Vector3D point, uint color);
        void DrawRectangle(Rectangle3D rectangle, string texName);
        void DrawSprite(TELSABEX.Vector3D center, float width, float height, string texName);
        void DrawSprite(TELSABEX.Vector3D center, float width, float height, string texName, uint color);
        Ray3D GetMouseRay(float fx, float fy);
        Frustum GetPartialFrustum(RectangleF PercentRect);
        void GetVPMatrix(float[] outMatrix);
        void GetWorldMatrix(float[] outMatrix);
        bool ObjectExists(string objName);
        void RenderBoxFrame(Box3D box, uint lineColor);
        ReturnCode RenderObject(string objName);
        ReturnCode RenderSubset(string objName, string groupName);
        ReturnCode SetActiveEffect(string efctName);
        void SetView(TELSABEX.Vector3D eye, TELSABEX.Vector3D lookAt, TELSABEX.Vector3D up);
        void SetWorldMatrix(TELSABEX.Matrix4x4 matrix);
        TELSABEX.Vector3D TransformPoint(TELSABEX.Vector3D point);

        TELSABEX.Matrix4x4 WVPMatrix { get;}
    };
    

}
