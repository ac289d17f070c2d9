/*
 * Writes localized strings handed to the OnSetText override into the sibling Text component.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class LocalizeText : LocalizeComponent
{
	private Text _text;

	public LocalizeText()
	{
	}

	private void Awake()
	{
		// Cached here because OnSetText uses it, so Awake must run before any text arrives.
		this._text = base.GetComponent<Text>();
	}

	public override void OnSetText(string text)
	{
		this._text.text = text;
	}
}
