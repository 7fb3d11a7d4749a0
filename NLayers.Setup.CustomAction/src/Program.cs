using System.IO;


namespace NLayers.Setup.CustomAction
{
    class Program
    {

        static void Main(string[] args)
        {
            // Construction already reads the registry, so a missing 2010 install throws here,
            // before any folder is created.
            ActionUtils actionUtils = new ActionUtils();
            
            //first of all, lets create the folders where we are going to copy the files
            actionUtils.CreateFolders();

            //now it's time to  copy the embedded files to the folders we just created
            CopyFiles(actionUtils.ProjectTemplatesPath, actionUtils.ItemTemplatesPath);

            //finally, we will have to execute the command that install our templates on visual studio 2010
            actionUtils.ExecuteInstallVSTemplatesCommand();
        }

        /// <summary>
        /// Both paths end in a backslash, so names are appended directly. WriteAllBytes overwrites
        /// existing files but does not create folders, so CreateFolders must run first.
        /// </summary>
        static private void CopyFiles(string projectTemplatesPath, string itemTemplatesPath)
        {
            //Create a file in the project templates folder
            File.WriteAllBytes(projectTemplatesPath + "NLayers.zip", NLayersFiles.NLayers);

            //Create files in the item templates folder
            File.WriteAllBytes(itemTemplatesPath + "BLClass.zip", NLayersFiles.BLClass);
            File.WriteAllBytes(itemTemplatesPath + "DAInterface.zip", NLayersFiles.DAInterface);
            File.WriteAllBytes(itemTemplatesPath + "DAImplementation.zip", NLayersFiles.DAImplementation);
            File.WriteAllBytes(itemTemplatesPath + "Info.VSTDIR", NLayersFiles.Info);
        }
    }
}
