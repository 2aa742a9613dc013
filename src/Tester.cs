/*
 * Tests the XML round trip once when its GameObject starts: it builds a filled entry and a default
 * one, writes both to "test.xml" in VocabRW.DIR, then reads the file back and logs each entry.
 */
using System.Collections.Generic;
using UnityEngine;

public class Tester : MonoBehaviour
{
    void Start()
    {
        Test();
    }

    private void Test()
    {
        Debug.Log("Building object");
        VocabElement testVocab        = new VocabElement();
        testVocab.german              = new VocabElement.LanguageInformation();
        testVocab.german.baseWord     = "Test";
        testVocab.german.additionalForms.Add("des Tests");
        testVocab.german.additionalForms.Add("die Tests");
        testVocab.german.expressions.Add("Ich führe den Test aus");
        testVocab.german.notes  = "Tests sind wichtig";

        testVocab.otherLanguage   = new VocabElement.LanguageInformation();
        testVocab.otherLanguage.baseWord  = "test";
        testVocab.otherLanguage.expressions.Add("Tests are important");
        
        testVocab.secondLanguage  = "Englisch";

        Debug.Log(testVocab.ToString());

        Debug.Log("Saving");

        List<VocabElement> allValues = new List<VocabElement>();
        allValues.Add(testVocab);
        // The default entry has null german and otherLanguage, so its ToString prints "MISSING"
        // for both sides.
        allValues.Add(new VocabElement());

        // As an .xml file in DIR, it is listed by the start menu like any language file.
        VocabRW.WriteXML(allValues, "test.xml");

        Debug.Log("Loading");
        VocabRW.ReadXML(out List<VocabElement> loaded, "test.xml");

        foreach (VocabElement element in loaded)
        {
            Debug.Log(element.ToString());
        }
    }
}
