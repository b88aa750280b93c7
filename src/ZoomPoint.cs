/*
 * Holds one Texture per zoom point, set in the Inspector.
 */
using UnityEngine;

public class ZoomPoint : MonoBehaviour
{
    #region Public Members

    public Texture ZoomImage;

    #endregion

}
