/*
 * Reads the Visual Studio install folder from the registry and builds the NLayers project- and
 * item-template folders beneath it, then creates, deletes, or registers those folders with devenv.
 * The constructor fills every path, so the other methods rely on that state. Paths are joined by
 * plain string concatenation, so ProductDir is expected to end with a backslash.
 */
using System;
using System.IO;
using Microsoft.Win32;
using System.Reflection;

namespace NLayers.Setup.CustomAction
{
    public class ActionUtils
    {
        public ActionUtils()
        {
            SetPaths();
        }

        public const string VisualStudioRegistryKey = @"SOFTWARE\Microsoft\VisualStudio\10.0\Setup\VS";

        public string ApplicationPath { get; set; }

        public string VisualStudioPath { get; set; }

        public string ProjectTemplatesPath { get; set; }

        public string ItemTemplatesPath { get; set; }

        public void SetPaths()
        {
            ApplicationPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

            VisualStudioPath = GetVSPath();

            // For example, ProductDir "C:\VS\" gives
            // "C:\VS\Common7\IDE\ProjectTemplates\NLayers\". The trailing backslash lets callers
            // append file names directly.
            ProjectTemplatesPath = VisualStudioPath + @"Common7\IDE\ProjectTemplates\NLayers\";
            ItemTemplatesPath = VisualStudioPath + @"Common7\IDE\ItemTemplates\CSharp\NLayers\";
        }

        /// <summary>
        /// Create the folders where we are going to copy the template files
        /// </summary>
        public void CreateFolders()
        {
            if (!Directory.Exists(ProjectTemplatesPath))
                Directory.CreateDirectory(ProjectTemplatesPath);

            if (!Directory.Exists(ItemTemplatesPath))
                Directory.CreateDirectory(ItemTemplatesPath);
        }

        /// <summary>
        /// Returns the installation path of visual studio
        /// </summary>
        private string GetVSPath()
        {
            RegistryKey visualstudioRootKey = Registry.LocalMachine.OpenSubKey(VisualStudioRegistryKey);
            string visualStudioRegistredPath = visualstudioRootKey.GetValue("ProductDir").ToString();

            visualstudioRootKey.Close();

            return visualStudioRegistredPath;
        }

        public void DeleteFolders()
        {
            // The delete is recursive, so it removes everything under each folder, not only the
            // template files.
            if (Directory.Exists(ItemTemplatesPath))
                Directory.Delete(ItemTemplatesPath, true);

            if (Directory.Exists(ProjectTemplatesPath))
                Directory.Delete(ProjectTemplatesPath, true);
        }

        /// <summary>
        /// Executes "devenv.com /installvstemplates"
        /// </summary>
        public bool ExecuteInstallVSTemplatesCommand()
        {
            string devenvPath = VisualStudioPath + @"Common7\IDE\devenv.com";

            // When devenv.com is missing, it waits for a console keypress before returning false.
            if (!File.Exists(devenvPath))
            {
                Console.WriteLine("Unable to find devenv.com" + Environment.NewLine + "Path: " + devenvPath);
                Console.WriteLine("Press any key to continue..");
                Console.ReadKey(false);
                return false;
            }

            // WaitForExit blocks until devenv finishes. The exit code is not read, so true only
            // means the command was started and ended.
            System.Diagnostics.Process process = System.Diagnostics.Process.Start(devenvPath, " /installvstemplates");
            process.WaitForExit();

            return true;
        }
    }
}
