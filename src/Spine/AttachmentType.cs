/*
 * Lists five attachment kinds numbered 0 to 4, with Region as the zero default.
 */
namespace Spine
{
    public enum AttachmentType : int
    {
        Region = 0,
        Boundingbox,
        Mesh,
        Linkedmesh,
        Path,
    }
}
