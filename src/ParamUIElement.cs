/*
 * Holds one parameter row: name and value texts with its row index and parent slot index.
 */
using UnityEngine;
using UnityEngine.UI;

public class ParamUIElement : MonoBehaviour
{
    public int id;
    public int parentId;
    public Text paramNameText;
    public Text curValueParamText;
}
