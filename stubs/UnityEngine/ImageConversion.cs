// Stand-in for UnityEngine.ImageConversion: LoadImage reads the size of PNG or JPEG data into the texture
// (pixels are not decoded; nothing here draws).
namespace UnityEngine
{
    /// <summary>
    /// A PNG's width and height come from its header at bytes 16 and 20. For a JPEG, markers are
    /// walked until a start-of-frame segment gives height, then width, all big-endian.
    /// </summary>
    public static class ImageConversion
    {
        public static bool LoadImage(this Texture2D tex, byte[] data)
        {
            if (data == null || data.Length < 24)
            {
                return false;
            }
            if (data[0] == 0x89 && data[1] == 0x50 && data[2] == 0x4E && data[3] == 0x47)
            {
                tex.width = ReadInt(data, 16, 4);
                tex.height = ReadInt(data, 20, 4);
                return true;
            }
            if (data[0] == 0xFF && data[1] == 0xD8)
            {
                int i = 2;
                while (i + 9 < data.Length)
                {
                    if (data[i] != 0xFF)
                    {
                        return false;
                    }
                    byte marker = data[i + 1];
                    int length = ReadInt(data, i + 2, 2);
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                    {
                        tex.height = ReadInt(data, i + 5, 2);
                        tex.width = ReadInt(data, i + 7, 2);
                        return true;
                    }
                    i += 2 + length;
                }
            }
            return false;
        }

        private static int ReadInt(byte[] d, int offset, int count)
        {
            int v = 0;
            for (int k = 0; k < count; k++)
            {
                v = (v << 8) | d[offset + k];
            }
            return v;
        }
    }
}
