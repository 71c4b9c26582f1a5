/*
 * Renders the GEQ image for a profile name into a fresh temporary file and returns its path,
 * reusing one shared renderer instance across calls.
 */
using System.IO;
namespace ValvoLio.Share
{
    public class GetShareImageClass
    {
        static Controls.CreateGEQImage image;
        internal static string GetShareImagePath(string userName)
        {
            // 在user临时文件夹下创建一个GEQ图片
            string picPath = Path.GetTempFileName();

            if(image == null)
            {
                image = new Controls.CreateGEQImage();
            }

            image.ProfileName = userName;
            image.CreateImage(picPath);

            return picPath;
        }
    }
}
