/*
 * Once, at start, halves the attached object's local X and Y scale and keeps Z at one.
 */
using UnityEngine;

public class GridCellPrefabPanelScript : MonoBehaviour
{
    Transform cellTransform;

    void Start()
    {
        this.cellTransform = GetComponent<Transform>();
        this.cellTransform.localScale = new Vector3(0.5f, 0.5f, 1f);
    }

    void Update()
    {
    }
}
