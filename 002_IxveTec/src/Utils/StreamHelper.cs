/*
 * Copies input into output from their current positions, synchronously.
 */
using System.IO;

namespace IxveTec.Utils
{
    public static class StreamHelper
    {
        public static void CopyStream(Stream input, Stream output)
        {
            input.CopyTo(output);
        }
    }
}
