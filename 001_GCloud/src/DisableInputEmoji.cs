/*
 * Strips UTF-16 surrogate characters, which include most emoji, from the attached InputField
 * whenever its text changes. The listener is removed around the text assignment so writing the
 * cleaned text doesn't call OnValueChanged again. The regex is built once and shared by all
 * instances.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Text.RegularExpressions;

[RequireComponent(typeof(InputField))]
public class DisableInputEmoji : MonoBehaviour 
{
    static Regex regex;
    InputField inputField;

    void Awake()
    {
        this.inputField = this.GetComponent<InputField>();
    }

	void OnEnable () 
    {
        this.inputField.onValueChanged.AddListener(OnValueChanged);
	}

    void OnDisable()
    {
        this.inputField.onValueChanged.RemoveListener(OnValueChanged);
    }

    private void OnValueChanged(string value)
    {
        if (regex == null)
        {
            regex = new Regex(@"\p{Cs}");
        }

        this.inputField.onValueChanged.RemoveListener(OnValueChanged);
        this.inputField.text = regex.Replace(value, string.Empty);
        this.inputField.onValueChanged.AddListener(OnValueChanged);
    }
}
