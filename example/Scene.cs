/*
 * Does the engine's part for the trainer: builds the scene objects that MenuController's serialized
 * fields name, hands each to its field, wires the scene's buttons and calls Start. Run forwards one
 * typed command as the user's press or typing, and Screen prints what the active canvases show.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Scene
{
    private readonly MenuController menu;
    private readonly List<GameObject> canvases = new List<GameObject>();
    /// <summary>
    /// The object handed to each serialized field, by the field's name.
    /// </summary>
    private readonly Dictionary<string, object> objects = new Dictionary<string, object>();

    public Scene()
    {
        menu = new GameObject("MenuController").AddComponent<MenuController>();
        GameObject canvas = null;
        int header = 0;
        foreach (FieldInfo field in typeof(MenuController).GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
        {
            if (field.GetCustomAttribute<SerializeField>() == null)
                continue;
            // The five headers after "Canvases" head the objects of the five canvases, in the order
            // in which the canvases are declared.
            if (field.GetCustomAttribute<HeaderAttribute>() != null && canvases.Count == 5)
                canvas = canvases[header++];

            GameObject obj = new GameObject(field.Name);
            // A prefab is an asset, not part of a canvas: a button with a child text for its label.
            if (field.Name.EndsWith("Prefab"))
            {
                obj.AddComponent<Button>();
                new GameObject("label").AddComponent<TextMeshProUGUI>().transform.SetParent(obj.transform);
            }
            else if (canvas == null)
                canvases.Add(obj);
            else
                obj.transform.SetParent(canvas.transform);

            object value = field.FieldType.Name switch
            {
                nameof(TextMeshProUGUI) => obj.AddComponent<TextMeshProUGUI>(),
                nameof(TMP_InputField) => obj.AddComponent<TMP_InputField>(),
                nameof(Button) => obj.AddComponent<Button>(),
                _ => obj
            };
            field.SetValue(menu, value);
            objects[field.Name] = value;
        }

        Get<Button>("germanDisplayButton").onClick.AddListener(menu.DisplayGerman);
        Get<Button>("otherDisplayButton").onClick.AddListener(menu.DisplayOtherLanguage);
        foreach (string side in new[] { "Ger", "O" })
        {
            foreach (string part in new[] { "Forms", "Expr", "Notes" })
            {
                GameObject text = Get<TextMeshProUGUI>(side.ToLower() + part).gameObject;
                Get<Button>("hide" + side + part).onClick.AddListener(() => text.SetActive(!text.activeSelf));
            }
        }
        Start(menu);
    }

    /// <summary>
    /// Starts a GameObject holding a Tester, as a scene with one would.
    /// </summary>
    public static void StartTester()
    {
        Start(new GameObject("Tester").AddComponent<Tester>());
    }

    /// <summary>
    /// The engine calls Start of each MonoBehaviour, public or not, before its first frame.
    /// </summary>
    private static void Start(MonoBehaviour behaviour)
    {
        behaviour.GetType().GetMethod("Start", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(behaviour, null);
    }

    /// <summary>
    /// Carries out one command: "press NAME [N]", "language N", "entry N" or "type FIELD TEXT".
    /// </summary>
    public void Run(string command)
    {
        string[] words = command.Trim().Split(' ', 3);
        switch (words[0])
        {
            case "press":
                Press(words[1], words.Length > 2 ? int.Parse(words[2]) : 0);
                break;
            case "language":
            case "entry":
                string parent = words[0] == "language" ? "languageParent" : "vocabButtonParent";
                Click(Get<GameObject>(parent).transform.GetChild(int.Parse(words[1]) - 1).gameObject.GetComponent<Button>());
                break;
            case "type":
                Get<TMP_InputField>(words[1]).text = words.Length > 2 ? words[2] : "";
                break;
            default:
                throw new ArgumentException("unknown command: " + words[0]);
        }
    }

    /// <summary>
    /// Presses a hide button by its field name, or the scene button that calls the handler NAME.
    /// </summary>
    private void Press(string name, int n)
    {
        string button = name == "DisplayGerman" ? "germanDisplayButton" : name == "DisplayOtherLanguage" ? "otherDisplayButton" : name;
        MethodInfo handler = typeof(MenuController).GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly);
        if (objects.ContainsKey(button))
            Click(Get<Button>(button));
        else if (handler != null)
            handler.Invoke(menu, BindingFlags.DoNotWrapExceptions, null, handler.GetParameters().Length == 0 ? null : new object[] { n }, null);
        else
            throw new ArgumentException("unknown button: " + name);
    }

    /// <summary>
    /// A button that is not interactable does nothing, as in Unity.
    /// </summary>
    private static void Click(Button button)
    {
        if (button.interactable)
            button.onClick.Invoke();
    }

    private T Get<T>(string name) where T : class
    {
        return objects.TryGetValue(name, out object obj) && obj is T found ? found : throw new ArgumentException("unknown field: " + name);
    }

    /// <summary>
    /// Each active canvas by name, then its visible texts and input fields by field name, the
    /// buttons under a parent numbered from 1 with their labels, and the side buttons' state.
    /// </summary>
    public string Screen()
    {
        StringBuilder screen = new StringBuilder();
        foreach (GameObject canvas in canvases.FindAll(c => c.activeSelf))
        {
            screen.AppendLine($"== {canvas.name} ==");
            for (int i = 0; i < canvas.transform.childCount; i++)
            {
                GameObject obj = canvas.transform.GetChild(i).gameObject;
                if (!obj.activeSelf)
                    continue;
                string content = obj.GetComponent<TextMeshProUGUI>()?.text ?? obj.GetComponent<TMP_InputField>()?.text;
                if (content != null)
                    screen.AppendLine($"{obj.name}: {content.TrimEnd('\n').Replace("\n", "\n    ")}");
                else if (obj.name.EndsWith("DisplayButton"))
                    screen.AppendLine($"{obj.name}: {(obj.GetComponent<Button>().interactable ? "interactable" : "not interactable")}");
                for (int b = 0; b < obj.transform.childCount; b++)
                {
                    screen.AppendLine($"  {b + 1}. {obj.transform.GetChild(b).gameObject.GetComponentInChildren<TextMeshProUGUI>().text}");
                }
            }
        }
        return screen.ToString();
    }
}
