/*
 * Shows a slider's 0–1 value as a rounded percentage label, for example 0.456 becoming "46%".
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class ShowSliderValue : MonoBehaviour {

    /// <summary>
    /// Updates the label.
    /// </summary>
    /// <param name="value">Value.</param>
	public void UpdateLabel(float value)
    {
        Text lbl = GetComponent<Text>();
        if(lbl != null)
            lbl.text = Mathf.RoundToInt(value * 100) + "%";
    }
}
