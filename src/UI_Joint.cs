using UnityEngine;

/// <summary>
/// The screen between stages: next, retry, select, title.
/// </summary>
public class UI_Joint : MonoBehaviour
{
    public GameObject obj;
}
