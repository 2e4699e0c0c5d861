/*
 * Holds an integer index, mIdx, on a GameObject for other scripts to read.
 */
using UnityEngine;

public class ButtonFlag : MonoBehaviour
{
    public int mIdx;
}
