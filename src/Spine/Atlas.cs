/*
 * Declares texture wrap modes and a loader contract that loads an atlas page's texture from a path
 * and later unloads a texture object.
 */
namespace Spine
{
    public enum TextureWrap : int
    {
        MirroredRepeat = 0,
        ClampToEdge,
        Repeat,
    }

    public interface TextureLoader
    {
        void Load(AtlasPage page, string path);
        void Unload(object texture);
    }
}
