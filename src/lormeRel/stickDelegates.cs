/*
 * Callback signatures for a stick: moving with a direction vector, becoming active and becoming
 * inactive.
 */
using UnityEngine;

namespace lormeRel
{
    public delegate void stickMove(Vector2 dir);
    public delegate void stickOnActive();
    public delegate void stickOnDisActive();
}
