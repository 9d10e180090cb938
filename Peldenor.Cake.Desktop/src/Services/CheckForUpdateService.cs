/*
 * Finds the highest-versioned application file on an FTP server and downloads it.
 * LatestApplicationDownloadFileName lists the directory named by the UpdateServerAddress setting
 * through GetFtpDirectoryFiles, which turns each listing line into an FtpFileInfo, and keeps the
 * newest file whose name matches a pattern. IsUpdate compares that result with the running
 * assembly's file version, and DownloadApplicationFile saves the chosen file locally. Every
 * request logs in anonymously.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text.RegularExpressions;

namespace Peldenor.Cake.Desktop.Services
{
   public class CheckForUpdateService
   {
      public static bool IsUpdate(ApplicationDownloadInformation downloadInfo)
      {
         // Version.Parse throws if the file version string is not in numeric dotted form.
         var applicationVersion = Version.Parse(FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion);
         return applicationVersion < downloadInfo.Version;
      }

      
      public static ApplicationDownloadInformation LatestApplicationDownloadFileName()
      {
         string ftpLocationBase = Properties.Settings.Default.UpdateServerAddress;

         ApplicationDownloadInformation downloadInfo = null;

         var fileRegex = new Regex("Peldenor_(USBH_Application|Digital_Transducer_Application)_(?'version'\\d+\\.\\d+\\.\\d+).(zip|exe)");
         foreach (var file in GetFtpDirectoryFiles(ftpLocationBase))
         {
            // Listing lines that FtpFileInfo.Parse cannot read arrive as null and are skipped.
            if (file == null)
            {
               continue;
            }
            var regex = fileRegex.Match(file.FileName);
            Version foundTempVersion = null;
            // Versions compare numerically, so given 1.2.3 and 1.10.0, 1.10.0 wins. The strict
            // greater-than keeps the first listed file when two files share a version. When
            // nothing matches, the method returns null.
            if (regex.Success && 
                Version.TryParse(regex.Groups["version"].Value, out foundTempVersion) &&
                (downloadInfo == null || foundTempVersion > downloadInfo.Version))
            {
               // The file name is appended directly to the base, so the setting needs a trailing
               // slash.
               downloadInfo = new ApplicationDownloadInformation
               {
                  FtpLocation = ftpLocationBase + file.FileName,
                  FileName = file.FileName,
                  FileSize = file.Length,
                  LastModified = file.LastModified,
                  Version = foundTempVersion
               };
            }
         }

         return downloadInfo;
      }

      public static string DownloadApplicationFile(ApplicationDownloadInformation downloadInfo)
      {
         var request = (FtpWebRequest)WebRequest.Create(downloadInfo.FtpLocation);
         request.Credentials = new NetworkCredential("anonymous", "anonymous");
         request.Method = WebRequestMethods.Ftp.DownloadFile;
         var response = (FtpWebResponse)request.GetResponse();

         // Path.GetFileName drops any directory part of the name, and FileMode.Create overwrites
         // an existing file of the same name in the folder that NativeMethods resolves.
         var downloadFileName = Path.Combine(NativeMethods.GetKnownFolderPath(NativeMethods.KnownFolderDownloads), Path.GetFileName(downloadInfo.FileName));


         using (var sr = response.GetResponseStream())
         {
            using (var fs = new FileStream(downloadFileName, FileMode.Create))
            {
               sr.CopyTo(fs);
            }
         }

         return downloadFileName;
      }

      /// <summary>
      /// Runs lazily: the request is sent on the first MoveNext, and one item, which may be null,
      /// is yielded per listing line.
      /// </summary>
      private static IEnumerable<FtpFileInfo> GetFtpDirectoryFiles(string ftpDirectory)
      {
         var request = (FtpWebRequest)WebRequest.Create(ftpDirectory);
         request.Credentials = new NetworkCredential("anonymous", "anonymous");
         request.Method = WebRequestMethods.Ftp.ListDirectoryDetails;

         var response = (FtpWebResponse)request.GetResponse();

         using (var reader = new StreamReader(response.GetResponseStream()))
         {
            string line = reader.ReadLine();
            while (line != null)
            {
               yield return FtpFileInfo.Parse(line);

               line = reader.ReadLine();
            }
         }
      }

      public class ApplicationDownloadInformation
      {
         public string FtpLocation { get; set; }
         public string FileName { get; set; }
         public Version Version { get; set; }
         public long FileSize { get; set; }
         public DateTime LastModified { get; set; }
      }

      private class FtpFileInfo
      {
         public string FileName { get; private set; }
         public long Length { get; private set; }
         public DateTime LastModified { get; private set; }

         public static FtpFileInfo Parse(string line)
         {
            // Expects four fields: date, time, size and name. The count of 4 keeps any spaces
            // inside the name in the last field, and RemoveEmptyEntries absorbs runs of padding.
            string[] chunk = line.Split(new char[] { '\t', ' ' }, 4, StringSplitOptions.RemoveEmptyEntries);

            long length;
            // Fewer than four fields or a non-numeric size field returns null rather than
            // throwing.
            if (chunk.Length != 4 || !long.TryParse(chunk[2], out length))
            {
               return null;
            }

            return new FtpFileInfo
            {
               LastModified = DateTime.ParseExact(chunk[0] + " " + chunk[1], "MM-dd-yy hh:mmtt", CultureInfo.InvariantCulture),
               Length = length,
               FileName = chunk[3]
            };
         }
      }



   }

}
