/*
 * Takes image bytes plus a target width and height and returns image bytes.
 */
namespace TorsaFen.Meta.Utilitarios
{
    public interface IMediaService
    {
        byte[] ResizeImage(byte[] imageData, float width, float height);
    }
}
