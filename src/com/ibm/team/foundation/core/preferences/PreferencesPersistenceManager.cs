using System;
using System.IO;
using System.Xml;
using System.Security;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using com.ibm.team.foundation.core.exception;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.foundation.core.client;
using com.ibm.team.foundation.core.io;
using Microsoft.Win32;

namespace com.ibm.team.foundation.core.preferences
{
    /// <summary>
    /// The id attribute name is reserved: it is read as the preference Id and never as an ordinary
    /// property.
    /// </summary>
    class PreferenceConstants
    {
        public const string ID = @"id";
        public const string DEFAULT_PREFERENCE_GROUP_NAME = @"jazz";
    }

    public class PreferencesPersistenceManager
    {
        public string PreferencesFolder { get; private set; }

        /// <summary>
        /// Relative path; callers combine it with the roaming application data folder.
        /// </summary>
        public static string GetOldAppPreferencesDir()
        {
            return EnvironmentUtil.GetRelativeApplicationDirectory() + @"preferences";
        }

        private static object lockInstance = new object();

        public static string GetAppPreferencesDir()
        {
            // With no subfolder configured, the old folder name is used, so the old and new
            // locations are the same.
            string appPreferencesSubFolder = ClientEnvironment.CurrentApplicationPreferencesStore.PreferencesSubFolder;
            if (appPreferencesSubFolder != null)
            {
                return EnvironmentUtil.GetRelativeApplicationDirectory() + appPreferencesSubFolder;
            }
            else
            {
                return GetOldAppPreferencesDir();
            }
        }

        /// <summary>
        /// Migrate preferences from the application folder to the user profile.
        /// This is used when the installation dir has no write permission for the 
        /// standard user.
        /// </summary>
        /// <param name="filePath">the target path for the preferences file</param>
        /// <returns></returns>
        public static bool MigratePreferences(string filePath)
        {
            bool migrated = false;
            try
            {
                string appPreferencesSubFolder = ClientEnvironment.CurrentApplicationPreferencesStore.PreferencesSubFolder;
                if (appPreferencesSubFolder != null)
                {
                    // The old location is looked up under the user's application data folder, not
                    // under the install folder.
                    string appDataPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
                    string appPreferencesPath = Path.Combine(appDataPath, GetOldAppPreferencesDir());
                    if (Directory.Exists(appPreferencesPath))
                    {
                        // if the file does not exists load the config file from the application preferences dir
                        string oldPreferencesFile = Path.Combine(appPreferencesPath, ResilientPath.GetFileName(filePath));
                        // if the preferences file does not exist, copy it from the AppDataPath
                        if (File.Exists(oldPreferencesFile))
                        {
                            // File.Copy does not overwrite, so this is only reached while the
                            // target file is missing.
                            File.Copy(oldPreferencesFile, filePath);
                            migrated = true;
                        }
                    }
                }
            }
            catch
            {
                // Any failure counts as "not migrated", and the caller then creates a fresh file
                // instead.
                migrated = false;
            }
            return migrated;   
        }

        public PreferencesPersistenceManager(String fileName, String preferenceGroupName, bool useDefaultUserArea)
        {
            this.fileName = fileName;
            this.useDefaultUserArea = useDefaultUserArea;
            if (useDefaultUserArea)
            {
                // Creates the per-user folder on first use, so the file can be created inside it.
                string appDataPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
                string appPreferencesPath = Path.Combine(appDataPath, GetAppPreferencesDir());
                if (!System.IO.Directory.Exists(appPreferencesPath))
                {
                    System.IO.Directory.CreateDirectory(appPreferencesPath);
                }
                // preferences are saved in the application preferences dir
                this.fileName = Path.Combine(appPreferencesPath, this.fileName);
                PreferencesFolder = appPreferencesPath;
            }
            else
            {
                // Without the user area, fileName stays as given and resolves against the working
                // directory.
                PreferencesFolder = System.IO.Directory.GetCurrentDirectory();
            }
            this.preferenceGroupName = preferenceGroupName;

            // Ensures the file exists, migrated or freshly created, so the Load that follows can
            // open it.
            CreateOrTruncatePreferencesFile(false);
        }

        /// <summary>
        /// Reads the contents of the preference file and returns an XMLDocument 
        /// form of the contents.
        /// </summary>
        ///  <returns> An XMLDocument form of the preference file contents
        ///  </returns>
        internal XmlDocument Load()
        {
            try
            {
                FileStream preferenceFileStream = null;
                try
                {
                    // FileMode.Open requires the file to exist; a missing file lands in the
                    // IOException path and yields an empty, unloaded document.
                    preferenceFileStream = new FileStream(fileName, FileMode.Open);
                    XmlDocument doc = new XmlDocument();
                    // Without a resolver, no external DTDs or entities are fetched while parsing.
                    doc.XmlResolver = null;
                    doc.Load(preferenceFileStream);
                    preferenceFileStream.Close();
                    isLoaded = true;
                    return doc;
                }
                catch (SecurityException securityException)
                {
                    // If the caller doesn't have the required permission to open the file
                    throw new PreferenceException(securityException.Message);
                }
                catch (XmlException)
                {
                    // Unparseable content is replaced by an empty document and parsed again. The
                    // retry repeats only if that rewrite also fails to parse.
                    preferenceFileStream.Close();
                    // Try to create the file and write the base elements to it
                    bool truncateFlag = true;
                    CreateOrTruncatePreferencesFile(truncateFlag);
                    return Load();
                }
                catch (UnauthorizedAccessException unauthorizedAccessException)
                {
                    // If the caller doesn't have the required permission to open the file
                    throw new PreferenceException(unauthorizedAccessException.Message);
                }
                catch (PathTooLongException pathTooLongException)
                {
                    // If the path of the preference file is too long
                    throw new PreferenceException(pathTooLongException.Message);
                }
                catch (NotSupportedException notSupportedException)
                {
                    // If the path parameter of the file stream constructor is of the wrong format
                    throw new PreferenceException(notSupportedException.Message);
                }
                catch (IOException ioe)
                {
                    throw new PreferenceException(ioe.Message);
                }
            }
            catch (Exception ex)
            {
                // Every failure is turned into an empty in-memory document, and isLoaded stays
                // false so that Save never writes it over the real file.
                RTCTrace.Msg(TraceLevel.Error, ex.Message);
                isLoaded = false;
                return CreatePreferencesDocument();
            }
        }

