using System;
using System.IO;

namespace Peldenor.Cake.Desktop
{
    /// <summary>
    /// Writes the report the crash dialog saves: the user's message, the exception and the trace
    /// file of the current run.
    /// </summary>
    public static class AppCrashReport
    {
        public static void WriteReport(string path, string userMessage, Exception exception, string traceFile)
        {
            using (var writer = new StreamWriter(path, false))
            {
                writer.WriteLine("Error report created {0:u}", DateTime.Now);
                writer.WriteLine();
                writer.WriteLine("User message:");
                writer.WriteLine(userMessage);
                writer.WriteLine();
                writer.WriteLine("Exception:");
                writer.WriteLine(exception);
                writer.WriteLine();
                writer.WriteLine("Trace file \"{0}\":", traceFile);
                if (File.Exists(traceFile))
                {
                    // The trace listener still holds the file open for writing.
                    using (var reader = new StreamReader(new FileStream(traceFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                    {
                        writer.Write(reader.ReadToEnd());
                    }
                }
            }
        }
    }
}
