/*
 * Applies LayerName and LayerOrder to this object's Renderer. Start polls once per frame until a
 * Renderer exists before applying them, and the context menu entry applies the same settings from
 * the editor.
 */
using System.Collections;
using UnityEngine;

public class SortingLayerChanger : MonoBehaviour
{
    public string LayerName;
    public int LayerOrder;

    [ContextMenu("Set Layers")]
    public void SetLayers()
    {
        Renderer rend = GetComponent<Renderer>();
        rend.sortingLayerName = LayerName;
        rend.sortingOrder = LayerOrder;
    }

    public IEnumerator Start()
    {
        while (GetComponent<Renderer>() == null)
        {
            yield return null;
        }

        SetLayers();
    }
}
