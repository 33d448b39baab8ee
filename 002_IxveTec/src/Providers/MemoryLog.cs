/*
 * Collects log lines in an in-memory StringBuilder that GetText returns as one string. Appends and
 * reads lock on the builder, so concurrent calls do not interleave text. Any exception thrown
 * while appending is swallowed, so logging does not throw to the caller. Each line reads "[LEVEL]
 * (time): tag message", and the untagged overloads pass an empty tag.
 */
using System.Text;

namespace IxveTec.Providers
{
    public class MemoryLog : ILog
    {
        StringBuilder LogBuider;

        /// <summary>
        /// Reads under the same lock as the appends, so the snapshot never holds a half-written
        /// line.
        /// </summary>
        public string GetText()
        {
            string result = null;
            lock (LogBuider)
            {
                result = LogBuider.ToString();
            }

            return result;
        }

        public MemoryLog()
        {
            LogBuider = new StringBuilder();
        }

        public void Error(string tag, string message)
        {
            try
            {
                lock (LogBuider)
                {
                    // For example, Error("db", "x") appends "[ERROR] (<now>): db x" followed by a
                    // newline.
                    LogBuider.AppendLine(string.Format("[ERROR] ({0}): {1} {2}",System.DateTime.Now,tag,message));
                }
            }
            catch (System.Exception)
            {
            }
        }

        public void Error(string message)
        {
            // An empty tag leaves two spaces between the time and the message.
            Error("", message);
        }

        public void Info(string tag, string message)
        {
            try
            {
                lock (LogBuider)
                {
                    LogBuider.AppendLine(string.Format("[INFO] ({0}): {1} {2}", System.DateTime.Now, tag, message));
                }
            }
            catch (System.Exception)
            {
            }
        }

        public void Info(string message)
        {
            Info("", message);
        }

    }
}
