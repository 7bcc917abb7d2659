/*
 * Tweens the assigned platform's y position to positionY over time seconds with the chosen ease,
 * looping forever.
 */
using UnityEngine;
using DG.Tweening;

public class Platform_Moving_Y_Controller_K : MonoBehaviour
{
    [Header("Об'ект для взаимодействия")]
    public GameObject Platform;

    [Header("Скорость перемещения")]
    public float time;

    [Header("куда переместить по y")]
    public float positionY;

    [Header("Ease методы")]
    public Ease easyMethodTween;

    void Start()
    {
        Platform.transform.DOMoveY(positionY, time).SetLoops(-1).SetEase(easyMethodTween);
    }
}
