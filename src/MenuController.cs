/*
 * Drives every screen of the trainer from one component. It switches five canvas GameObjects so
 * that one menu shows at a time, builds a button for each language file found in VocabRW.DIR, and
 * loads the chosen file into currentVocabElements. The overview, the entry form and the flashcard
 * exercise all work on that list and on currentVocab, and every change is written back through
 * VocabRW.WriteXML to languageFileName. LoadLanguageOverview has to run before the overview, edit
 * and exercise handlers, because it sets the file name and the list they rely on.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MenuController : MonoBehaviour
{
    [Header("Canvases")]
    [SerializeField] private GameObject startMenu;
    [SerializeField] private GameObject newLanguageMenu;
    [SerializeField] private GameObject languageOverviewMenu;
    [SerializeField] private GameObject newVocabMenu;
    [SerializeField] private GameObject exerciseMenu;

    /// <summary>
    /// Name of the open file including its ".xml" ending, e.g. "Englisch.xml"; ConfirmNewVocab and
    /// LoadLanguageOverview cut off the last four characters to get the bare language name.
    /// </summary>
    private string languageFileName;
    /// <summary>
    /// Entries of the open file; overview buttons, the edit form and the exercise all refer to the
    /// same VocabElement objects held here, so changing them and then writing this list saves the
    /// change.
    /// </summary>
    private List<VocabElement> currentVocabElements;

    /// <summary>
    /// Entry shown in the overview and changed by Edit; set by DisplayVocab and by adding a new
    /// entry.
    /// </summary>
    private VocabElement currentVocab;
    /// <summary>
    /// True while the entry form changes currentVocab, false while it creates a new entry; set by
    /// Edit and NewVocab, read by ConfirmNewVocab.
    /// </summary>
    private bool edit;

    [Header("Main Menu")]
    [SerializeField] private GameObject languagePrefab;
    [SerializeField] private GameObject languageParent;

    [Header("New Language Menu")]
    [SerializeField] private TMP_InputField languageName;

    [Header("Language Overview Menu")]
    [SerializeField] private GameObject vocabButtonPrefab;
    [SerializeField] private GameObject vocabButtonParent;
    [SerializeField] private TextMeshProUGUI title;
    [SerializeField] private TextMeshProUGUI languageButtonText;
    [SerializeField] private TextMeshProUGUI word;
    [SerializeField] private TextMeshProUGUI skill;
    [SerializeField] private TextMeshProUGUI forms;
    [SerializeField] private TextMeshProUGUI expressions;
    [SerializeField] private TextMeshProUGUI notes;
    [SerializeField] private Button germanDisplayButton;
    [SerializeField] private Button otherDisplayButton;

    [Header("New Vocab Menu")]
    [SerializeField] private TMP_InputField germanWord;
    [SerializeField] private TMP_InputField germanForms;
    [SerializeField] private TMP_InputField germanExpressions;
    [SerializeField] private TMP_InputField germanNotes;
    [SerializeField] private TMP_InputField otherWord;
    [SerializeField] private TMP_InputField otherForms;
    [SerializeField] private TMP_InputField otherExpressions;
    [SerializeField] private TMP_InputField otherNotes;

    [Header("Exercise Menu")]
    [SerializeField] private TextMeshProUGUI gerWord;
    [SerializeField] private TextMeshProUGUI gerForms;
    [SerializeField] private TextMeshProUGUI gerExpr;
    [SerializeField] private TextMeshProUGUI gerNotes;
    [SerializeField] private TextMeshProUGUI oWord;
    [SerializeField] private TextMeshProUGUI oForms;
    [SerializeField] private TextMeshProUGUI oExpr;
    [SerializeField] private TextMeshProUGUI oNotes;
    [SerializeField] private TextMeshProUGUI oLanguage;
    [SerializeField] private Button hideGerForms;
    [SerializeField] private Button hideGerExpr;
    [SerializeField] private Button hideGerNotes;
    [SerializeField] private Button hideOForms;
    [SerializeField] private Button hideOExpr;
    [SerializeField] private Button hideONotes;

    /// <summary>
    /// Queue of cards still to practise, a sorted copy of currentVocabElements; NextWord takes
    /// cards from its front.
    /// </summary>
    private List<VocabElement> exerciseOrder;
    /// <summary>
    /// Card on screen; the next NextWord call adds the learner's skill change to it before moving
    /// on.
    /// </summary>
    private VocabElement currentExerciseWord;
    /// <summary>
    /// Side shown on the current card: true shows German and hides the other language, false the
    /// reverse.
    /// </summary>
    private bool showGerman;

    #region Initialisation & Helper

    public void Start()
    {
        languageFileName = "";
        currentVocab = null;
        edit = false;
        OpenStartMenu();
    }

    /// <summary>
    /// Splits on both full stops and line breaks, so "a. b" gives "a" and " b"; empty pieces are
    /// dropped, so an empty input gives an empty list and the line break after ConvertToString's
    /// last item adds no item.
    /// </summary>
    private List<string> ConvertToList(string input)
    {
        return new List<string>(input.Split(new[] { '.', '\n' }, System.StringSplitOptions.RemoveEmptyEntries));
    }
    /// <summary>
    /// Puts each item on its own line, with a line break after the last item too; an empty list
    /// gives an empty string.
    /// </summary>
    private string ConvertToString(List<string> input)
    {
        string result = "";
        foreach(string s in input)
        {
            result += s + "\n";
        }
        return result;
    }

    #endregion

    #region Menu controll

    public void Quit()
    {
        Application.Quit();
    }

    public void AddNewLanguage()
    {
        newLanguageMenu.SetActive(true);
        startMenu.SetActive(false);
    }

    public void OpenStartMenu()
    {
        newLanguageMenu.SetActive(false);
        languageOverviewMenu.SetActive(false);
        newVocabMenu.SetActive(false);
        exerciseMenu.SetActive(false);
        startMenu.SetActive(true);

        ClearLanguageParent();
        
        // Without the folder there are no language files, so the start menu stays empty.
        if (System.IO.Directory.Exists(VocabRW.DIR))
        {
            string[] allFiles = System.IO.Directory.GetFiles(VocabRW.DIR);
            for (int i = 0; i < allFiles.Length; i++)
            {
                // str is declared inside the loop, so each button's lambda keeps its own path and
                // not the last one.
                string str = allFiles[i];
                // Directory.GetFiles returns paths that start with DIR, so cutting DIR.Length
                // characters leaves the file name: DIR + "Englisch.xml" loads "Englisch.xml", and
                // with the last four characters also removed the label reads "Englisch".
                if (str.EndsWith(".xml"))
                {
                    GameObject languageInstance = Instantiate(languagePrefab, languageParent.transform);
                    languageInstance.GetComponent<Button>().onClick.AddListener(() => LoadLanguageOverview(str[VocabRW.DIR.Length..]));
                    languageInstance.GetComponentInChildren<TextMeshProUGUI>().text = str[VocabRW.DIR.Length..^4];
                }
            }
        }

        // Removes the entry buttons of the previously opened language so the next
        // LoadLanguageOverview builds its list fresh.
        ClearVocabButtonParent();        
    }

    public void LoadLanguageOverview(string fileName)
    {
        startMenu.SetActive(false);
        languageOverviewMenu.SetActive(true);

        // A missing file gives an empty list rather than an error, see VocabRW.ReadXML.
        VocabRW.ReadXML(out currentVocabElements, fileName);
        languageFileName = fileName;
        // Takes the language name stored in the first entry; a file with no entries falls back to
        // its name without ".xml", e.g. "Englisch.xml" gives "Englisch".
        title.text = "Übersicht: " + (currentVocabElements.Count > 0 ? currentVocabElements[0].secondLanguage : fileName[0..(fileName.Length - 4)]);
        languageButtonText.text = currentVocabElements.Count > 0 ? currentVocabElements[0].secondLanguage : fileName[0..(fileName.Length - 4)];


        // CompareWord sorts by the other-language word in descending order, so the buttons are
        // created from Z to A.
        currentVocabElements.Sort(VocabElement.CompareWord);

        // A file with no entries shows no entry, not the one of the language opened before.
        currentVocab = null;
        word.text = skill.text = forms.text = expressions.text = notes.text = "";
        foreach (VocabElement v in currentVocabElements)
        {
            GameObject buttonInstance = Instantiate(vocabButtonPrefab, vocabButtonParent.transform);
            buttonInstance.GetComponent<Button>().onClick.AddListener(()=>DisplayVocab(v));
            buttonInstance.GetComponentInChildren<TextMeshProUGUI>().text = v.german.baseWord + " / " + v.otherLanguage.baseWord;
            // After the loop this holds the last entry in that order, which is the one displayed
            // first.
            currentVocab = v;
        }

        DisplayVocab(currentVocab);
    }

    // destroys all children of the languageParent
    private void ClearLanguageParent()
    {
        for (int i = languageParent.transform.childCount - 1; i >= 0; i--)
        {
            Destroy(languageParent.transform.GetChild(i).gameObject);
        }        
    }

    // destroys all children of the vocabButtonParent
    private void ClearVocabButtonParent()
    {
        for (int i = vocabButtonParent.transform.childCount - 1; i >= 0; i--)
        {
            Destroy(vocabButtonParent.transform.GetChild(i).gameObject);
        }
    }

    #endregion

    #region Language Overview
    public void ConfirmLanguageName()
    {
        try
            {
                // An existing file is never overwritten: the warning is written into the name
                // field itself and the menu stays open.
                if (System.IO.File.Exists(VocabRW.DIR + languageName.text + ".xml"))
                {
                    languageName.text = "Diese Sprachdatei existiert bereits!";
                    return;
                }

                // Creates the file with an empty list, so it is listed in the start menu and opens
                // with no entries.
                VocabRW.WriteXML(new List<VocabElement>(), languageName.text + ".xml");
            }
        catch (System.Exception e)
            {
                // Any failure while writing, e.g. a name the file system refuses, is shown in the
                // name field and the menu stays open instead of returning to the start menu.
                languageName.text = e.Message;
                return;
            }
        OpenStartMenu();
    }

    public void DisplayGerman()
    {
        if (currentVocab == null)
            return;

        // The button for the side already shown is disabled, so the two buttons act as a toggle
        // between the sides.
        germanDisplayButton.interactable = false;
        otherDisplayButton.interactable = true;

        // skill belongs to the whole entry and is the same on both sides; forms and expressions
        // are shown one per line.
        word.text = currentVocab.german.baseWord;
        skill.text = currentVocab.skill.ToString();
        forms.text = ConvertToString(currentVocab.german.additionalForms);
        expressions.text = ConvertToString(currentVocab.german.expressions);
        notes.text = currentVocab.german.notes;
    }

    public void DisplayOtherLanguage()
    {
        if (currentVocab == null)
            return;

        germanDisplayButton.interactable = true;
        otherDisplayButton.interactable = false;

        word.text = currentVocab.otherLanguage.baseWord;
        skill.text = currentVocab.skill.ToString();
        forms.text = ConvertToString(currentVocab.otherLanguage.additionalForms);
        expressions.text = ConvertToString(currentVocab.otherLanguage.expressions);
        notes.text = currentVocab.otherLanguage.notes;
    }

    public void DisplayVocab(VocabElement vocab)
    {
        if (vocab == null)
            return;

        currentVocab = vocab;

        // Choosing an entry always shows its other-language side first.
        DisplayOtherLanguage();
    }

    public void Edit()
    {
        if (currentVocab == null)
            return;

        // From now on ConfirmNewVocab overwrites the fields of currentVocab instead of adding an
        // entry.
        edit = true;
        languageOverviewMenu.SetActive(false);
        newVocabMenu.SetActive(true);

        // Lists are put into the input fields one item per line, and ConvertToList splits them
        // again on confirm.
        germanWord.text = currentVocab.german.baseWord;
        germanForms.text = ConvertToString(currentVocab.german.additionalForms);
        germanExpressions.text = ConvertToString(currentVocab.german.expressions);
        germanNotes.text        = currentVocab.german.notes;
                                
        otherWord.text          = currentVocab.otherLanguage.baseWord;
        otherExpressions.text   = ConvertToString(currentVocab.otherLanguage.expressions);
        otherForms.text         = ConvertToString(currentVocab.otherLanguage.additionalForms);
        otherNotes.text         = currentVocab.otherLanguage.notes;
    }

    public void Exercise()
    {
        languageOverviewMenu.SetActive(false);
        exerciseMenu.SetActive(true);

        // currentVocabElements must already be loaded, because the exercise order is copied from
        // it.
        StartExerciseing();
    }
    #endregion

    #region New Vocab Menu

    public void NewVocab()
    {
        // The input fields are not filled here; CancelNewVocab emptied them after the last confirm
        // or cancel.
        edit = false;

        languageOverviewMenu.SetActive(false);
        newVocabMenu.SetActive(true);
    }

    public void CancelNewVocab()
    {
        // Empties the form so the next NewVocab starts blank; ConfirmNewVocab also ends here to
        // reset the form and return to the overview.
        germanWord.text = "";
        germanForms.text = "";
        germanExpressions.text = "";
        germanNotes.text = "";
        otherWord.text = "";
        otherExpressions.text = "";
        otherForms.text = "";
        otherNotes.text = "";

        newVocabMenu.SetActive(false);
        languageOverviewMenu.SetActive(true);
    }

    public void ConfirmNewVocab()
    {

        if (edit) // if we are editing existing elements, simply set the old ones
        {
            // currentVocab is the same object as the one in currentVocabElements, so the write
            // below saves these changes.
            currentVocab.german.baseWord = germanWord.text;
            currentVocab.german.additionalForms = ConvertToList(germanForms.text);
            currentVocab.german.expressions = ConvertToList(germanExpressions.text);
            currentVocab.german.notes = germanNotes.text;

            currentVocab.otherLanguage.baseWord = otherWord.text;
            currentVocab.otherLanguage.additionalForms = ConvertToList(otherForms.text);
            currentVocab.otherLanguage.expressions = ConvertToList(otherExpressions.text);
            currentVocab.otherLanguage.notes = otherNotes.text;
            // The entry buttons stand in the order of currentVocabElements, so this relabels its
            // button.
            vocabButtonParent.transform.GetChild(currentVocabElements.IndexOf(currentVocab)).gameObject.GetComponentInChildren<TextMeshProUGUI>().text = currentVocab.german.baseWord + " / " + currentVocab.otherLanguage.baseWord;
        }
        else
        {
            VocabElement.LanguageInformation germanInfo = new VocabElement.LanguageInformation(
                germanWord.text,
                ConvertToList(germanForms.text),
                ConvertToList(germanExpressions.text),
                germanNotes.text);

            VocabElement.LanguageInformation otherInfo = new VocabElement.LanguageInformation(
                otherWord.text,
                ConvertToList(otherForms.text),
                ConvertToList(otherExpressions.text),
                otherNotes.text);

            // The language name comes from the file name without ".xml", e.g. "Englisch.xml" gives
            // "Englisch", and a new entry starts at skill 0.
            VocabElement currentVocabLocal = new VocabElement(
                germanInfo,
                otherInfo,
                languageFileName[0..(languageFileName.Length - 4)],
                0
                );
            currentVocabElements.Add(currentVocabLocal);

            GameObject buttonInstance = Instantiate(vocabButtonPrefab, vocabButtonParent.transform);
            // The lambda captures currentVocabLocal, a new variable on each call, so this button
            // keeps showing this entry.
            buttonInstance.GetComponent<Button>().onClick.AddListener(() => DisplayVocab(currentVocabLocal));
            buttonInstance.GetComponentInChildren<TextMeshProUGUI>().text = currentVocabLocal.german.baseWord + " / " + currentVocabLocal.otherLanguage.baseWord;
            currentVocab = currentVocabLocal;
        }

        // Saves the whole list, whether an entry was changed or added.
        VocabRW.WriteXML(currentVocabElements, languageFileName);
        DisplayVocab(currentVocab);
        CancelNewVocab();
    }

    #endregion

    #region Exercise Menu

    private void StartExerciseing()
    {
        // Copies the list but not the entries: skill changes made to cards reach
        // currentVocabElements and are saved by StopExerciseing. The copy is shuffled, so cards
        // with the same skill, which CompareExercisePrio leaves equal, come up in a random order.
        exerciseOrder = new List<VocabElement>(currentVocabElements.OrderBy(v => Random.value));
        exerciseOrder.Sort(VocabElement.CompareExercisePrio);

        // The language label is set only when there is a card; with none, NextWord ends the
        // exercise right away.
        if(exerciseOrder.Count > 0)
            oLanguage.text = exerciseOrder[0].secondLanguage;
        NextWord();
    }

    public void NextWord(int skillChange = 0)
    {
        // The change belongs to the card just answered, so it is applied before the next card is
        // taken; StartExerciseing passes the default 0.
        if (currentExerciseWord != null)
            currentExerciseWord.skill += skillChange;

        // An empty queue ends the session and saves all skill changes.
        if(exerciseOrder.Count == 0)
        {
            StopExerciseing();
            return;
        }

        currentExerciseWord = exerciseOrder[0];
        exerciseOrder.RemoveAt(0);

        // Both sides are filled and made visible first, then one side is hidden below.
        gerWord.gameObject.SetActive(true);
        gerWord.text = currentExerciseWord.german.baseWord;
        gerForms.text = ConvertToString(currentExerciseWord.german.additionalForms);
        gerExpr.text = ConvertToString(currentExerciseWord.german.expressions);
        gerNotes.text = currentExerciseWord.german.notes;

        oWord.gameObject.SetActive(true);
        oWord.text = currentExerciseWord.otherLanguage.baseWord;
        oForms.text = ConvertToString(currentExerciseWord.otherLanguage.additionalForms);
        oExpr.text = ConvertToString(currentExerciseWord.otherLanguage.expressions);
        oNotes.text = currentExerciseWord.otherLanguage.notes;
        foreach (TextMeshProUGUI part in new[] { gerForms, gerExpr, gerNotes, oForms, oExpr, oNotes })
            part.gameObject.SetActive(true);


        // Random.value lies between 0 and 1, so each side is hidden with about equal chance.
        showGerman = Random.value < 0.5f;

        if (showGerman)
        {
            oWord.gameObject.SetActive(false);
            // Invokes the onClick listeners of the hide buttons as if the learner had pressed
            // them, for the forms, expressions and notes of the hidden side.
            hideOForms.onClick.Invoke();
            hideOExpr.onClick.Invoke();
            hideONotes.onClick.Invoke();
        }
        else
        {
            gerWord.gameObject.SetActive(false);
            hideGerForms.onClick.Invoke();
            hideGerExpr.onClick.Invoke();
            hideGerNotes.onClick.Invoke();
        }
    }   

    /// <summary>
    /// Reveals only the hidden word; forms, expressions and notes stay as the hide buttons left
    /// them.
    /// </summary>
    public void ShowOtherLanguage()
    {
        if(showGerman)
            oWord.gameObject.SetActive(true);
        else
            gerWord.gameObject.SetActive(true);
    }

    public void StopExerciseing()
    {
        // Writes the skill changes of this session to the open file before going back to the
        // overview.
        VocabRW.WriteXML(currentVocabElements, languageFileName);
        exerciseMenu.SetActive(false);
        languageOverviewMenu.SetActive(true);
    }
    #endregion
}
