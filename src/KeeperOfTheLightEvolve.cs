/*
 * Shows the evolved fairy sprite, starts a fade from zero alpha and waits one second. It then
 * moves toward the fairy while shrinking to 0.2 scale, and on arrival calls EvolveFairy and
 * destroys itself.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class KeeperOfTheLightEvolve : MonoBehaviour
{
    public tk2dSprite fairySprite;
    private PlayerFairy _fairy;

    public void SetUpEvolveFairy(PlayerFairy fairy)
    {
        _fairy = fairy;
        fairySprite.SetSprite(fairy.m_fairyEvolvedSprite);
        fairySprite.SetAlpha(0f);
        StartCoroutine(FlyToMyFairy());
    }

    private IEnumerator FlyToMyFairy()
    {
        fairySprite.DoTweenFade(0.8f, 1f);
        yield return new WaitForSeconds(1f);
        float lerp = 0f;
        Vector3 startPos = transform.position;
        while (lerp < 1f)
        {
            // Adding half the frame time makes lerp reach 1 after about 2 s. The fairy's position
            // is read every frame, so a moving fairy is followed.
            lerp += Time.deltaTime / 2f;
            transform.position = Vector3.Lerp(startPos, _fairy.transform.position, lerp);
            transform.localScale = Vector3.Lerp(Vector3.one, Vector3.one * 0.2f, lerp);
            yield return null;
        }
        _fairy.EvolveFairy();
        Destroy(this.gameObject);
    }
}
