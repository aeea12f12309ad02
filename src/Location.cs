/*
 * A location root holding its battle fields; SetActive toggles the whole location object.
 */
using UnityEngine;

public class Location : MonoBehaviour
{
    public BattleField[] battleFields;

    public void SetActive(bool value)
    {
        gameObject.SetActive(value);
    }
}
