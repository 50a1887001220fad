/*
 * Shows one label at a time, advancing every delay seconds and wrapping, e.g. three labels show 1,
 * 2, 0, 1; fewer than two never cycle.
 */
using UnityEngine;

public class UILabelScroll: MonoBehaviour
{
    private int index = 0;

    public UILabel[] labels;
    public float delay = 2f;

    // Use this for initialization
    void Start()
    {
        if (labels.Length > 1)
            InvokeRepeating("next", delay, delay);
    }

    void next()
    {
        index++;
        if (index >= labels.Length)
            index = 0;

        for (int i = 0; i < labels.Length; i++)
        {
            labels[i].gameObject.SetActive(i == index);
        }
    }
}
