/*
 * Holds one vocabulary entry: a German and an other-language LanguageInformation, the name of the
 * other language and a skill score that the exercise raises or lowers. Public fields and
 * parameterless constructors let XmlSerializer write and read lists of entries. The two static
 * comparers set the word order of the overview and the order of the exercise.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Serialization;

public class VocabElement
{
    public VocabElement()
    {
        // sane default, as this constructor only exists to aid xml serialisation
        secondLanguage = "???";
        skill = 0;
    }



    /// <summary>
    /// Stores the given LanguageInformation objects themselves, so later changes to them change
    /// this entry.
    /// </summary>
    public VocabElement(LanguageInformation german, LanguageInformation other, string secondLanguage = "???", int skill = 0)
    {
        this.german         = german;
        this.otherLanguage  = other;
        this.secondLanguage = secondLanguage;
        this.skill          = skill;
    }

    public LanguageInformation  german;
    public LanguageInformation  otherLanguage;
    public string               secondLanguage;
    public int                  skill;

    /// <summary>
    /// Information about a word stored within the VocabElement.
    /// Contains the base word, additional forms, expressions and notes.
    /// </summary>
    [Serializable]
    public class LanguageInformation
    {
        public LanguageInformation()
        {
            // Sane defaults, as this class just helps out with xml serialisation
            baseWord = "";
            additionalForms = new List<string>();
            expressions = new List<string>();
            notes = "";
        }

        public LanguageInformation(string word, List<string> additionalForms = null, List<string> expressions = null, string notes = "")
        {
            this.baseWord = word;
            // Null lists are replaced with empty ones, so callers can add items without checking.
            this.additionalForms = additionalForms == null ? new List<string>() : additionalForms;
            this.expressions = expressions == null ? new List<string>() : expressions;
            this.notes = notes;
        }

        public string baseWord;
        public List<string> additionalForms;
        public List<string> expressions;
        public string notes;

        public override string ToString()
        {
            string asString = baseWord;
            if (additionalForms != null)
            {
                asString += "\n-> additional forms: ";
                foreach (string s in additionalForms)
                {
                    asString += "\n\t" + s;
                }
            }
            if (expressions != null)
            {
                asString += "\n-> expressions: ";
                foreach (string s in expressions)
                {
                    asString += "\n\t" + s;
                }
            }
            asString += $"\nnotes: {notes}";
            return asString;
        }
    }

    public override string ToString()
    {
        // A null side prints as "MISSING", which is the case for entries made with the
        // parameterless constructor.
        return string.Format("German: {0}\n{1}: {2}\nskill: {3}\n",
            german != null ? german.ToString() : "MISSING",
            secondLanguage,
            otherLanguage != null ? otherLanguage.ToString() : "MISSING",
            skill
            );
    }

    public static int CompareExercisePrio(VocabElement v1, VocabElement v2)
    {
        // Sorts weaker words first: skill 3 goes after 1 (sign 1 times clamp of 2 gives 1), -3
        // goes before -1 (sign -1 times clamp of 2 gives -1), and 0 goes after -2 and before 1
        // (the sign of the sum is the other skill's sign).
        int skill1 = v1.skill;
        int skill2 = v2.skill;
        // Equal skills are equal, so that a sort gets the same answer each time it compares two
        // cards; StartExerciseing shuffles the cards before sorting them.
        if (skill1 == skill2)
        {
            return 0;
        }

        // Every negative score comes before every positive one.
        if (skill1 < 0 && skill2 > 0)
            return -1;
        if (skill1 > 0 && skill2 < 0)
            return 1;

        return System.Math.Sign(skill1 + skill2) * System.Math.Clamp(System.Math.Abs(skill1) - System.Math.Abs(skill2), -1, 1);
    }

    public static int CompareWord(VocabElement v1, VocabElement v2)
    {
        // Negating string.Compare reverses the order, so sorting puts the other-language words in
        // descending order.
        return -1 * string.Compare(v1.otherLanguage.baseWord, v2.otherLanguage.baseWord);
    }
}
