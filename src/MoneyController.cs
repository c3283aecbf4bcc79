/*
 * A bill or coin on the playground. Touching it makes it PlaygroundController's active, captured
 * bill and plays a random bill-count clip for values 5 and 10, or a random coin-drop clip for any
 * other value. moveBack tweens it to origin in 0.2 seconds.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class MoneyController : InputBase
{
    public int value;
    public Transform origin;

    public SpriteRenderer spriteRenderer { get; private set; }
    void Awake()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    public override bool OnTouchDown(Vector2 point)
    {
        PlaygroundController.Instance.activeBill = this;
        // Integer Random.Range excludes its upper bound, giving indices 0 to Count-1, so an empty
        // clip list would throw.
        if (value == 5 || value == 10)
            AudioController.PlayStream(GameManager.Instance.environmentAudioSource, PlaygroundController.Instance.billCountAudioClips[UnityEngine.Random.Range(0, PlaygroundController.Instance.billCountAudioClips.Count)]);
        else
            AudioController.PlayStream(GameManager.Instance.environmentAudioSource, PlaygroundController.Instance.coinDropsAudioClips[UnityEngine.Random.Range(0, PlaygroundController.Instance.coinDropsAudioClips.Count)]);

        PlaygroundController.Instance.isBillCaptured = true;
        return true;
    }

    public void moveBack()
    {
        transform.DOMove(origin.position, 0.2f);
    }
}
