/*
 * Recolors the object's Renderer material or, if there is none, its Light. Slider-style setters
 * change one RGB channel, and a pointer click picks a random opaque color.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ChangeColor : MonoBehaviour, IPointerClickHandler
{
    void OnEnable()
    {

    }

    public void SetRed(float value)
    {
        OnValueChanged(value, 0);
    }

    public void SetGreen(float value)
    {
        OnValueChanged(value, 1);
    }

    public void SetBlue(float value)
    {
        OnValueChanged(value, 2);
    }

    /// <summary>
    /// Reads the current color, overwrites one channel through Color's indexer (0 red, 1 green, 2
    /// blue) and writes the color back. With neither component present, the change is discarded.
    /// </summary>
    public void OnValueChanged(float value, int channel)
    {
        Color c = Color.white;
        if (GetComponent<Renderer>() != null)
        {
            // Renderer.material gives this renderer its own material instance, so other objects
            // that share the material keep their color.
            c = GetComponent<Renderer>().material.color;
        }
        else if (GetComponent<Light>() != null)
        {
            c = GetComponent<Light>().color;
        }

        c[channel] = value;
        if (GetComponent<Renderer>() != null)
        {
            GetComponent<Renderer>().material.color = c;
        }
        else if (GetComponent<Light>() != null)
        {
            GetComponent<Light>().color = c;
        }
    }

    public void OnPointerClick(PointerEventData data)
    {
        if (GetComponent<Renderer>() != null)
        {
            GetComponent<Renderer>().material.color =
                new Color(Random.value, Random.value, Random.value, 1.0f);
        }
        else if (GetComponent<Light>() != null)
        {
            GetComponent<Light>().color =
                new Color(Random.value, Random.value, Random.value, 1.0f);
        }
    }

}
