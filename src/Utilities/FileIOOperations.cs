using System;
using System.IO;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Utilities
{
   /// <summary>
   /// Holds a set of utilities that perform file io operations.
   /// </summary>
   public static class FileIOOperations
   {
      /// <summary>
      /// Copies a directory and all subfolders and files contained therein.
      /// </summary>
      /// <param name="strSourcePath">The path where we are copying from.</param>
      /// <param name="strDestinationPath">The path where we are copying to.</param>
      public static void CopyDirectory(String strSourcePath, String strDestinationPath)
      {
         // Overwrites existing files by default.
         FileIOOperations.CopyDirectory(strSourcePath, strDestinationPath, true);
      }

      /// <summary>
      /// Copies a directory and all subfolders and files contained therein.
      /// </summary>
      /// <param name="strSourcePath">The path where we are copying from.</param>
      /// <param name="strDestinationPath">The path where we are copying to.</param>
      /// <param name="bOverwrite">Specifies whether overwriting files is allowed.</param>
      public static void CopyDirectory(String strSourcePath, String strDestinationPath, Boolean bOverwrite)
      {
         // Remove any trailing separator, and canonicalize the paths so that filters work.
         DirectoryInfo sourceDirectoryInfo = new DirectoryInfo(strSourcePath);
         // FullName makes the path absolute. Trimming the separator lets Substring(pathLength + 1)
         // skip exactly one separator. Example: source "C:\src\" becomes "C:\src", and the file
         // "C:\src\a\b.txt" is copied as "a\b.txt".
         strSourcePath = sourceDirectoryInfo.FullName.TrimEnd(Path.DirectorySeparatorChar);

         // Find all files in the source path.
         List<String> files = FileIOOperations.FindAllFilesInDirectory(strSourcePath);

         // Don't copy if there are no files to copy.
         if (files.Count > 0)
         {
            // The target directory must already exist.
            Boolean pathExists = Directory.Exists(strDestinationPath);
            // A missing destination means nothing is copied and no error is raised. An empty
            // source returns before this check.
            if (true != pathExists)
            {
               //Silently ignore if the directory doesn't exist.
               return;
            }

            // Copy the files over.
            foreach (String file in files)
            {
               // Get the substring of the filename that excludes the common path prefix.
               String filename = null;
               Int32 pathLength = strSourcePath.Length;
               if (file.StartsWith(strSourcePath))
               {
                  filename = file.Substring(pathLength + 1);
               }

               // The destination is used as given, not canonicalised, so a relative path resolves
               // against the current directory.
               String targetFilename = strDestinationPath + Path.DirectorySeparatorChar + filename;
               try
               {
                  // DirectoryInfo is used here only to find the parent folder of the target file.
                  // That folder is created first because File.Copy does not create folders.
                  DirectoryInfo tmpDirectoryInfo = new DirectoryInfo(targetFilename);
                  String directoryPath = tmpDirectoryInfo.Parent.FullName;
                  FileIOOperations.ConstructNestedFoldersIfNeeded(directoryPath);
                  // Any failure skips only that file. When bOverwrite is false, an existing target
                  // throws, the error is swallowed, and the old file is kept.
                  File.Copy(file, targetFilename, bOverwrite);
               }
               catch (Exception e)
               {
                  //Silently ignore if we can't copy.
                  e.ToString();
               }
            }
         }
      }

      /// <summary>
      /// Checks if the given path contains an invalid relative path.
      /// </summary>
      /// <param name="strPath">The path you want to check.</param>
      /// <returns>Returns true if the path has a '../' or '..\' in it. Returns false otherwise.</returns>
      public static Boolean ContainsInvalidRelativePath(String strPath)
      {
         // Matches ".." only when a slash or backslash follows it, anywhere in the string.
         // "a/../b" gives true; "a/.." gives false. A null path throws.
         Boolean bInvalid = false;
         // Build a list of invalid relative paths that we should check for.
         String[] lstInvalidPaths = { "../", "..\\" };
         // Check every path given in the invalid paths list.
         foreach (String strInvalid in lstInvalidPaths)
         {
            // Check if the path contains this invalid relative path.
            if (strPath.Contains(strInvalid))
            {
               bInvalid = true;
            }
         }

         return bInvalid;
      }

      /// <summary>
      /// This method will create nested folders when given a full path to a folder.
      /// </summary>
      /// <param name="strFullPathToFolder">The full path to a folder that you want create (i.e. c:\one\two\three\four\). NOTE: Since
      /// this method creates the nested folders given an absolute path, you must use the full including the drive.</param>
      public static void ConstructNestedFoldersIfNeeded(String strFullPathToFolder)
      {
         DirectoryInfo dirInfo = new DirectoryInfo(strFullPathToFolder);
         // Get each subfolder as defined by the directory separators.
         String[] lstFolders = strFullPathToFolder.Split(Path.DirectorySeparatorChar);
         // Start with an empty string.
         String strTempPath = null;

         // Cycle through the list, checking if folders exist at each location.
         foreach (String strFolder in lstFolders)
         {
            // For the first folder, we use it as the base path for our temp folder.
            if (null == strTempPath)
            {
               // Example: "C:\one\two" checks "C:", then "C:\one", then "C:\one\two". A trailing
               // separator yields an empty last part, so the final path repeats the one just
               // created.
               strTempPath = strFolder;
            }
            else
            {
               // For all other folders, we need to append and add a backslash in between each folder.
               strTempPath += Path.DirectorySeparatorChar + strFolder;
            }

            // Check if our temp path exists, and if not create it.
            // The empty first part of a rooted path is the root, which exists.
            if (0 != strTempPath.Length && false == Directory.Exists(strTempPath))
            {
               Directory.CreateDirectory(strTempPath);
            }
         }
      }

      /// <summary>
      /// Locates all files in the given directory, including subdirectories.
      /// </summary>
      /// <param name="strDirectoryPath">The path to the directory you wish check in. This directory will be recursively
      /// checked, so all subdirectories will also be checked for more files.</param>
      /// <returns>Returns a list of the full paths of all files found in the given directory and its subdirectories (if recurisve==true).</returns>
      public static List<String> FindAllFilesInDirectory(String strDirectoryPath)
      {
         return FindAllFilesInDirectory(strDirectoryPath, true);
      }

      /// <summary>
      /// Locates all files in the given directory, including subdirectories.
      /// </summary>
      /// <param name="strDirectoryPath">The path to the directory you wish check in. This directory will be recursively
      /// checked, so all subdirectories will also be checked for more files.</param>
      /// <param name="bRecursive">Toggles if we recurivley check subfolders for more files.</param>
      /// <returns>Returns a list of the full paths of all files found in the given directory and its subdirectories (if recurisve==true).</returns>
      public static List<String> FindAllFilesInDirectory(String strDirectoryPath, Boolean bRecursive)
      {
         List<String> filesFound = new List<String>();

         // Make a list of the directories to check.
         List<DirectoryInfo> directoriesLeftToCheck = new List<DirectoryInfo>();

         // A missing directory returns an empty list without error.
         Boolean bPathExists = Directory.Exists(strDirectoryPath);
         if (bPathExists)
         {
            DirectoryInfo dirInfo = new DirectoryInfo(strDirectoryPath);
            directoriesLeftToCheck.Add(dirInfo);

            // Perform a non recursive file search.
            while (directoriesLeftToCheck.Count > 0)
            {
               // Get the next directory to check.
               DirectoryInfo directoryInfo = directoriesLeftToCheck[0];

               // Get all the files in the directory.
               FileInfo[] files = null;
               try
               {
                  // A directory that cannot be listed is logged and skipped. Its subdirectories
                  // are still looked up.
                  files = directoryInfo.GetFiles("*.*");
               }
               catch (UnauthorizedAccessException e)
               {
                  Logger.WriteLine(e.Message);
               }
               catch (DirectoryNotFoundException e)
               {
                  Logger.WriteLine(e.Message);
               }

               if (files != null)
               {
                  // Add each file to the file list.
                  foreach (FileInfo fileInfo in files)
                  {
                     filesFound.Add(fileInfo.FullName);
                  }
               }

               // Find all subdirectories in the currently active one.
               DirectoryInfo[] subdirectories;
               if (true == bRecursive)
               {
                  // Starts empty so that a failed lookup queues nothing.
                  subdirectories = new DirectoryInfo[0];
                  try
                  {
                     subdirectories = directoryInfo.GetDirectories();
                  }
                  catch (UnauthorizedAccessException e)
                  {
                     Logger.WriteLine(e.Message);
                  }
                  catch (DirectoryNotFoundException e)
                  {
                     Logger.WriteLine(e.Message);
                  }

                  // Add each directory to the directories left to check.
                  foreach (DirectoryInfo subdirectoryInfo in subdirectories)
                  {
                     // Inserting at index 1 puts children straight after the current entry, so
                     // they are searched before its siblings (depth first), in reverse listing
                     // order. Example: children A, B, C give [current, C, B, A, ...]. The current
                     // entry is then removed from index 0.
                     directoriesLeftToCheck.Insert(1, new DirectoryInfo(subdirectoryInfo.FullName));
                  }
               }

               // Remove the directory that we just checked and put all subdirectories before the remaining directories 
               // to be checked. This way we are performing a depth first files search.
               directoriesLeftToCheck.Remove(directoryInfo);
            }
         }

         return filesFound;
      }

      /// <summary>
      /// Sanitize a filename by replacing illegal characters with a string.
      /// </summary>
      /// <param name="strPath">The file path that we wish to sanitize.</param>
      /// <param name="strReplaceCharactersWith">String to replace the illegal character with.</param>
      /// <returns>Returns a filepath that contains no characters that would be illegal in a file name.</returns>
      public static String ReplaceIllegalCharactersInPath(String strPath, String strReplaceCharactersWith)
      {
         // Return the value of the remove characters method with an array of all illegal path chars.
         return FileIOOperations.ReplaceCharactersInString(strPath, new String(Path.GetInvalidPathChars()), strReplaceCharactersWith);
      }

      /// <summary>
      /// Sanitize a filename by replacing illegal characters with a string.
      /// </summary>
      /// <param name="strFileName">The filename that we wish to sanitize.</param>
      /// <param name="strReplaceCharactersWith">String to replace the illegal character with.</param>
      /// <returns>Returns a filename that contains no characters that would be illegal in a file name.</returns>
      public static String ReplaceIllegalCharactersInFileName(String strFileName, String strReplaceCharactersWith)
      {
         // Return the value of the remove characters method with an array of all illegal file name chars
         return FileIOOperations.ReplaceCharactersInString(strFileName, new String(Path.GetInvalidFileNameChars()), strReplaceCharactersWith);
      }

      /// <summary>
      /// Given a list of characters to remove, this method will remove them from the given string.
      /// </summary>
      /// <param name="strTargetString">The string you wish to remove the illegal characters from.</param>
      /// <param name="strCharactersToReplace">The characters you wish to remove.</param>
      /// <param name="strReplaceCharactersWith">The string that we will replace illegal chars with.</param>
      /// <returns>Returns the string with all given characters replaced by the spercified string.</returns>
      private static String ReplaceCharactersInString(String strTargetString, String strCharactersToReplace, String strReplaceCharactersWith)
      {
         // Each listed character is replaced separately, so three illegal characters in a row give
         // three copies of the replacement. An empty replacement removes them.
         Regex removeCharactersRegex = new Regex(String.Format("[{0}]", Regex.Escape(strCharactersToReplace)));
         String strRemovedString = removeCharactersRegex.Replace(strTargetString, strReplaceCharactersWith);

         return strRemovedString;
      }

      /// <summary>
      /// This method will delete the given directories, that won't allow you to delete the directory because it is not empty.
      /// </summary>
      /// <param name="dirPath">The directory to delete.</param>
      public static void DeleteDirectory(String dirPath)
      {
         // Check if the target directory exists.
         if (Directory.Exists(dirPath))
         {
            // If it does, issue the recursive delete command using our other method.
            DeleteReadFilesAndDir(dirPath);
         }
      }

      /// <summary>
      /// This method will delete the given directories, that won't allow you to delete the directory because it is not empty.
      /// </summary>
      /// <param name="dirPath">The directory to delete.</param>
      private static void DeleteReadFilesAndDir(String dirPath)
      {
         // Any failure stops deletion at that point and is swallowed. Items already deleted stay
         // deleted, and the caller is not told.
         try
         {
            // Get the Files
            String[] files = Directory.GetFiles(dirPath);

            // Get the directories
            String[] dirs = Directory.GetDirectories(dirPath);

            // Process the files
            foreach (String file in files)
            {
               // Attributes are reset first so that read-only or hidden files can be deleted.
               File.SetAttributes(file, FileAttributes.Normal);
               File.Delete(file);
            }

            // Process the Directories
            foreach (String dir in dirs)
            {
               // A link to a folder is removed without following it, so the folder it points to is kept.
               if (0 != (File.GetAttributes(dir) & FileAttributes.ReparsePoint))
               {
                  // A non-recursive delete of a reparse point removes only the link.
                  Directory.Delete(dir);
               }
               else
               {
                  // Recursion depth grows with the directory nesting depth.
                  DeleteReadFilesAndDir(dir);
               }
            }

            // Remove the directory
            Directory.Delete(dirPath, false);
         }
         catch (Exception)
         {
            // Table the error, we don't really care if the directory isn't deleted because it is in use.
         }
      }
   }
}
