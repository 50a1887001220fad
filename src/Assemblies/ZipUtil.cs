using System.IO;
using ICSharpCode.SharpZipLib.Zip;

public static class ZipUtil
{
    // zip 스트림을 풀어서 extractPath 에 파일로 쓴다.
    public static bool Decompress(Stream inputStream, string extractPath)
    {
        try
        {
            new FastZip().ExtractZip(inputStream, extractPath, FastZip.Overwrite.Always, null, null, null, false, true);
            return true;
        }
        catch
        {
            return false;
        }
    }
}
