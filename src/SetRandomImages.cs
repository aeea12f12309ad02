/*
 * Each time the object is enabled, gives every target image a sprite picked at random from
 * possibleSprites.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetRandomImages : MonoBehaviour
{
    public Image[] targetImages;
    public Sprite[] possibleSprites;
    private void OnEnable()
    {
        SetRandom();
    }
    void SetRandom()
    {
        for (int i = 0; i < targetImages.Length; i++)
        {
            // Integer Random.Range excludes its upper bound, so any index from 0 to Length - 1 can
            // be drawn.
            targetImages[i].sprite = possibleSprites[Random.Range(0, possibleSprites.Length)];
        }
    }
}
