/*
 * One test a job of ../shared/JOBS.md, each through the example's own scene, as the README's start
 * command runs it, then tests of the rules that the jobs rest on. The language files are kept in a
 * temporary folder that each test starts empty, so the tests do not run at the same time.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the trainer through Scene commands, compares the printed screen with exact strings and
/// reads the language files back through VocabRW to check what was saved. A module initializer
/// points Application.persistentDataPath at a new temporary folder before any test runs, and the
/// constructor deletes its languageData subfolder, so each test starts with no files. Entry derives
/// every side's forms, expressions and notes from the word, so expected screens can be written from
/// the word alone. RunExample starts the built example as its own process in the same folder, for
/// behaviour that ends the process.
/// </summary>
public class JobTests
{
    /// <summary>
    /// Runs before anything reads VocabRW.DIR, which is fixed from then on.
    /// </summary>
    [ModuleInitializer]
    internal static void UseTemporaryFolder()
    {
        // CreateTempSubdirectory makes a new, uniquely named folder, so separate runs do not see
        // each other's files.
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
    }

    /// <summary>
    /// A static initializer, so it runs after the module initializer has set the path.
    /// </summary>
    private static readonly string Folder = Path.Combine(Application.persistentDataPath, "languageData");

    /// <summary>
    /// xUnit makes a new instance for each test, so this runs before every test; a folder that does
    /// not exist yet is left alone.
    /// </summary>
    public JobTests()
    {
        if (Directory.Exists(Folder))
            Directory.Delete(Folder, true);
    }

    [Fact]
    public void J1_StartMenuListsTheXmlFilesOfTheLanguageFolder()
    {
        // With no folder, the start menu shows its heading and no language buttons.
        Assert.Equal("== startMenu ==\n", new Scene().Screen());

        Directory.CreateDirectory(Folder);
        File.WriteAllText(Path.Combine(Folder, "Englisch.xml"), "");
        File.WriteAllText(Path.Combine(Folder, "notes.txt"), "");
        // Only .xml files are listed, without the extension: notes.txt is skipped.
        Assert.Equal("== startMenu ==\n  1. Englisch\n", new Scene().Screen());
    }

    [Fact]
    public void J2_NewLanguageIsWrittenEmptyAndListed()
    {
        Scene scene = Play(new Scene(), "press AddNewLanguage", "type languageName Englisch", "press ConfirmLanguageName");
        Assert.Equal("== startMenu ==\n  1. Englisch\n", scene.Screen());
        // Read first asserts that the file exists, so an empty list here means an empty file and
        // not a missing one.
        Assert.Empty(Read("Englisch.xml"));
    }

    [Fact]
    public void J3_OverviewListsTheEntriesAndShowsThePickedOne()
    {
        Save("en.xml", Entry("Apfel", "apple", 0), Entry("Kirsche", "cherry", 0), Entry("Banane", "banana", 0));
        string screen = Play(new Scene(), "language 1").Screen();
        // The expected order differs from the saved order, so this fixes how the overview orders
        // equal skills. The title shows Englisch, the language that Entry writes into each entry,
        // although the file is en.xml.
        Assert.StartsWith("== languageOverviewMenu ==\n  1. Kirsche / cherry\n  2. Banane / banana\n  3. Apfel / apple\n" +
            "title: Übersicht: Englisch\nlanguageButtonText: Englisch\nword: apple\n", screen);
        // The button of the side on show is not interactable; the overview starts on the
        // other-language side, as word: apple shows.
        Assert.EndsWith("otherDisplayButton: not interactable\n", screen);
    }

    [Fact]
    public void J4_AnEntryShowsEitherSide()
    {
        Save("Englisch.xml", Entry("Haus", "house", 0), Entry("Baum", "tree", 2));
        // Entry 1 is Baum, the higher skill, as the overview lists it first.
        Scene scene = Play(new Scene(), "language 1", "entry 1", "press DisplayGerman");
        // Forms are joined by line breaks, which Screen indents by four spaces.
        Assert.EndsWith("word: Baum\nskill: 2\nforms: Baum1\n    Baum2\nexpressions: mit Baum\nnotes: Baum notes\n" +
            "germanDisplayButton: not interactable\notherDisplayButton: interactable\n", scene.Screen());
        Play(scene, "press DisplayOtherLanguage");
        Assert.EndsWith("word: tree\nskill: 2\nforms: tree1\n    tree2\nexpressions: mit tree\nnotes: tree notes\n" +
            "germanDisplayButton: interactable\notherDisplayButton: not interactable\n", scene.Screen());
    }

    /// <summary>
    /// Every field of the new-entry canvas, blank.
    /// </summary>
    private const string EmptyForm = "== newVocabMenu ==\ngermanWord: \ngermanForms: \ngermanExpressions: \ngermanNotes: \n" +
        "otherWord: \notherForms: \notherExpressions: \notherNotes: \n";

    [Fact]
    public void J5_ANewEntryIsSavedListedAndShown_ACancelledOneIsNot()
    {
        Save("Leer.xml");
        Scene scene = Play(new Scene(), "language 1", "press Edit");
        // Edit with no entry picked leaves the overview in place.
        Assert.StartsWith("== languageOverviewMenu ==\ntitle: Übersicht: Leer\n", scene.Screen());

        Play(scene, "press NewVocab", "type germanWord Haus", "type germanForms des Hauses. die Häuser",
            "type germanExpressions zu Hause", "type germanNotes das", "type otherWord house", "type otherForms houses",
            "type otherExpressions at home", "type otherNotes noun", "press ConfirmNewVocab");
        Assert.StartsWith("== languageOverviewMenu ==\n  1. Haus / house\n", scene.Screen());
        Assert.Contains("word: house\nskill: 0\nforms: houses\nexpressions: at home\nnotes: noun\n", scene.Screen());
        VocabElement saved = Assert.Single(Read("Leer.xml"));
        // The typed forms are split at the full stop without trimming, so the second keeps its
        // leading space.
        Assert.Equal(new[] { "des Hauses", " die Häuser" }, saved.german.additionalForms);
        // The new entry takes the language from the file name and starts at skill 0.
        Assert.Equal(("Leer", 0, "noun"), (saved.secondLanguage, saved.skill, saved.otherLanguage.notes));
        Assert.Equal(EmptyForm, Play(scene, "press NewVocab").Screen());

        Play(scene, "type germanWord Baum", "press CancelNewVocab");
        Assert.StartsWith("== languageOverviewMenu ==\n  1. Haus / house\n", scene.Screen());
        // Cancelling writes nothing: the file still holds only Haus.
        Assert.Single(Read("Leer.xml"));
        Assert.Equal(EmptyForm, Play(scene, "press NewVocab").Screen());
    }

    [Fact]
    public void J6_EditFillsTheFormAndSavesOnlyTheChanges()
    {
        Save("Englisch.xml", Entry("Haus", "house", 1));
        byte[] before = File.ReadAllBytes(Path.Combine(Folder, "Englisch.xml"));
        Scene scene = Play(new Scene(), "language 1", "press Edit");
        Assert.Equal("== newVocabMenu ==\ngermanWord: Haus\ngermanForms: Haus1\n    Haus2\ngermanExpressions: mit Haus\n" +
            "germanNotes: Haus notes\notherWord: house\notherForms: house1\n    house2\notherExpressions: mit house\n" +
            "otherNotes: house notes\n", scene.Screen());

        Play(scene, "press ConfirmNewVocab");
        // Confirming an unchanged form leaves the file identical byte for byte.
        Assert.Equal(before, File.ReadAllBytes(Path.Combine(Folder, "Englisch.xml")));

        Play(scene, "press Edit", "type otherWord home", "press ConfirmNewVocab");
        Assert.Equal("home", Read("Englisch.xml")[0].otherLanguage.baseWord);
    }

    [Fact]
    public void J7_CardsComeWeakestFirstAndTheirSkillsAreSaved()
    {
        // The overview sorts these as yes, new, bad: skills 2, 0, -1.
        Save("Englisch.xml", Entry("schlecht", "bad", -1), Entry("neu", "new", 0), Entry("ja", "yes", 2));
        Scene scene = Play(new Scene(), "language 1", "press Exercise");
        // Each change is added to the skill: bad goes from -1 to 0, new from 0 to -1, yes from 2
        // to 5.
        foreach ((string german, string other, int change) in new[] { ("schlecht", "bad", 1), ("neu", "new", -1), ("ja", "yes", 3) })
        {
            string screen = scene.Screen();
            Assert.StartsWith("== exerciseMenu ==", screen);
            Assert.Contains("oLanguage: Englisch\n", screen);
            // Exactly one of the two words shows before the reveal: the two checks must differ.
            Assert.NotEqual(screen.Contains($"gerWord: {german}\n"), screen.Contains($"oWord: {other}\n"));
            string revealed = Play(scene, "press ShowOtherLanguage").Screen();
            Assert.Contains($"gerWord: {german}\n", revealed);
            Assert.Contains($"oWord: {other}\n", revealed);
            // Press passes the number to NextWord because that handler takes a parameter.
            Play(scene, $"press NextWord {change}");
        }
        Assert.StartsWith("== languageOverviewMenu ==", scene.Screen());
        // The file comes back in the overview's order, not the order it was saved in.
        Assert.Equal(new[] { "ja 5", "neu -1", "schlecht 0" }, Read("Englisch.xml").ConvertAll(v => $"{v.german.baseWord} {v.skill}"));
    }

    [Fact]
    public void J8_BackRebuildsTheStartMenuWithoutOldEntryButtons_AndQuitEnds()
    {
        Save("Englisch.xml", Entry("Haus", "house", 0));
        Scene scene = Play(new Scene(), "language 1");
        // The folder changes while the scene is open, so going back must read it again to list
        // only Leer.
        File.Delete(Path.Combine(Folder, "Englisch.xml"));
        Save("Leer.xml");
        Assert.Equal("== startMenu ==\n  1. Leer\n", Play(scene, "press OpenStartMenu").Screen());
        string empty = Play(scene, "language 1").Screen();
        // No numbered buttons: the entry buttons of Englisch were removed.
        Assert.DoesNotContain("  1. ", empty);
        Assert.DoesNotContain("house", empty);

        // Quit ends the process with Application.Quit, so the second command never runs and only
        // the first screen is printed; RunExample checks the exit code is 0.
        Assert.Equal("== startMenu ==\n  1. Leer\n", RunExample("", "press Quit\npress AddNewLanguage\n"));
    }

    [Fact]
    public void J9_TesterWritesBothEntriesAndLogsThemReadBack()
    {
        string output = RunExample("Tester", "");
        // Only output from the reading step on is checked.
        string loaded = output[output.IndexOf("Reading completed")..];
        Assert.Contains("German: Test\n", loaded);
        Assert.Contains("German: MISSING\n???: MISSING\n", loaded);
        // The child runs with the test folder as working directory and its persistentDataPath is
        // ".", so it writes into the same languageData folder.
        Assert.Equal(2, Read("test.xml").Count);
    }

    [Fact]
    public void ConfirmLanguageName_KeepsTheMenuOnAnExistingNameOrAFailedWrite()
    {
        Save("Englisch.xml", Entry("Haus", "house", 0));
        byte[] before = File.ReadAllBytes(Path.Combine(Folder, "Englisch.xml"));
        Scene scene = Play(new Scene(), "press AddNewLanguage", "type languageName Englisch", "press ConfirmLanguageName");
        // The name field is overwritten with the message, and the existing file keeps its bytes.
        Assert.Equal("== newLanguageMenu ==\nlanguageName: Diese Sprachdatei existiert bereits!\n", scene.Screen());
        Assert.Equal(before, File.ReadAllBytes(Path.Combine(Folder, "Englisch.xml")));

        // Slashes point into folders that do not exist, so the write fails and the field shows a
        // message naming the path.
        Play(scene, "type languageName no/such/folder", "press ConfirmLanguageName");
        Assert.StartsWith("== newLanguageMenu ==\nlanguageName: ", scene.Screen());
        Assert.Contains("no/such/folder.xml", scene.Screen());
    }

    [Fact]
    public void CompareExercisePrio_PutsWeakerFirstWithinASign()
    {
        List<VocabElement> cards = new List<VocabElement>();
        foreach (int skill in new[] { 3, 0, -2, 0, 1, 0, -5 })
            cards.Add(Entry("a", "b", skill));
        cards.Sort(VocabElement.CompareExercisePrio);
        Assert.Equal(new[] { -5, -2, 0, 0, 0, 1, 3 }, cards.ConvertAll(v => v.skill));
        // Comparing an entry with itself gives 0, as a comparer for List.Sort should.
        Assert.Equal(0, VocabElement.CompareExercisePrio(cards[2], cards[2]));
    }

    [Fact]
    public void ReadXML_OfAMissingFileGivesAnEmptyList()
    {
        // A missing file gives an empty list, not an exception.
        VocabRW.ReadXML(out List<VocabElement> entries, "missing.xml");
        Assert.Empty(entries);
    }

    [Fact]
    public void Exercise_EachCardHidesExactlyOneSide_AndAnEmptyLanguageEndsAtOnce()
    {
        Save("Leer.xml");
        // An exercise over no entries returns to the overview at once.
        Assert.StartsWith("== languageOverviewMenu ==", Play(new Scene(), "language 1", "press Exercise").Screen());
        File.Delete(Path.Combine(Folder, "Leer.xml"));

        Save("Englisch.xml", Entry("ja", "yes", 0), Entry("neu", "new", 0), Entry("alt", "old", 0));
        Scene scene = Play(new Scene(), "language 1", "press Exercise");
        for (int card = 0; card < 3; card++)
        {
            string screen = scene.Screen();
            // Which side is shown is decided per card, so the test reads it from the screen before
            // checking all four fields.
            string shown = screen.Contains("\ngerWord: ") ? "ger" : "o";
            string hidden = shown == "ger" ? "o" : "ger";
            foreach (string part in new[] { "Word", "Forms", "Expr", "Notes" })
            {
                Assert.Contains($"\n{shown}{part}: ", screen);
                Assert.DoesNotContain($"\n{hidden}{part}: ", screen);
            }
            Play(scene, "press NextWord 0");
        }
        Assert.StartsWith("== languageOverviewMenu ==", scene.Screen());

        // Cards with the same skill come up in a random order.
        HashSet<string> firstCards = new HashSet<string>();
        // If each of the three came first with chance one in three, all 30 runs would start with
        // the same card with chance 3 to the power -29.
        for (int run = 0; run < 30; run++)
        {
            // After ShowOtherLanguage both sides are visible, so the gerWord line names the first
            // card.
            firstCards.Add(Play(scene, "press Exercise", "press ShowOtherLanguage").Screen().Split("gerWord: ")[1].Split('\n')[0]);
            Play(scene, "press StopExerciseing");
        }
        Assert.True(firstCards.Count > 1);
    }

    /// <summary>
    /// Returns the same scene so calls chain; a failing command throws here, unlike the example's
    /// loop, which logs it.
    /// </summary>
    private static Scene Play(Scene scene, params string[] commands)
    {
        foreach (string command in commands)
            scene.Run(command);
        return scene;
    }

    private static VocabElement Entry(string german, string other, int skill)
    {
        return new VocabElement(Side(german), Side(other), "Englisch", skill);
    }

    private static VocabElement.LanguageInformation Side(string word)
    {
        // For Baum this gives forms Baum1 and Baum2, expression mit Baum and notes Baum notes, as
        // J4 expects.
        return new VocabElement.LanguageInformation(word, new List<string> { word + "1", word + "2" }, new List<string> { "mit " + word }, word + " notes");
    }

    private static void Save(string file, params VocabElement[] entries)
    {
        // With no entries, this writes a language file that has no entries.
        VocabRW.WriteXML(new List<VocabElement>(entries), file);
    }

    private static List<VocabElement> Read(string file)
    {
        // ReadXML of a missing file gives an empty list, so without this check an unwritten file
        // would pass as empty.
        Assert.True(File.Exists(Path.Combine(Folder, file)));
        VocabRW.ReadXML(out List<VocabElement> entries, file);
        return entries;
    }

    /// <summary>
    /// Starts the example as the README does, in the tests' folder, with the given input.
    /// </summary>
    private static string RunExample(string arguments, string input)
    {
        // Runs the built example assembly with dotnet, so its relative data path lands in the test
        // folder.
        ProcessStartInfo start = new ProcessStartInfo("dotnet", $"\"{typeof(Scene).Assembly.Location}\" {arguments}")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            WorkingDirectory = Application.persistentDataPath
        };
        using Process example = Process.Start(start);
        example.StandardInput.Write(input);
        // Closing the input makes ReadLine return null, which ends the example's loop.
        example.StandardInput.Close();
        // Reading all output before waiting keeps a full output pipe from blocking the child.
        string output = example.StandardOutput.ReadToEnd();
        example.WaitForExit();
        Assert.Equal(0, example.ExitCode);
        return output;
    }
}