        /// <summary>
        /// Writes the XmlDocument form of the user's preferences onto the preference file
        /// in the appropriate form.
        /// </summary>
        /// <param name="doc">The XmlDocument form of the user's preferences</param>
        internal void Save(XmlDocument doc)
        {
            // don't save unloaded preferences
            if (!isLoaded)
            {
                return;
            }
            try
            {
                FileStream preferenceFileStream = null;
                try
                {
                    bool truncateFlag = true;
                    // The file is truncated and given a fresh skeleton before being overwritten. A
                    // crash between the two steps leaves only that skeleton behind.
                    CreateOrTruncatePreferencesFile(truncateFlag);
                    // Truncating and then writing from offset 0 leaves no old trailing bytes when
                    // the new content is shorter.
                    preferenceFileStream = new FileStream(fileName, FileMode.Create);
                    doc.Save(preferenceFileStream);
                    preferenceFileStream.Flush();
                    preferenceFileStream.Close();
                }
                catch (SecurityException securityException)
                {
                    // If the caller doesn't have the required permission to open the file/
                    // access the underlying preferences
                    throw new PreferenceException(securityException.Message);
                }
                catch (XmlException xmlException)
                {
                    // If the XML document could not be saved                  
                    throw new PreferenceException(xmlException.Message);
                }
                catch (UnauthorizedAccessException unauthorizedAccessException)
                {
                    // If the caller doesn't have the required permission to open the file
                    throw new PreferenceException(unauthorizedAccessException.Message);
                }
                catch (PathTooLongException pathTooLongException)
                {
                    // If the path of the preference file is to long
                    throw new PreferenceException(pathTooLongException.Message);
                }
                catch (NotSupportedException notSupportedException)
                {
                    // If the path parameter of the file stream constructor is of the wrong format
                    throw new PreferenceException(notSupportedException.Message);
                }
                catch (IOException ioe)
                {
                    throw new PreferenceException(ioe.Message);
                }
            }
            catch (Exception ex)
            {
                // Save failures are only traced, so callers cannot tell whether anything was
                // written.
                RTCTrace.Msg(TraceLevel.Error, ex.Message);
            }
        }

        /// <summary>
        /// Deletes the preferences file
        /// </summary>
        internal void DeletePreferencesFile()
        {
            // A later Save recreates the file, because Save truncates or creates it first.
            System.IO.File.Delete(fileName);
        }

        /// <summary>
        /// Creates a new preferences file and writes the initial form of the XmlDocument to 
        /// the preferences file.
        /// This method is should be called when the file to be created does not exist or
        /// when the preferences file should be emptied.
        /// </summary>
        /// <param name="truncateFlag">Boolean value indicating whether the preference file should
        /// be emptied or not</param>
        internal void CreateOrTruncatePreferencesFile(bool truncateFlag)
        {
            try
            {
                FileStream fileStream = null;
                if (!File.Exists(fileName))
                {
                    // A missing file is migrated from the old location before an empty one is
                    // created.
                    if (!PreferencesPersistenceManager.MigratePreferences(fileName))
                    {
                        // create a preferences file
                        fileStream = new FileStream(fileName, FileMode.Create);
                    }
                }
                else if (truncateFlag)
                {
                    // Truncate only applies to an existing file; when truncateFlag is false, an
                    // existing file is left untouched.
                    fileStream = new FileStream(fileName, FileMode.Truncate);
                }
                
                if (fileStream != null)
                {
                    // write the initial xmldocument to the preferences file
                    CreatePreferencesDocument(fileStream);
                }                
            }
            catch (ArgumentException argumentException)
            {
                // If the path of the preference file is invalid
                throw new PreferenceException(argumentException.Message);
            }
            catch (SecurityException securityException)
            {
                // If the caller doesn't have the required permission to open the file
                throw new PreferenceException(securityException.Message);
            }
        }

        /// <summary>
        /// Creates an XmlDocument using the CreatePreferencesDocument() method
        /// and saves it to the preferences file
        /// </summary>
        /// <param name="stream">The Filestream object associated with the preferences file</param>
        private void CreatePreferencesDocument(FileStream stream)
        {
            XmlDocument doc = CreatePreferencesDocument();
            doc.Save(stream);
            stream.Close();
        }

        /// <summary>
        /// This method is used to create the initial user preferences file.
        /// </summary>
        /// <returns> An Xml Document object.
        /// </returns>
        private XmlDocument CreatePreferencesDocument()
        {
            XmlDocument doc = new XmlDocument();
            // The declaration is standalone, with no encoding given, and the single root element
            // is named after the preference group.
            doc.AppendChild(doc.CreateXmlDeclaration("1.0", null, "yes"));
            XmlElement preferences = doc.CreateElement(preferenceGroupName);
            doc.AppendChild(preferences);
            return doc;
        }

        private String fileName;
        private bool useDefaultUserArea = false;
        private String preferenceGroupName;
        private bool isLoaded = false;
    }
}
