/*
 * Console entry point that calls ActionUtils.DeleteFolders, then ExecuteInstallVSTemplatesCommand,
 * on one instance; args are unused.
 */
namespace NLayers.Setup.CustomAction.Uninstall
{
    class Program
    {
        static void Main(string[] args)
        {
            ActionUtils util = new ActionUtils();
            util.DeleteFolders();
            util.ExecuteInstallVSTemplatesCommand();

        }
    }
}
