using UnityEngine;

/// <summary>
/// Start and Update are empty, so this component has no effect.
/// </summary>
public class ZoomManager : MonoBehaviour
{

    /// <summary>
    /// Use this for initialization
    /// </summary>		
    void Start()
    {

    }

    /// <summary>
    /// Update is called once per frame
    /// </summary>	
    void Update()
    {

    }
}
