/*
 * Holds the most recently started GUICamera in a static property for global access.
 */
using UnityEngine;

public class GUICamera : MonoBehaviour
{
    static GUICamera instance;
    public static GUICamera Instance
    {
        get
        {
            return instance;
        }
    }
    // Use this for initialization
    void Start()
    {
        instance = this;
    }
}
