/*
 * Log takes a message and does nothing with it, because its body is empty.
 */
namespace YDMTGA
{
    public class YDTool
    {
        public static void Log(string s)
        {
        }
    }
}
