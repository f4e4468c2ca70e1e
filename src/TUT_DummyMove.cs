/*
 * Holds a DOTweenPath reference, while Start and Update do nothing.
 */
using DG.Tweening;
using UnityEngine;

public class TUT_DummyMove : MonoBehaviour
{
    public DOTweenPath dotPath;

    void Start()
    {

    }

    void Update()
    {

    }
}
