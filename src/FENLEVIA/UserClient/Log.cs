/*
 * Appends text lines to one log file, reopening the file on every call and closing it again before
 * returning. The constructor makes sure the parent directory exists. Writes are serialized through
 * a single static lock, so every Log instance in the process waits on the same object. Any failure
 * while writing is swallowed, so a line can be lost without notice.
 */
using System.IO;

namespace FENLEVIA.UserClient
{
    public class Log
    {
        /// <summary>
        /// Static, so the lock is shared by all instances, not just those pointing at the same
        /// file.
        /// </summary>
        private static object lockObj = new object();

        private string logFile;

        private StreamWriter writer;
        private FileStream fileStream;

        /// <summary>
        /// Exceptions from creating the directory are not caught here, unlike in log.
        /// </summary>
        public Log(string fileName)
        {
            this.logFile = fileName;
            CreateDirectory(this.logFile);
        }

        public void log(string info)
        {
            try
            {
                lock (lockObj)
                {
                    FileInfo fi = new FileInfo(logFile);
                    // A missing file is created; an existing one is opened in append mode, so
                    // earlier lines are kept.
                    if (!fi.Exists)
                    {
                        fileStream = fi.Create();
                        writer = new StreamWriter(fileStream);
                    }
                    else// 如果日志文件已经存在 则直接采用写方式打开或者写入
                    {
                        fileStream = fi.Open(FileMode.Append, FileAccess.Write);
                        writer = new StreamWriter(fileStream);
                    }

                    writer.WriteLine(info);

                    // Closing after each line releases the file handle, so the file is never held
                    // open between calls.
                    if (writer != null)
                    {
                        writer.Close();
                        writer.Dispose();
                        fileStream.Close();
                        fileStream.Dispose();
                    }

                }
            }
            catch { }
        }

        //检查是否存在文件夹
        public void CreateDirectory(string infoPath)
        {
            DirectoryInfo directory = Directory.GetParent(infoPath);
            if (!directory.Exists)
                directory.Create();
        }

    }
}
