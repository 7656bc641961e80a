using UnityEngine;

/// <summary>
/// The zone where crane loads are set down; its renderer shows the highlight material while lit.
/// </summary>
public class DownloadCargoZoneDescriptor : MonoBehaviour
{
    public BoxCollider DownloadZoneCollider;
    public Renderer zoneRenderer;
    public Material defaultMat;
    public Material highlightMat;

    public void SetHightlightMaterial(bool highlighted)
    {
        zoneRenderer.material = highlighted ? highlightMat : defaultMat;
    }
}
