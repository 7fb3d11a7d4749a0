/*
 * Tests for the built install and uninstall custom actions, run as Mono processes against a fake
 * Visual Studio folder inside a fresh temp folder per test. Each test instance makes its own temp
 * folder, which holds the fake install, the working directory and Mono's registry, and deletes it
 * on dispose. The fake install is made by a shell stub before the action runs. The tests then
 * check exit codes, printed text and the template files left on disk.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace NLayers.Setup.CustomAction.Tests
{
    /// <summary>
    /// Starts the built custom actions under Mono, as their users do, against a Visual Studio 2010
    /// stand-in laid out by stubs/vs2010.sh in a temp folder of each test's own.
    /// </summary>
    public class CustomActionTests : IDisposable
    {
        static readonly DirectoryInfo Output = new DirectoryInfo(AppContext.BaseDirectory);
        /// <summary>
        /// Five folders above the test output folder; the project and stub paths below are built
        /// from it.
        /// </summary>
        static readonly string Root = Output.Parent.Parent.Parent.Parent.Parent.FullName;
        /// <summary>
        /// The name of the output folder's parent, used so the actions are taken from the same
        /// build configuration as the tests.
        /// </summary>
        static readonly string Configuration = Output.Parent.Name;
        static readonly string Install = Path.Combine(Root, "NLayers.Setup.CustomAction", "bin", Configuration, "net48", "NLayers.Setup.CustomAction.exe");
        static readonly string Uninstall = Path.Combine(Root, "NLayers.Setup.CustomAction.Uninstall", "bin", Configuration, "net48", "NLayers.Setup.CustomAction.Uninstall.exe");

        /// <summary>
        /// Set once per test instance, and xUnit makes a new instance per test, so tests never
        /// share files or registry state.
        /// </summary>
        readonly string temp = Directory.CreateTempSubdirectory("nlayers").FullName;
        string VisualStudio => Path.Combine(temp, "vs");
        string ProjectTemplates => Path.Combine(VisualStudio, "Common7", "IDE", "ProjectTemplates", "NLayers");
        string ItemTemplates => Path.Combine(VisualStudio, "Common7", "IDE", "ItemTemplates", "CSharp", "NLayers");
        /// <summary>
        /// Every file the install should leave, each also expected under the same name in the
        /// installer's Resources folder.
        /// </summary>
        string[] Written => new[]
        {
            Path.Combine(ProjectTemplates, "NLayers.zip"),
            Path.Combine(ItemTemplates, "BLClass.zip"),
            Path.Combine(ItemTemplates, "DAInterface.zip"),
            Path.Combine(ItemTemplates, "DAImplementation.zip"),
            Path.Combine(ItemTemplates, "Info.VSTDIR"),
        };

        public void Dispose() => Directory.Delete(temp, true);

        (int ExitCode, string Output) Run(string program, string argument)
        {
            var start = new ProcessStartInfo(program, argument)
            {
                WorkingDirectory = temp,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            // Makes Mono map Windows-style paths, such as backslashes and case differences, onto
            // this file system.
            start.Environment["MONO_IOMAP"] = "all";
            // Keeps Mono's emulated registry inside the temp folder, so each test starts with no
            // registry data.
            start.Environment["MONO_REGISTRY_PATH"] = Path.Combine(temp, "registry");
            using var process = Process.Start(start);
            // Closing input means a program that reads it gets end-of-file instead of waiting.
            process.StandardInput.Close();
            // Reading standard error in the background while standard output is read avoids a hang
            // if either pipe buffer fills.
            var error = process.StandardError.ReadToEndAsync();
            string output = process.StandardOutput.ReadToEnd() + error.Result;
            process.WaitForExit();
            return (process.ExitCode, output);
        }

        void LayOutVisualStudio() => Assert.Equal(0, Run(Path.Combine(Root, "stubs", "vs2010.sh"), VisualStudio).ExitCode);

        [Fact]
        public void InstallWritesTheTemplatesAndRegistersThem()
        {
            LayOutVisualStudio();

            var (exitCode, output) = Run("mono", Install);

            Assert.Equal(0, exitCode);
            foreach (string file in Written)
                Assert.Equal(File.ReadAllBytes(Path.Combine(Root, "NLayers.Setup.CustomAction", "Resources", Path.GetFileName(file))), File.ReadAllBytes(file));
            Assert.Contains("Project NLayers", output);
            Assert.Contains("Item BLClass", output);
            Assert.Contains("Item DAInterface", output);
            Assert.Contains("Item DAImplementation", output);
        }

        [Fact]
        public void UninstallDeletesBothFoldersAndRegistersAgain()
        {
            LayOutVisualStudio();
            Assert.Equal(0, Run("mono", Install).ExitCode);

            var (exitCode, output) = Run("mono", Uninstall);

            Assert.Equal(0, exitCode);
            Assert.False(Directory.Exists(ProjectTemplates));
            Assert.False(Directory.Exists(ItemTemplates));
            // Trimmed output must be exactly this text, so nothing else may be printed.
            Assert.Equal("/installvstemplates", output.Trim());
        }

        [Fact]
        public void InstallWithoutVisualStudio2010FailsBeforeCreatingAnyFolder()
        {
            var (exitCode, output) = Run("mono", Install);

            Assert.NotEqual(0, exitCode);
            // With no fake install laid out, the action fails with this exception.
            Assert.Contains("System.NullReferenceException", output);
            // Mono makes its registry folder on the lookup; nothing else may be there.
            Assert.Equal(new[] { Path.Combine(temp, "registry") }, Directory.GetFileSystemEntries(temp));
        }

        [Fact]
        public void InstallWithoutDevenvStillWritesTheTemplatesAndSaysWhereItLooked()
        {
            LayOutVisualStudio();
            File.Delete(Path.Combine(VisualStudio, "Common7", "IDE", "devenv.com"));

            var (exitCode, output) = Run("mono", Install);

            Assert.Equal(0, exitCode);
            Assert.All(Written, file => Assert.True(File.Exists(file), file));
            Assert.Contains("Unable to find devenv.com", output);
            // The expected path mixes this system's separators with backslashes, matching the text
            // the action prints.
            Assert.Contains("Path: " + VisualStudio + @"/Common7\IDE\devenv.com", output);
        }
    }
}
