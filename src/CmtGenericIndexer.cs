using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Start and Update are empty, so attaching this component does nothing.
/// </summary>
public class CmtGenericIndexer : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
