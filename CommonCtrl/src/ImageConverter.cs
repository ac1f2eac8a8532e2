using System;
using System.IO;
using System.Drawing;

namespace CommonCtrl
{
    public class ImageConverter
    {
        /// <summary>
        /// Returns null for null input, text that is not valid base64, or bytes that are not a
        /// readable image. Any exception is swallowed.
        /// </summary>
        public static Image FromBase64String(string s)
        {
            Image img = null;
            MemoryStream ms = null;
            try
            {
                byte[] bytes = Convert.FromBase64String(s);
                ms = new MemoryStream(bytes);
                img = Image.FromStream(ms);
            }
            catch (Exception)
            {
            }
            finally
            {
                // The image reads from its stream for as long as it lives, so the stream is closed
                // only when decoding failed.
                if (ms != null && img == null)
                {
                    ms.Close();
                }
            }
            return img;
        }
    }
}
