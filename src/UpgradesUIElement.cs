/*
 * At start, gives each parameter row its own index and this vehicle's id, so that row's buy button
 * can name what to upgrade.
 */
using UnityEngine;
using UnityEngine.UI;
public class UpgradesUIElement : MonoBehaviour
{
    public int id;
    public Text nameText;
    public Image avatarImage;
    public UpgradesParamUIElement[] upgradeParamElements;

    private void Start()
    {
        // Copies id as it stands when this Start runs, so UpgradesMenu must have assigned it first
        // for the rows to get the right vehicle index.
        SetStartInfo();
    }

    void SetStartInfo()
    {
        for (int i = 0; i < upgradeParamElements.Length; i++)
        {
            upgradeParamElements[i].parentId = id;
            upgradeParamElements[i].id = i;

        }
    }
}
