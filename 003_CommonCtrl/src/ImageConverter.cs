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
                // The stream is closed before returning, whether or not decoding succeeded.
                if (ms != null)
                {
                    ms.Close();
                }
            }
            return img;
        }
    }
}
