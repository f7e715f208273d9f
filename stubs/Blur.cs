/*
 * A plain stand-in for the Blur image effect: a behaviour on the camera with its two settings.
 * Nothing is drawn; the start shows whether it is enabled and how strong it is.
 */
using UnityEngine;

public class Blur : MonoBehaviour
{
    public float blurSize;
    public int blurIterations;
}
