using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a number on the Text of the same node: Init shows it at once, Play counts from the number
/// shown to the new one.
/// </summary>
public class JumpingNumberTextComponent : MonoBehaviour
{
    float number;

    public void Init(int n)
    {
        number = n;
        Show();
    }

    public void Play(int n)
    {
        DOTween.To(() => number, x =>
        {
            number = x;
            Show();
        }, n, 0.5f);
    }

    void Show()
    {
        GetComponent<Text>().text = Math.Round(number).ToString();
    }
}
