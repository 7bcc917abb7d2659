/*
 * When isRotate is set, spins the platform one full turn around z every time seconds, forever,
 * with RightRotate choosing -360 or 360. FastBeyond360 makes the full turn count instead of ending
 * where it started.
 */
using UnityEngine;
using DG.Tweening;

public class Platform_Rotate_Controller_K : MonoBehaviour
{
    [Header("Об'ект для взаимодействия")]
    public GameObject Platform;

    [Header("Скорость вращения")]
    public float time;

    [Header("Вращать или нет")]
    public bool isRotate;

    [Header("Вращать вправо или влево")]
    public bool RightRotate;

    [Header("Ease методы")]
    public Ease easyMethodTween;

    void Start()
    {
        if (isRotate)
        {
            Platform.transform.DORotate(new Vector3(0, 0, RightRotate ? -360 : 360), time, RotateMode.FastBeyond360).SetLoops(-1).SetEase(easyMethodTween);
        }
    }
}
