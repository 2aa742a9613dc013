/*
 * One test a job of ../shared/JOBS.md, each through the example's own scene, as the README's start
 * command runs it, then tests of the rules that the jobs rest on. The language files are kept in a
 * temporary folder that each test starts empty, so the tests do not run at the same time.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class JobTests
{
    /// <summary>
    /// Runs before anything reads VocabRW.DIR, which is fixed from then on.
    /// </summary>
    [ModuleInitializer]
    internal static void UseTemporaryFolder()
    {
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
    }

    private static readonly string Folder = Path.Combine(Application.persistentDataPath, "languageData");

    public JobTests()
    {
        if (Directory.Exists(Folder))
            Directory.Delete(Folder, true);
    }

    [Fact]
    public void J1_StartMenuListsTheXmlFilesOfTheLanguageFolder()
    {
        Assert.Equal("== startMenu ==\n", new Scene().Screen());

        Directory.CreateDirectory(Folder);
        File.WriteAllText(Path.Combine(Folder, "Englisch.xml"), "");
        File.WriteAllText(Path.Combine(Folder, "notes.txt"), "");
        Assert.Equal("== startMenu ==\n  1. Englisch\n", new Scene().Screen());
    }
}
